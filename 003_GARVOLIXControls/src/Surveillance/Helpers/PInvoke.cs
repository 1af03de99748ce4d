/*
 * Declares user32 calls to read the cursor position in screen coordinates, convert a screen point
 * to a window's client coordinates, find the window under a point, and send a window message.
 */
namespace GARVOLIX.Controls.Surveillance.Helpers
{
  using System;
  using System.Runtime.InteropServices;

  public class PInvoke
  {
    public struct WinApiPoint
    {
      /// <summary>
      /// Field order must match the native POINT layout, since the struct uses default sequential
      /// layout.
      /// </summary>
      public int x, y;
    }

    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    public static extern bool GetCursorPos(out WinApiPoint lpPoint);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool ScreenToClient(IntPtr hWnd, ref WinApiPoint lpPoint);

    [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WindowFromPoint")]
    public static extern IntPtr WindowFromPoint(System.Drawing.Point pt);

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
  }
}
