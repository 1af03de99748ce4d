/*
 * Keeps a single process-wide message filter that redirects mouse-wheel messages to whichever of
 * this application's controls lies under the cursor, instead of the control that has focus.
 * Setting IsActive registers or removes the filter with the application's message loop. While it
 * is registered, each wheel message is read for its screen point, the window at that point is
 * looked up, and the message is re-sent there and swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
	internal class MouseWheelMessageFilter : IMessageFilter
	{
		#region Private Fields
		private const int WM_MOUSEWHEEL = 522;
		private bool _isActive;
		#endregion

		#region Public Fields

		public static MouseWheelMessageFilter Instance = new MouseWheelMessageFilter();

		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				// Only real transitions touch the message loop, so setting the same value twice
				// never registers or removes the filter twice.
				if (_isActive != value)
				{
					_isActive = value;
					if (value)
					{
						Application.AddMessageFilter(this);
					}
					else
					{
						Application.RemoveMessageFilter(this);
					}
				}
			}
		}

		#endregion

		#region Non-Public Constructors

		private MouseWheelMessageFilter() { }

		#endregion

		#region Public Methods

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WM_MOUSEWHEEL)
			{
				// LParam packs the screen X in the low 16 bits and Y in the high 16 bits; casting
				// to short keeps negative coordinates on monitors left of or above the primary
				// one. For example, 0x0064FFF6 gives X = -10 and Y = 100.
				var intX = (short)(((int)m.LParam.ToInt64()) & 0xFFFF);// low word
				var intY = (short)(((int)m.LParam.ToInt64()) >> 16);//high word
				var point = new Point(intX, intY);

				IntPtr control = PInvoke.WindowFromPoint(point);

				// Forwarding is skipped when no window is found, when it already is the target, or
				// when it is not one of this application's controls. Returning true stops normal
				// dispatch, so only the redirected copy is handled.
				if (control != IntPtr.Zero && control != m.HWnd && Control.FromHandle(control) != null)
				{
					PInvoke.SendMessage(control, m.Msg, m.WParam, m.LParam);
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
