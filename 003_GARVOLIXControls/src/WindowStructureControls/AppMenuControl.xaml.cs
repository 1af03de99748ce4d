using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.AppMenuItems;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace GARVOLIX.Controls.WindowStructureControls
{
  /// <summary>
  /// Interaction logic for AppMenuControl.xaml
  /// </summary>
  public partial class AppMenuControl : UserControl
  {
    #region  // Constructors //

    /// <summary>
    /// Default constructor.
    /// </summary>
    public AppMenuControl()
    {
      InitializeComponent();

      // Bind the data to the IAppMenuItemListVm
      DataContext = IoCServiceViewModels.Instance.Get<IAppMenuItemListVm>();

      // The window type is set on Loaded because Window.GetWindow only finds a window once the
      // control is in a window's tree. The view model gets the type name, not the window.
      Loaded += AppMenuControl_Loaded;
      GotFocus += OnGotFocus;

    }

    /// <summary>
    /// This runs on every focus gain, so the monitor's screen is updated when the window has moved
    /// to another display.
    /// </summary>
    private void OnGotFocus(object sender, RoutedEventArgs routedEventArgs)
    {
      GARVOLIX.Controls.WindowBase.GarvolixWindowBase windowBase = (GARVOLIX.Controls.WindowBase.GarvolixWindowBase)Window.GetWindow(this);
      if (windowBase != null)
      {
        // Screen.FromHandle gives the display holding the largest part of the window.
        Screen screen = Screen.FromHandle(windowBase.Handle);

        IDependencyMonitor dependencyMonitor = IoCControls.Instance.Get<IDependencyMonitor>();
        dependencyMonitor.Screen = screen;
      }
    }

    #endregion

    #region  // Event Handlers //

    /// <summary>
    /// Event handler fired when the Loaded event is raised by the menu control.
    /// </summary>
    /// <param name="sender">The sender of this event.</param>
    /// <param name="e">The routed event args that contains the state of the event.</param>
    private void AppMenuControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Get the window type
      Window win = Window.GetWindow(this);

      // Set the window type
      if (win != null)
      {
        ((IAppMenuItemListVm) DataContext).WindowType = win.GetType().Name;
      }
    }

    /// <summary>
    /// Opening the menu's top item refreshes its list of open windows.
    /// </summary>
    private void Menu_OnSubmenuOpened(object sender, RoutedEventArgs e)
    {
      if (ItemsControl.ItemsControlFromItemContainer((DependencyObject)e.OriginalSource) == sender)
      {
        ((IAppMenuItemListVm) DataContext).RefreshOpenedWindowsCommand.Execute(null);
      }
    }

    #endregion
  }
}
