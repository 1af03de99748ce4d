using System.Windows.Forms;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    /// <summary>
    /// Short name of the stream a cell shows (main, extra 1-3, snapshots), at the left of the
    /// cell's bottom bar.
    /// </summary>
    public class StreamTypeView : Label, IStreamTypeView
    {
        public StreamTypeView()
        {
            AutoSize = true;
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ForeColor = WinformStyleHelper.OverPanelControlForeColor;
            BackColor = WinformStyleHelper.OverPanelControlBackground;
        }

        public void SetStreamName(MarshalStreamTypes streamType)
        {
            switch (streamType)
            {
                case MarshalStreamTypes.MainStream:
                    Text = ViewModels.Resources.StreamTypeVm_MainStreamShortTitle;
                    break;
                case MarshalStreamTypes.ExtraStream1:
                    Text = ViewModels.Resources.StreamTypeVm_ExtraStream1ShortTitle;
                    break;
                case MarshalStreamTypes.ExtraStream2:
                    Text = ViewModels.Resources.StreamTypeVm_ExtraStream2ShortTitle;
                    break;
                case MarshalStreamTypes.ExtraStream3:
                    Text = ViewModels.Resources.StreamTypeVm_ExtraStream3ShortTitle;
                    break;
                case MarshalStreamTypes.JpgSnapshot:
                    Text = ViewModels.Resources.StreamTypeVm_JpgSnapshotShortTitle;
                    break;
                default:
                    Text = UiCoreResource.StreamTypeView_UnknownThreadType;
                    break;
            }
        }
    }
}
