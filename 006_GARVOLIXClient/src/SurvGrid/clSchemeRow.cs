using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.Client.SurvGrid
{
    /// <summary>
    /// A row of a grid scheme; its height is a proportion of the grid's height.
    /// </summary>
    public class clSchemeRow
    {
        public int Height { get; set; }

        public clSchemeRow(MarshalSchemeRow mSchemeRow)
        {
            Height = mSchemeRow.Height;
        }

        public MarshalSchemeRow CreateMarshal()
        {
            return new MarshalSchemeRow(Height);
        }
    }
}
