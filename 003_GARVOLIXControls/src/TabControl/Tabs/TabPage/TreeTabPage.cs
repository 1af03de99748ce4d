/*
 * Builds a tab page whose main grid has two columns. The left column is auto-width and holds a
 * shadowed border around an expander that opens to the left. The right column takes the remaining
 * width and holds the archive viewer. Inside the expander, a four-row grid stacks the filter, the
 * command strip, the tree and the tree settings from top to bottom. Each property setter places
 * its control into its fixed row or column at the moment it is assigned, so assigning the same
 * property again adds another child to that cell. Dispose empties the main grid and releases the
 * stored references.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using GARVOLIX.Controls.FilterControl;
using GARVOLIX.Controls.TabControl.TabCommandControls;
using GARVOLIX.Controls.TreeControl;
using GARVOLIX.Controls.TreeSettingsControl;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.Controls.TabControl.Tabs.TabPage
{
    public class TreeTabPage : TabPage
    {
        #region Приватные поля

        /// <summary>
        /// Column 0 holds the expander with the tree panel. Its width is set to Auto in the
        /// constructor.
        /// </summary>
        private readonly ColumnDefinition _treeColumn = new ColumnDefinition();
        /// <summary>
        /// Column 1 holds the archive viewer. Its width is set to one star in the constructor, so
        /// it fills whatever space the tree column leaves.
        /// </summary>
        private readonly ColumnDefinition _archiveViewerColumn = new ColumnDefinition();
        private readonly Expander _expander = new Expander();
        /// <summary>
        /// Grid rows 0 to 3, in the order the row definitions below are added, hold the filter,
        /// commands, tree and tree settings.
        /// </summary>
        private readonly Grid _treeGrid = new Grid();
        private readonly RowDefinition _rowFilter = new RowDefinition();
        private readonly RowDefinition _rowCommands = new RowDefinition();
        private readonly RowDefinition _rowTree = new RowDefinition();
        private readonly RowDefinition _rowTreeSettings = new RowDefinition();
        private ITreeViewControl _treeControl;
        private IFilterControl _filterControl;
        private ITabCommandControl _tabCommandControl;
        private ITreeSettingsControl _treeSettingsControl;
        private IArchiveVideoControl _archiveViewerControl;

        #endregion

        #region Свойства

        public ITreeSettingsControl TreeSettingsControl
        {
            get { return _treeSettingsControl; }
            set
            {
                // A null value is ignored, so the previous control and reference stay in place.
                // Row 3 is auto-height and sits under the tree.
                if (value != null)
                {
                    var tSettingsControl = value.GetControl();
                    _treeGrid.Children.Add(tSettingsControl);
                    Grid.SetRow(tSettingsControl, 3);
                    _treeSettingsControl = value;
                }
            }
        }

        public IFilterControl FilterControl
        {
            get { return _filterControl; }
            set
            {
                if (value != null)
                {
                    var fControl = value.GetControl();
                    _treeGrid.Children.Add(fControl);
                    // Row 0 is auto-height, so the filter takes only the height it needs at the
                    // top.
                    Grid.SetRow(fControl, 0);
                    _filterControl = value;
                }
            }
        }

        public ITabCommandControl TabCommandControl
        {
            get { return _tabCommandControl; }
            set
            {
                if (value != null)
                {
                    var cControl = value.GetControl();
                    _treeGrid.Children.Add(cControl);
                    Grid.SetRow(cControl, 1);
                    _tabCommandControl = value;
                }
            }
        }

        public ITreeViewControl TreeViewControl
        {
            get { return _treeControl; }
            set
            {
                // A Canvas does not size its children, so the tree would otherwise grow to fit its
                // content. Binding the tree's height to the canvas's ActualHeight ties it to the
                // star-sized row 2 that the canvas fills.
                if (value != null)
                {
                    var tControl = value.GetControl();
                    var treeControlPanel = new Canvas();
                    //ВНИМАНИЕ! В случае явного указания высоты и ширины дерева берется из тега, а при привязке все отлично!
                    var bindToHeight = new Binding("ActualHeight")
                    {
                        Source = treeControlPanel,
                    };
                    tControl.SetBinding(HeightProperty, bindToHeight);

                    // The width follows the whole tree grid rather than the canvas.
                    var bindToWidth = new Binding("ActualWidth")
                    {
                        Source = _treeGrid
                    };
                    tControl.SetBinding(WidthProperty, bindToWidth);
                    treeControlPanel.Children.Add(tControl);
                    _treeGrid.Children.Add(treeControlPanel);
                    Grid.SetRow(treeControlPanel, 2);
                    _treeControl = value;
                }
            }
        }

        public IArchiveVideoControl ArchiveViewerControl
        {
            get { return _archiveViewerControl; }
            set
            {
                // A null value is not ignored here, unlike the other setters. The cast requires
                // the value to be a WPF Control. Column 1 is the star-width column to the right of
                // the tree panel.
                var control = (Control)value;
                MainGrid.Children.Add(control);
                Grid.SetColumn(control, 1);
                _archiveViewerControl = value;
            }
        }

        #endregion

        #region Конструктор

        public TreeTabPage(string header, System.Guid id)
            : base(header, id)
        {
            // Clears the base content before the main grid is added as the page's child.
            Content = null;
            // Деревья на странице располагаются в главном гриде...
            MainGrid.ColumnDefinitions.Add(_treeColumn);
            MainGrid.ColumnDefinitions.Add(_archiveViewerColumn);
            _treeColumn.Width = GridLength.Auto;
            _archiveViewerColumn.Width = new GridLength(1, GridUnitType.Star);
            // ... и в subGrid'е
            AddChild(MainGrid);
            _expander.ExpandDirection = ExpandDirection.Left;
            _expander.IsExpanded = true;
            // FindResource throws if no style keyed "Expander" is reachable from this page, so the
            // constructor fails without it.
            _expander.Style = (Style)FindResource("Expander");
            _expander.Margin = new Thickness(0, 0, 10, 0);
            // The Auto column would otherwise shrink to the tree's content. This keeps the panel
            // at least 350 units wide while it is expanded.
            _treeGrid.MinWidth = 350;
            _treeGrid.RowDefinitions.Add(_rowFilter);
            _treeGrid.RowDefinitions.Add(_rowCommands);
            _treeGrid.RowDefinitions.Add(_rowTree);
            _treeGrid.RowDefinitions.Add(_rowTreeSettings);
            _rowFilter.Height = GridLength.Auto;
            _rowCommands.Height = GridLength.Auto;
            _rowTree.Height = new GridLength(1, GridUnitType.Star);
            _rowTreeSettings.Height = GridLength.Auto;
            _treeGrid.Margin = new Thickness(8, 8, 8, 8);
            _expander.Content = _treeGrid;
            var effect = new DropShadowEffect
            {
                BlurRadius = 3,
                Direction = 270,
                ShadowDepth = 1,
                Opacity = 0.5,
            };
            var border = new Border
            {
                Child = _expander,
                Effect = effect,
            };
            // The border, with the expander inside it, goes into the auto-width column 0.
            border.SetValue(Grid.ColumnProperty, 0);
            MainGrid.Children.Add(border);

        }
        #endregion

        #region Методы

        /// <summary>
        /// Clearing MainGrid removes the border, the expander and any archive viewer from the page.
        /// The references to the tree, filter and command controls are set to null.
        /// </summary>
        public override void Dispose()
        {
            MainGrid.Children.Clear();
            _treeControl = null;
            _filterControl = null;
            _tabCommandControl = null;
        }

        #endregion
    }
}
