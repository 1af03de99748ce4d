/*
 * Lays out a Grid's children by a grid scheme. Setting the scheme rebuilds star-sized rows and
 * columns from the scheme's sizes. Each arrange pass matches every child's attached Cell number to
 * the scheme cell with the same Position and writes that cell's row, column and spans onto the
 * child. OnRender paints one gradient rectangle per scheme cell from the resulting offsets, and
 * GetPosition turns a point back into a scheme position. ExpandChild and CollapseChild share
 * backed-up row and column sizes: expanding saves the current sizes and shrinks every other row
 * and column, and collapsing restores them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.Controls.Surveillance.Controls
{
    public class CellsPanel : Grid
    {
        /// <summary>
        /// Attached to each child, with a default of -1 for a child that has no scheme cell.
        /// Changing it re-measures and re-arranges the parent panel, and that arrange pass turns
        /// the number into a grid placement.
        /// </summary>
        public static readonly DependencyProperty CellProperty = DependencyProperty.RegisterAttached("Cell",typeof (int),typeof (CellsPanel),
        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange,CellPropertyChangedCallback));
        public int Cell { get { return (int)GetValue(CellProperty); } set { SetValue(CellProperty, value); } }
        private static void CellPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        { }
        public static void SetCell(DependencyObject element, int value) { element.SetValue(CellProperty, value); }
        public static int GetCell(DependencyObject element) { return (int)element.GetValue(CellProperty); }

        public static readonly DependencyProperty LayoutSchemeProperty =DependencyProperty.Register("Scheme", typeof(clGridScheme), typeof(CellsPanel),
                                                    new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange |FrameworkPropertyMetadataOptions.AffectsParentArrange,
                                                                                  SchemePropertyChangedCallback));
        public clGridScheme Scheme { get { return (clGridScheme)GetValue(LayoutSchemeProperty); } set {SetValue(LayoutSchemeProperty, value); } }
        private static void SchemePropertyChangedCallback(DependencyObject dependencyObject,DependencyPropertyChangedEventArgs eventArgs)
        {
            var panel = dependencyObject as CellsPanel;
            var value = eventArgs.NewValue as clGridScheme;
            // A null scheme, or an owner that is not a CellsPanel, leaves the current rows and
            // columns untouched.
            if(value == null || panel == null) return;
            UpdateScheme(panel,value);
            // The backup is taken right after the rebuild, so CollapseChild can return to the
            // scheme's own sizes.
            panel.BackUpLayoutDefinitions();
        }
        /// <summary>
        /// Rebuilds the definitions in scheme order and uses each height and width as a star
        /// weight, so rows of 1 and 2 get one third and two thirds of the height.
        /// </summary>
        private static void UpdateScheme(CellsPanel panel, clGridScheme scheme)
        {
            panel.RowDefinitions.Clear();
            panel.ColumnDefinitions.Clear();
            foreach (var row in scheme.RowList)
            {
                panel.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(row.Height, GridUnitType.Star)
                });
            }
            foreach (var col in scheme.ColumnList)
            {
                panel.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(col.Width, GridUnitType.Star)
                });
            }
            panel.InvalidateVisual();
        }

        private GridLength[] _backRowHeightCollection;
        private GridLength[] _backColWidthCollection;
        private clSchemeCell _expandedCell;

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement childUiElement in Children)
            {
                clSchemeCell cell;
                var pos = GetCell(childUiElement);
                // Without a scheme, children keep whatever Grid row and column they already have.
                if (Scheme == null) continue;
                try
                {
                    // First throws InvalidOperationException when no scheme cell has this
                    // Position, including the default -1; the catch leaves that child's placement
                    // as it was.
                    cell = Scheme.CellList.First(p => p.Position == pos);
                    SetRow(childUiElement, cell.Row);
                    SetColumn(childUiElement, cell.Col);
                    SetRowSpan(childUiElement, cell.RowSpan);
                    SetColumnSpan(childUiElement, cell.ColSpan);
                }
                catch (InvalidOperationException)
                {}
            }
            return base.ArrangeOverride(finalSize);
        }
        protected override void OnRender(DrawingContext dc)
        {
            // DisableGradient suppresses both the fills and the cell borders drawn with
            // GridLineBrush and GridLineThickness.
            if (Scheme != null && !DisableGradient)
            {
                var pen = new Pen(GridLineBrush, GridLineThickness);
                var schemeCells = Scheme.CellList.ToArray();
                for (var i = 0; i < schemeCells.Length; ++i)
                {
                    // Edges come from the definitions' Offset values, which are set by layout;
                    // this is why expand and collapse call UpdateLayout before InvalidateVisual.
                    var left = ColumnDefinitions[schemeCells[i].Col].Offset;
                    var right = GetEndHorizontalOffset(schemeCells[i].Col, schemeCells[i].ColSpan);
                    var top = RowDefinitions[schemeCells[i].Row].Offset;
                    var bottom = GetEndVerticalOffset(schemeCells[i].Row, schemeCells[i].RowSpan);
                    var rectangle = new Rect(new Point(left, top), new Point(right, bottom));
                    // Absolute mapping runs the gradient in panel coordinates from the cell's
                    // top-left corner (light) to its bottom-right corner (dark).
                    LinearGradientBrush linearGrBrush = new LinearGradientBrush(
                        Color.FromRgb(0x99,0x99,0x99), //#FF999999
                        Color.FromRgb(0x29, 0x29, 0x29), //#FF292929
                        new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom)) { MappingMode = BrushMappingMode.Absolute };
                    dc.DrawRectangle(linearGrBrush, pen, rectangle);
                }
            }
            base.OnRender(dc);
        }

        //get x coordinate to the end of schemeCol
        private double GetEndHorizontalOffset(int colNumber, int colSpan)
        {
            // The cell ends where the first column past its span begins; when the span reaches the
            // last column there is none, so ActualWidth is used. With three columns, col 0 span 1
            // ends at column 1's Offset, while col 1 span 2 gives 3, which is not below 3, so it
            // ends at ActualWidth.
            double result; 
            if ((colNumber + colSpan) < ColumnDefinitions.Count)
            {
                result = ColumnDefinitions[colNumber+colSpan].Offset;
            }
            else
            {
                result =  ActualWidth;
            }
            return result;
        }

        private double GetEndVerticalOffset(int rowNumber, int rowSpan)
        {
            // Vertical counterpart: the cell ends at the Offset of the row after its span, or at
            // ActualHeight when the span reaches the last row.
            double result; 
            if ((rowNumber + rowSpan) < RowDefinitions.Count)
            {
                result = RowDefinitions[rowNumber + rowSpan].Offset;
            }
            else
            {
                result = ActualHeight;
            }
            return result;
        }

        /// <summary>
        /// Plain CLR properties, so changing them does not by itself redraw the panel.
        /// </summary>
        public double GridLineThickness { get; set; }
        public Brush GridLineBrush { get; set; }
        public bool DisableGradient { get; set; }

        /// <summary>
        /// Returns the Position of the scheme cell under a point in panel coordinates, or -1 when
        /// there is no scheme or no cell covers it.
        /// </summary>
        public int GetPosition(Point position)
        {
            if (Scheme != null)
            {
                int col = -1;
                double accumWidth = 0.0;
                // Counts the columns whose left edge is at or before X. With widths 100 and 100
                // and X = 150, col becomes 0, then becomes 1 at an accumulated 100, and the loop
                // ends with col 1. A point past the right edge lands in the last column; a
                // negative X leaves col at -1.
                foreach (var vrtLine in ColumnDefinitions)
                {
                    if (position.X < accumWidth) break;
                    ++col;
                    accumWidth += vrtLine.ActualWidth;
                }
                int row = -1;
                accumWidth = 0.0;
                foreach (var hzLine in RowDefinitions)
                {
                    if (position.Y < accumWidth) break;
                    ++row;
                    accumWidth += hzLine.ActualHeight;
                }
                clSchemeCell cell = null;
                foreach (var schemeCell in Scheme.CellList)
                {
                    // A span of 0 is treated like 1, so the covered range is Col through
                    // Col+ColSpan-1. The first matching cell in CellList wins.
                    var localRowSpan = schemeCell.RowSpan == 0 ? 0 : schemeCell.RowSpan - 1;
                    var localColSpan = schemeCell.ColSpan == 0 ? 0 : schemeCell.ColSpan - 1;
                    if ((schemeCell.Col <= col && schemeCell.Col + localColSpan >= col) && (schemeCell.Row <= row && schemeCell.Row + localRowSpan >= row))
                    {
                        cell = schemeCell;
                        break; //returns first cell
                    }
                }
                if(cell != null) return cell.Position;
            }
            return -1;
        }

        /// <summary>
        /// Fills the panel with one scheme cell: its row and column get one star and every other
        /// row and column gets zero pixels. Only the cell's Row and Col are used, not its spans.
        /// </summary>
        public void ExpandChild(int position)
        {
            // Collapsing first makes the backup below hold the normal sizes rather than those of
            // an earlier expansion.
            if(_expandedCell != null)
            {
                CollapseChild();
            }
            // An unknown position leaves _expandedCell null and the sizes unchanged.
            _expandedCell = Scheme.CellList.FirstOrDefault(c => c.Position == position);
            if(_expandedCell != null)
            {
                BackUpLayoutDefinitions();
                var rowNumber = _expandedCell.Row;
                for (var i = 0; i < RowDefinitions.Count; i++)
                {
                    RowDefinitions[i].Height = i == rowNumber
                                                   ? new GridLength(1, GridUnitType.Star)
                                                   : new GridLength(0, GridUnitType.Pixel);
                }
                var colNumber = _expandedCell.Col;
                for (var i = 0; i < ColumnDefinitions.Count; i++)
                {
                    ColumnDefinitions[i].Width = i == colNumber
                                                   ? new GridLength(1, GridUnitType.Star)
                                                   : new GridLength(0, GridUnitType.Pixel);
                }
            }
            // UpdateLayout runs layout at once, so OnRender reads fresh offsets after
            // InvalidateVisual.
            UpdateLayout();
            InvalidateVisual();
        }

        /// <summary>
        /// Replaces any earlier snapshot with new arrays of the current row heights and column
        /// widths.
        /// </summary>
        private void BackUpLayoutDefinitions()
        {
            _backRowHeightCollection = new GridLength[RowDefinitions.Count];
            _backColWidthCollection = new GridLength[ColumnDefinitions.Count];
            for (var i = 0; i < RowDefinitions.Count; i++)
            {
                _backRowHeightCollection[i] = RowDefinitions[i].Height;
            }
            for (var i = 0; i < ColumnDefinitions.Count; i++)
            {
                _backColWidthCollection[i] = ColumnDefinitions[i].Width;
            }
        }
        
        /// <summary>
        /// Does nothing before the first backup. It indexes by the snapshot's length, so the panel
        /// must not have fewer rows or columns than when the snapshot was taken.
        /// </summary>
        public void CollapseChild()
        {
            if(_backColWidthCollection == null || _backRowHeightCollection == null) return;
            for (var i = 0; i < _backRowHeightCollection.Length;i++ )
            {
                RowDefinitions[i].Height = _backRowHeightCollection[i];
            }
            for (var i = 0; i < _backColWidthCollection.Length; i++)
            {
                ColumnDefinitions[i].Width = _backColWidthCollection[i];
            }
            _expandedCell = null;
            UpdateLayout();
            InvalidateVisual();
        }
    }
}
