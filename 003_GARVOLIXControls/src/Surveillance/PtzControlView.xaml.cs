/*
 * Routes presses and releases of PTZ direction buttons to a helper built from the current IPtzVm
 * data context, with each button's Tag carrying its direction; the helper is disposed and rebuilt
 * whenever the data context changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.ViewModels.Ptz;

namespace GARVOLIX.Controls.Surveillance
{
  /// <summary>
  /// Interaction logic for PtzControlView.xaml
  /// </summary>
  public partial class PtzControlView : UserControl
  {
    #region  // Constructors //
      private PtzHelper _ptzHelper;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public PtzControlView()
    {
      InitializeComponent();
      DataContextChanged += OnDataContextChanged;
    }

    #endregion

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      // The helper for the previous view model is disposed before a new one is made, so at most
      // one exists.
      if (_ptzHelper != null)
      {
        _ptzHelper.Dispose();
        _ptzHelper = null;
      }
      IPtzVm vm = args.NewValue as IPtzVm;
      // A data context that is not an IPtzVm leaves no helper, and both mouse handlers then return
      // early.
      if (vm != null)
      {
        _ptzHelper = new PtzHelper(vm);
      }
    }

    private void PtzButton_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      Button ptzButton = sender as Button;
      // Only the left button starts movement, while releasing any button stops it.
      if (ptzButton == null || _ptzHelper == null || e.ChangedButton != MouseButton.Left) return;

      PtzDirection direction = (PtzDirection) ptzButton.Tag;
      _ptzHelper.Start(direction);
    }

    private void PtzButton_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      Button ptzButton = sender as Button;
      if (ptzButton == null || _ptzHelper == null) return;

      PtzDirection direction = (PtzDirection) ptzButton.Tag;
      _ptzHelper.Stop(direction);
    }
  }
}
