/*
 * Time settings editor; ThisControl returns the control itself so the group template view can
 * place it and bind its DataContext.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
  /// <summary>
  /// Interaction logic for TimeSettingsViewControl.xaml
  /// </summary>
  public partial class TimeSettingsViewControl : ITemplateViewControl
  {
    public TimeSettingsViewControl()
    {
      InitializeComponent();
    }

    public UserControl ThisControl
    {
      get { return this; }
    }
  }
}
