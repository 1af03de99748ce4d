using System;

namespace GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid
{
    /// <summary>
    /// A cell of a grid scheme: its position number, the row and column it starts at, and how many
    /// rows and columns it spans.
    /// </summary>
    [Serializable]
    public class MarshalSchemeCell
    {
        public MarshalSchemeCell(int position, int row, int col, int rowSpan, int colSpan)
        {
            Position = position;
            Row = row;
            Col = col;
            RowSpan = rowSpan;
            ColSpan = colSpan;
        }

        public int Position { get; set; }

        public int Row { get; set; }

        public int Col { get; set; }

        public int RowSpan { get; set; }

        public int ColSpan { get; set; }
    }
}
