using System;

namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    /// <summary>
    /// A row of a grid scheme; heights are proportions of the grid's height.
    /// </summary>
    [Serializable]
    public class MarshalSchemeRow
    {
        public MarshalSchemeRow(int height)
        {
            Height = height;
        }

        public int Height { get; set; }
    }
}
