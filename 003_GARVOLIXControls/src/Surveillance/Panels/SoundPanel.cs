using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    /// <summary>
    /// Sound state of an archive cell, at the bottom left of its picture: the same On/Off text as
    /// the online cells' sound button.
    /// </summary>
    public class SoundPanel : Panel, ISoundPanel
    {
        private readonly Label _label;

        public SoundPanel()
        {
            Padding = new Padding(3);
            BackColor = WinformStyleHelper.OverPanelControlBackground;
            _label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = WinformStyleHelper.OverPanelControlForeColor
            };
            Controls.Add(_label);
            Size = new Size(40, 24);
            SetSoundSwitchOnButton(false);
        }

        public void SetLocation(Point point)
        {
            Location = point;
        }

        /// <summary>
        /// As on the online cells' button: Off while the sound plays (pressing would turn it off),
        /// On while it is muted.
        /// </summary>
        public void SetSoundSwitchOnButton(bool isSoundEnabled)
        {
            _label.Text = !isSoundEnabled ? UiCoreResource.OnlineBottomView_On : UiCoreResource.OnlineBottomView_Off;
        }
    }
}
