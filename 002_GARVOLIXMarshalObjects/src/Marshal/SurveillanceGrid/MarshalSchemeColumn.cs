using System;

namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    /// <summary>
    /// A column of a grid scheme; widths are proportions of the grid's width.
    /// </summary>
    [Serializable]
    public class MarshalSchemeColumn
    {
        public MarshalSchemeColumn(int width)
        {
            Width = width;
        }

        public int Width { get; set; }
    }
}
