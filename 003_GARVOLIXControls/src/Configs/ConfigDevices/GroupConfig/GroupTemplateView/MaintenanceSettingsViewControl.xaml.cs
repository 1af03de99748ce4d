/*
 * Editor for maintenance settings whose TimeInterval box is edited one two-character field at a
 * time, at offsets 0, 3 and 6. The spin buttons, focus and the arrow keys all end by selecting one
 * of these fields, so the user sees which field a spin will change.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
  public partial class MaintenanceSettingsViewControl : ITemplateViewControl
  {
    public MaintenanceSettingsViewControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Lets the group template view add this control to its placeholder and bind its DataContext
    /// without knowing the concrete type.
    /// </summary>
    public UserControl ThisControl
    {
      get { return this; }
    }

    private void SpinButtonInfo_SpinDownClick(object sender, System.Windows.RoutedEventArgs e)
    {
      // The selection start is saved before SpinDown and restored after Focus, so the same field
      // stays selected after the value changes.
      int start = TimeInterval.SelectionStart;
      TimeInterval.SpinDown();
      TimeInterval.Focus();
      TimeInterval.SelectionStart = start;
      TimeInterval.SelectionLength = 2;
    }

    private void SpinButtonInfo_SpinUpClick(object sender, System.Windows.RoutedEventArgs e)
    {
      int start = TimeInterval.SelectionStart;
      TimeInterval.SpinUp();
      TimeInterval.Focus();
      TimeInterval.SelectionStart = start;
      TimeInterval.SelectionLength = 2;
    }

    private void TimeInterval_OnGotFocus(object sender, System.Windows.RoutedEventArgs e)
    {
      // Нужно что бы при фокусе сразу выделялся первый элемент
      TimeInterval.SelectionStart = 0;
      TimeInterval.SelectionLength = 2;
    }

    private void TimeInterval_PreviewKeyUp(object sender, KeyEventArgs e)
    {
      //логика позиции селектов и переходов между ними при отдельном выделении часов, минут и секунд на вьюхе
      if(e.Key == Key.Right)
      {
        // Right moves 0 to 3 to 6 and wraps back to 0. A start outside these three offsets, such
        // as 1 after a mouse click, leaves the selection as it is.
        int start = TimeInterval.SelectionStart;
        TimeInterval.Focus();
        if(start == 0)
        {
          TimeInterval.SelectionStart = 3;
          TimeInterval.SelectionLength = 2;
        } else if(start == 3)
        {
          TimeInterval.SelectionStart = 6;
          TimeInterval.SelectionLength = 2;
        }else if(start == 6)
        {
          TimeInterval.SelectionStart = 0;
          TimeInterval.SelectionLength = 2;
        }
      } else if(e.Key == Key.Left)
      {
        int start = TimeInterval.SelectionStart;
        TimeInterval.Focus();
        if (start == 0)
        {
          TimeInterval.SelectionStart = 6;
          TimeInterval.SelectionLength = 2;
        }
        else if (start == 3)
        {
          TimeInterval.SelectionStart = 0;
          TimeInterval.SelectionLength = 2;
        }
        else if (start == 6)
        {
          TimeInterval.SelectionStart = 3;
          TimeInterval.SelectionLength = 2;
        }
      }
      // The key is marked handled for every key, not only for the arrows.
      e.Handled = true;
    }
  }
}
