/*
 * Hosts the folder browser dialog as a modal window whose XAML bindings resolve against the view
 * model passed to its constructor.
 */
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.FileBrowserDialog;

namespace GARVOLIX.Controls.FileSystemBrowserDialog
{
  public partial class FolderBrowserDialogWindow : GarvolixModalWindow
  {
    #region  // Constructors //

    /// <summary>
    /// Default constructor.
    /// </summary>
    public FolderBrowserDialogWindow(IFolderBrowserDialogWindowVmBase folderBrowserDialogWindowVm)
    {
      this.InitializeComponent();

      DataContext = folderBrowserDialogWindowVm;
    }

    #endregion
  }
}
