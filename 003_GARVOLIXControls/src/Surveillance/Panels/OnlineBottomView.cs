/*
 * Bottom overlay panel of a surveillance cell holding the stream-type view, a sound toggle, a
 * snapshot button and the manual-record view, the last three docked right. The child views come
 * from IoCControls and are cast to Control, so each registered implementation must be a Control.
 * Setting Controller hands the same controller to the record and snapshot views. HideControl and
 * ShowControl set a flag that SetWidth and SetLocation read. When the panel is shown, those
 * methods apply the given size and position. When it is hidden during a manual recording, they
 * shrink the panel to the record view and pin it to the parent's right edge.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    public class OnlineBottomView : Panel,IOnlineBottomView
    {
        private readonly Button _btnSoundSwitch;
        private readonly IStreamTypeView _streamTypeView;
        private readonly IManualRecordButtonView _manualRecordButtonView;
        private readonly ISnapshotButtonView _snapshotButtonView;
        private bool _isShowControl;
        private readonly ToolTip _toolTip;
        private ISurveillanceCellController _controller;

        public OnlineBottomView()
        {
            Padding = new Padding(3);         
            BackColor = WinformStyleHelper.OverPanelControlBackground;
            _streamTypeView = IoCControls.Instance.Get<IStreamTypeView>();
            var streamTypeView = (Control)_streamTypeView;
            streamTypeView.Dock = DockStyle.Left;
            Controls.Add(streamTypeView);

            _btnSoundSwitch = new Button
            {
                Text = UiCoreResource.OnlineBottomView_Off,
                Dock = DockStyle.Right,
                Padding = new Padding(3, 0, 0, 0),           
                ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                BackColor = WinformStyleHelper.OverPanelControlBackground
            };
            _btnSoundSwitch.Click += _btnSoundSwitch_Click;
            Controls.Add(_btnSoundSwitch);

            _snapshotButtonView = IoCControls.Instance.Get<ISnapshotButtonView>();
            var snapshotButtonView = (Control)_snapshotButtonView;
            snapshotButtonView.Dock = DockStyle.Right;
            snapshotButtonView.Padding = new Padding(3, 0, 0, 0);
            Controls.Add(snapshotButtonView);

            _manualRecordButtonView = IoCControls.Instance.Get<IManualRecordButtonView>();
            var manualRecordButtonView = ((Control)_manualRecordButtonView);
            manualRecordButtonView.Dock = DockStyle.Right;
            manualRecordButtonView.Padding = new Padding(3, 0, 0, 0);
            Controls.Add(manualRecordButtonView);

            _toolTip = new ToolTip();
            _toolTip.SetToolTip(_btnSoundSwitch, ViewModels.Resources.BaseSurveillanceCellController_UnmuteSoundCommand);
        }

        void _btnSoundSwitch_Click(object sender, System.EventArgs e)
        {
            // The returned value is not used; the caption changes only when SetSoundSwitchOnButton
            // is called.
            var soundEnable = Controller.SoundSwitchOn();
        }
        
        #region Implementation of IOnlineBottomView

        public ISurveillanceCellController Controller
        {
            get
            {
                return _controller;
            }
            set { 
                // The child views receive the same controller, so their clicks act on the same
                // cell.
                _controller = value;
                _manualRecordButtonView.Controller = value;
                _snapshotButtonView.Controller = value;
            }
        }

        public IManualRecordButtonView ManualRecordButtonView { get { return _manualRecordButtonView; } }

        public ISnapshotButtonView SnapshotButtonView { get { return _snapshotButtonView; } }

        public void HideControl()
        {
            _manualRecordButtonView.HideControl();
            // During a manual recording the panel stays visible and is raised so the record dot
            // shows over the cell; otherwise it is hidden and sent back.
            if (Controller != null && Controller.IsManualRecord)
            {
                BringToFront();
            }
            else
            {
                Visible = false;
                SendToBack();
            }
            _isShowControl = false;
        }

        public void ShowControl()
        {
            _isShowControl = true;
            Visible = true;
            BringToFront();
            _manualRecordButtonView.ShowControl();
        }

        public void SetWidth(int width)
        {
            if (_isShowControl)
            {
                Width = width;
            }
            else
            {
                // When the panel is hidden and no manual recording runs, the width is left
                // unchanged.
                if (Controller.IsManualRecord)
                {
                    Width = _manualRecordButtonView.GetWidth();
                }
            }
        }

        public void SetLocation(Point point)
        {
            if (_isShowControl)
            {
                Location=point;
            }
            else
            {
                if (Controller.IsManualRecord)
                {
                    var width = Parent != null ? Parent.Width : Width;
                    // Places the panel flush with the parent's right edge, e.g. a parent 400 wide
                    // and a record view 25 wide give x = 375; the given Y is kept.
                    Location = new Point(width - _manualRecordButtonView.GetWidth(), point.Y);
                }
            }
        }

        public void SetSoundSwitchOnButton(bool isSoundEnabled)
        {           
            // The caption and tooltip name the opposite of the current state: with sound disabled
            // they show the On text and the unmute command.
            _btnSoundSwitch.Text = !isSoundEnabled ? UiCoreResource.OnlineBottomView_On : UiCoreResource.OnlineBottomView_Off;
            _toolTip.SetToolTip(_btnSoundSwitch, !isSoundEnabled ? ViewModels.Resources.BaseSurveillanceCellController_UnmuteSoundCommand : ViewModels.Resources.BaseSurveillanceCellController_MuteSoundCommand);
        }
		
		public void SetStreamTypeName(MarshalStreamTypes streamType)
        {		
			_streamTypeView.SetStreamName(streamType);						
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _btnSoundSwitch.Click -= _btnSoundSwitch_Click;
        }

        #endregion
    }
}
