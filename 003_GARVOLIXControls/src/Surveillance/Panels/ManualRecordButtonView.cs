/*
 * Bottom-panel control for manual recording: a toggle button on the left and a coloured status dot
 * on the right. A click goes to the ISurveillanceCellController, starting a recording when none is
 * manual and stopping it otherwise. SetRecordText, SetRecordStatus and SetChannelAssignedToFolder
 * update the display, each passing its change as a delegate to
 * SafeThreadWinFormHeper.UiIBeginInvoke. HideControl and ShowControl switch the button off and on
 * and resize the control with GetWidth.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;
using Timer = System.Windows.Forms.Timer;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    public class ManualRecordButtonView : Panel, IManualRecordButtonView
    {
        /// <summary>
        /// Draws a filled circle 16 pixels across at offset 1,1 in EllipseColor, inside the 20 by
        /// 20 size set below.
        /// </summary>
        private class EllipsePanel : Panel
        {
            public Color EllipseColor { get; set; }

            protected override void OnPaint(PaintEventArgs e)
            {
                using (SolidBrush sb = new SolidBrush(EllipseColor))
                {
                    e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality; //сглаживание
                    e.Graphics.FillEllipse(sb, 1, 1, 16, 16);
                }
            }
        }

        private readonly EllipsePanel _pnlStatusRecord;
        private readonly ToolTip _pnlStatusRecordToolTip;
        private readonly Button _btnRecord;
        private ISurveillanceCellController _controller;
        private ToolTip _toolTip;

        public ManualRecordButtonView()
        {
            _btnRecord = new Button
            {
                Text = UiCoreResource.NotRecorded,
                Width = 60,
                Height = 20,
                Dock = DockStyle.Left,
                ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                BackColor = WinformStyleHelper.OverPanelControlBackground
            };
            _btnRecord.Click += btnRecord_Click;
            Controls.Add(_btnRecord);

            _pnlStatusRecord = new EllipsePanel
            {
                Width = 20,
                Height = 20,
                EllipseColor = WinformStyleHelper.OverPanelControlForeColor,
                BackColor = WinformStyleHelper.OverPanelControlBackground,
                Dock = DockStyle.Right,
                Padding = new Padding(3, 0, 0, 0)
            };
            Controls.Add(_pnlStatusRecord);

            _pnlStatusRecordToolTip = new ToolTip();
            Width = GetWidth();

            _toolTip = new ToolTip();
            // The button starts with the start-recording tooltip; SetRecordText swaps it for the
            // stop tooltip while recording.
            _toolTip.SetToolTip(_btnRecord, ViewModels.Resources.StartRecording);
        }

        void btnRecord_Click(object sender, System.EventArgs eventArgs)
        {
            // Controller must be set before the first click; OnlineBottomView passes its own
            // controller down.
            if (!Controller.IsManualRecord)
            {
                Controller.StartRecord();
            }
            else
            {
                Controller.StopRecord();
            }
        }

        #region Implementation of IManualRecordButtonView

        public ISurveillanceCellController Controller
        {
            get => _controller;
            set => _controller = value;
        }

        public void SetChannelAssignedToFolder(bool isAssignedToFolder)
        {
            SafeThreadWinFormHeper.UiIBeginInvoke(this, () =>
            {
                _btnRecord.Enabled = isAssignedToFolder;
                // Enabling again does not clear the status tooltip; SetRecordStatus sets it anew.
                if (!isAssignedToFolder)
                {
                    _pnlStatusRecordToolTip.SetToolTip(_pnlStatusRecord, ViewModels.Resources.SurvCellViewModel_AnyToggleToolTipNotRecord);
                }
            });
        }

        public void SetRecordText(bool isRecord)
        {
            SafeThreadWinFormHeper.UiIBeginInvoke(this, () =>
            {
                _btnRecord.Text = isRecord ? UiCoreResource.Recorded : UiCoreResource.NotRecorded;
                _toolTip.SetToolTip(_btnRecord, isRecord ? ViewModels.Resources.StopRecording : ViewModels.Resources.StartRecording);
            });
        }

        public void SetRecordStatus(bool isRecord, string toolTip)
        {
            SafeThreadWinFormHeper.UiIBeginInvoke(this, () =>
            {
                _pnlStatusRecordToolTip.SetToolTip(_pnlStatusRecord, toolTip);
                // EllipseColor is an auto-property, so it is Refresh that makes the dot repaint in
                // red or white.
                if (isRecord)
                {
                    _pnlStatusRecord.EllipseColor = Color.Red;
                    _pnlStatusRecord.Refresh();
                }
                else
                {
                    // Leaving recording also resets the button caption, while starting one leaves
                    // the caption to SetRecordText.
                    _btnRecord.Text = UiCoreResource.NotRecorded;
                    _pnlStatusRecord.EllipseColor = Color.White;
                    _pnlStatusRecord.Refresh();
                }
            });
        }

        public void HideControl()
        {
            // While a manual recording runs, the control stays visible with only the status dot;
            // otherwise it is hidden entirely. Either way the button is hidden.
            if (Controller != null && Controller.IsManualRecord)
            {
                Visible = true;
                _pnlStatusRecord.Visible = true;
            }
            else
            {
                Visible = false;
            }
            _btnRecord.Visible = false;
            Width = GetWidth();
        }

        public void ShowControl()
        {
            Visible = true;
            _pnlStatusRecord.Visible = true;
            _btnRecord.Visible = true;
            Width = GetWidth();
        }

        public int GetWidth()
        {
            // 85 pixels fits the button and the dot together; with the button hidden, its width is
            // taken off, e.g. 85 - 60 = 25, which leaves only the dot.
            var width = 85;
            if (_btnRecord != null && !_btnRecord.Visible)
            {
                return width - _btnRecord.Width;
            }
            return width;
        }

        #endregion

       
    }
}
