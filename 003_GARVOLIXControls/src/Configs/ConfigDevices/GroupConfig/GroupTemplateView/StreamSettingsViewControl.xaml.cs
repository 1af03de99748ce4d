/*
 * Stream settings editor, also used for codec templates; ThisControl returns the control itself so
 * the group template view can host it.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
  /// <summary>
  /// Interaction logic for StreamSettingsViewControl.xaml
  /// </summary>
  public partial class StreamSettingsViewControl : ITemplateViewControl
  {
    public StreamSettingsViewControl()
    {
      InitializeComponent();
    }

    public UserControl ThisControl
    {
      get { return this; }
    }
  }
}
