using GARVOLIX.Controls.UserControlBase;
using GARVOLIX.ViewModels.FileBrowserDialog;

namespace GARVOLIX.Controls.FileSystemBrowserDialog
{
  /// <summary>
  /// Interaction logic for FolderBrowserDialogControl.xaml
  /// </summary>
  public partial class FolderBrowserDialogControl : DialogControlBase
  {
    #region  // Constructors //

    /// <summary>
    /// Default constructor.
    /// </summary>
    public FolderBrowserDialogControl()
    {
      InitializeComponent();
    }

    #endregion
  }
}
