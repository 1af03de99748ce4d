/*
 * Grid view for servers whose handlers commit cell edits while they are typed and strip sorting,
 * grouping, column chooser, best-fit and filter editor items from column header menus.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using GARVOLIX.Controls.DataGrids;

namespace GARVOLIX.Controls.Servers
{
  /// <summary>
  /// Interaction logic for ServerView.xaml
  /// </summary>
  public partial class ServerView : UserControl
  {
    #region  // Constructors //

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ServerView()
    {
      InitializeComponent();
    }
    
    #endregion

    #region  // Event Handlers //
   
    private void View_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      TableView tableView = sender as TableView;
      // Posting the editor pushes the value being edited into the bound data during the edit
      // instead of waiting for the editor to close.
      tableView.PostEditor();
    }

    private void View_OnShowGridMenu(object sender, GridMenuEventArgs e)
    {
      // Only the column header menu is trimmed; other menu types keep their default items.
      if (e.MenuType != GridMenuType.Column)
        return;

      // Each action removes the named item and its links from the menu before it is shown.
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemSortAscending" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemSortDescending" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemClearSorting" });

      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemGroupColumn" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemGroupBox" });

      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemColumnChooser" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "BestFit" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "BestFitColumns" });
      e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "FilterEditor" });
    }

    #endregion

  }
}
