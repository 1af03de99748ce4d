using System;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

namespace GARVOLIX.Client.SurvGrid
{
    /// <summary>
    /// A column of a grid scheme; its width is a proportion of the grid's width.
    /// </summary>
    public class clSchemeColumn
    {
        private int _width;

        public int Width
        {
            get { return _width; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", Resource.clSchemeColumn_ColumnWidthCanNotBeNegativeValue);
                }
                _width = value;
            }
        }

        public clSchemeColumn(MarshalSchemeColumn mSchemeColumn)
        {
            Width = mSchemeColumn.Width;
        }

        public MarshalSchemeColumn CreateMarshal()
        {
            return new MarshalSchemeColumn(Width);
        }
    }
}
