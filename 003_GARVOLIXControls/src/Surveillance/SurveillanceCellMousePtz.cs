/*
 * Turns mouse activity over a WinForms host and its child controls into PTZ start and stop calls.
 * The constructor hooks the handlers on the host and, recursively, on the children it has at that
 * moment, and Dispose unhooks the tree as it is then. Mouse moves set the cursor for the cell
 * under the pointer. A left press records the direction in _movingDirection and starts the helper.
 * Release, leaving the host, hiding, swapping the helper and disposing all stop through StopMove,
 * which stops the recorded direction and clears it. Presses and moves are handled only while
 * IsVisible is true and a helper is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.ViewModels.Ptz;

namespace GARVOLIX.Controls.Surveillance
{
    /// <summary>
    /// PTZ by mouse over a cell's picture: while visible and given the channel's PTZ, the cursor
    /// shows the direction of the part of the picture under it (the middle third is no direction),
    /// pressing the left button turns the camera that way and releasing it (or leaving the
    /// picture) stops it.
    /// </summary>
    public class SurveillanceCellMousePtz : IDisposable
    {
        private readonly Control _host;
        private PtzHelper _ptzHelper;
        /// <summary>
        /// Direction started by the last left press and not yet stopped; null while the mouse is
        /// not moving the camera, so Stop always gets the direction Start got.
        /// </summary>
        private PtzDirection? _movingDirection;
        private bool _isVisible;

        public SurveillanceCellMousePtz(Control host)
        {
            _host = host;
            // Only the children the host has now are hooked; controls added later send no mouse
            // events here.
            Attach(host);
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                if (!value)
                {
                    // Hiding while the button is held would otherwise leave the camera turning
                    // until the button is released.
                    StopMove();
                    SetCursor(Cursors.Default);
                }
            }
        }

        /// <summary>
        /// The channel's PTZ the mouse drives (null: none).
        /// </summary>
        public void SetPtz(IPtzVm ptzVm)
        {
            // The running move is stopped on the old helper before it is disposed, because
            // StopMove needs _ptzHelper to send Stop.
            StopMove();
            if (_ptzHelper != null)
            {
                _ptzHelper.Dispose();
            }
            _ptzHelper = ptzVm != null ? new PtzHelper(ptzVm) : null;
        }

        public void Dispose()
        {
            Detach(_host);
            // Stopping comes before the helper is disposed and cleared; with _ptzHelper null,
            // StopMove would only forget the direction.
            StopMove();
            if (_ptzHelper != null)
            {
                _ptzHelper.Dispose();
                _ptzHelper = null;
            }
        }

        private bool IsActive
        {
            get { return _isVisible && _ptzHelper != null; }
        }

        /// <summary>
        /// The picture is drawn by child controls, so their mouse events count as the host's.
        /// </summary>
        private void Attach(Control control)
        {
            control.MouseDown += Control_MouseDown;
            control.MouseUp += Control_MouseUp;
            control.MouseMove += Control_MouseMove;
            control.MouseLeave += Control_MouseLeave;
            foreach (Control child in control.Controls)
            {
                Attach(child);
            }
        }

        private void Detach(Control control)
        {
            control.MouseDown -= Control_MouseDown;
            control.MouseUp -= Control_MouseUp;
            control.MouseMove -= Control_MouseMove;
            control.MouseLeave -= Control_MouseLeave;
            foreach (Control child in control.Controls)
            {
                Detach(child);
            }
        }

        private void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses of other buttons, and presses while hidden or without PTZ, are ignored.
            if (!IsActive || e.Button != MouseButtons.Left)
            {
                return;
            }
            var direction = DirectionUnderCursor();
            // A press in the middle cell gives null and starts nothing.
            if (direction.HasValue)
            {
                _movingDirection = direction;
                _ptzHelper.Start(direction.Value);
            }
        }

        private void Control_MouseUp(object sender, MouseEventArgs e)
        {
            // Any button release stops, even while inactive; with no recorded direction this does
            // nothing.
            StopMove();
        }

        private void Control_MouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the pointer moves from the host onto a child, so the move
            // stops only when the pointer is outside the host's client rectangle.
            if (!_host.ClientRectangle.Contains(_host.PointToClient(Control.MousePosition)))
            {
                StopMove();
            }
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsActive)
            {
                return;
            }
            SetCursor(CursorOf(DirectionUnderCursor()));
        }

        private void StopMove()
        {
            if (_movingDirection.HasValue && _ptzHelper != null)
            {
                _ptzHelper.Stop(_movingDirection.Value);
            }
            _movingDirection = null;
        }

        /// <summary>
        /// The picture is cut in thirds each way: the eight outer parts are the eight directions.
        /// </summary>
        private PtzDirection? DirectionUnderCursor()
        {
            // The screen pointer is used instead of the event's coordinates, which are relative to
            // whichever child raised the event.
            var point = _host.PointToClient(Control.MousePosition);
            var size = _host.ClientSize;
            // A zero-size host, for example a minimized one, would otherwise divide by zero.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }
            // Example: width 300, X 150 gives 450 / 300 = 1, the middle column, and X 299 gives 2.
            // A pointer outside the host is clamped: X -200 gives -2, which becomes 0.
            var column = Math.Min(2, Math.Max(0, point.X * 3 / size.Width));
            var row = Math.Min(2, Math.Max(0, point.Y * 3 / size.Height));
            // row * 3 + column numbers the cells 0 to 8 from left to right and top to bottom; 4 is
            // the centre and falls to default.
            switch (row * 3 + column)
            {
                case 0: return PtzDirection.LeftUp;
                case 1: return PtzDirection.Up;
                case 2: return PtzDirection.RightUp;
                case 3: return PtzDirection.Left;
                case 5: return PtzDirection.Right;
                case 6: return PtzDirection.LeftDown;
                case 7: return PtzDirection.Down;
                case 8: return PtzDirection.RightDown;
                default: return null;
            }
        }

        private static Cursor CursorOf(PtzDirection? direction)
        {
            if (!direction.HasValue)
            {
                return Cursors.Default;
            }
            switch (direction.Value)
            {
                case PtzDirection.Up: return Cursors.PanNorth;
                case PtzDirection.Down: return Cursors.PanSouth;
                case PtzDirection.Left: return Cursors.PanWest;
                case PtzDirection.Right: return Cursors.PanEast;
                case PtzDirection.LeftUp: return Cursors.PanNW;
                case PtzDirection.RightUp: return Cursors.PanNE;
                case PtzDirection.LeftDown: return Cursors.PanSW;
                case PtzDirection.RightDown: return Cursors.PanSE;
                default: return Cursors.Default;
            }
        }

        private void SetCursor(Cursor cursor)
        {
            _host.Cursor = cursor;
            // Only direct children get the cursor; deeper descendants keep their own.
            foreach (Control child in _host.Controls)
            {
                child.Cursor = cursor;
            }
        }
    }
}
