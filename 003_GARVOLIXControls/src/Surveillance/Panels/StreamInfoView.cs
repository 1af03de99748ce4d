using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Client.Device;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    /// <summary>
    /// Information line of a camera cell's top bar: server time, device and channel names, frame
    /// size, frames per second, codec and bitrate, each shown as the client's cell video settings
    /// say. Values not known yet show "not available".
    /// </summary>
    public class StreamInfoView : FlowLayoutPanel, IStreamInfoView
    {
        private readonly Label _time;
        private readonly Label _deviceName;
        private readonly Label _channelName;
        private readonly Label _frameSize;
        private readonly Label _fps;
        private readonly Label _codec;
        private readonly Label _bitrate;

        public StreamInfoView()
        {
            AutoSize = true;
            WrapContents = false;
            BackColor = WinformStyleHelper.OverPanelBackground;
            _time = AddLabel();
            _deviceName = AddLabel();
            _channelName = AddLabel();
            _frameSize = AddLabel();
            _fps = AddLabel();
            _codec = AddLabel();
            _bitrate = AddLabel();
            foreach (var label in Labels)
            {
                label.Text = UiCoreResource.StreamInfo_NotAvailable;
            }
        }

        private IEnumerable<Label> Labels
        {
            get { return new[] { _time, _deviceName, _channelName, _frameSize, _fps, _codec, _bitrate }; }
        }

        private Label AddLabel()
        {
            var label = new Label
            {
                AutoSize = true,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                Margin = new Padding(3, 3, 3, 0)
            };
            Controls.Add(label);
            return label;
        }

        public void Set(DateTime dateTime)
        {
            _time.Text = dateTime.ToString("G", CultureInfo.CurrentCulture);
        }

        public void Set(clChannel channel)
        {
            if (channel == null)
            {
                return;
            }
            SetChannelName(channel.Name);
            if (channel.CoupledDevice != null)
            {
                SetDeviceName(channel.CoupledDevice.Name);
            }
        }

        public void Set(uint frameWidth, uint frameHeight, uint bitrate)
        {
            _frameSize.Text = frameWidth == 0 || frameHeight == 0
                ? UiCoreResource.StreamInfo_NotAvailable
                : string.Format(CultureInfo.CurrentCulture, "{0}x{1}", frameWidth, frameHeight);
            _bitrate.Text = bitrate == 0
                ? UiCoreResource.StreamInfo_NotAvailable
                : string.Format(CultureInfo.CurrentCulture, "{0} kbit/s", bitrate);
        }

        public void SetCodec(string codec)
        {
            _codec.Text = string.IsNullOrEmpty(codec) ? UiCoreResource.StreamInfo_NotAvailable : codec;
        }

        public void SetDeviceName(string name)
        {
            _deviceName.Text = name;
        }

        public void SetChannelName(string name)
        {
            _channelName.Text = name;
        }

        public void SetFps(int fps)
        {
            _fps.Text = fps <= 0 ? UiCoreResource.StreamInfo_NotAvailable : string.Format(CultureInfo.CurrentCulture, "{0} fps", fps);
        }

        /// <summary>
        /// Shows only the items the client's cell video settings ask for.
        /// </summary>
        public void SetSettings(IConfigCellVideoVm configCellVideoVm)
        {
            if (configCellVideoVm == null)
            {
                return;
            }
            _time.Visible = configCellVideoVm.IsServerTimeShow;
            _deviceName.Visible = configCellVideoVm.IsDeviceNameShow;
            _channelName.Visible = configCellVideoVm.IsChannelNameShow;
            _frameSize.Visible = configCellVideoVm.IsFrameSizeShow;
            _fps.Visible = configCellVideoVm.IsFrameFpsShow;
            _codec.Visible = configCellVideoVm.IsCodecShow;
            _bitrate.Visible = configCellVideoVm.IsBitrateShow;
        }

        /// <summary>
        /// The shown items as one line.
        /// </summary>
        public string GetSettings()
        {
            return string.Join(" | ", Labels.Where(label => label.Visible).Select(label => label.Text));
        }

        public int GetWidthInformationPanel()
        {
            return Labels.Where(label => label.Visible).Sum(label => label.Width + label.Margin.Horizontal);
        }
    }
}
