using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.Client.SurvGrid
{
    /// <summary>
    /// A cell of a grid scheme: its position number and the rows and columns it spans.
    /// </summary>
    public class clSchemeCell
    {
        public int Position { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public int RowSpan { get; set; }
        public int ColSpan { get; set; }

        public clSchemeCell(MarshalSchemeCell mSchemeCell)
        {
            Position = mSchemeCell.Position;
            Row = mSchemeCell.Row;
            Col = mSchemeCell.Col;
            RowSpan = mSchemeCell.RowSpan;
            ColSpan = mSchemeCell.ColSpan;
        }

        public MarshalSchemeCell CreateMarshal()
        {
            return new MarshalSchemeCell(Position, Row, Col, RowSpan, ColSpan);
        }
    }
}
