namespace GARVOLIX.Controls.Surveillance.Helpers
{
  using System;
  using System.Windows.Forms;

  using GARVOLIX.Utils;

  internal static class SafeThreadWinFormHeper
  {
    /// <summary>
    /// Invoked control's event handler thread safely.
    /// </summary>
    /// <param name="control">Control instance</param>
    /// <param name="action">Function to call on control's thread</param>
    public static void UiInvoke(this Control control, Action action)
    {
      // The control argument is not used; the application's UI dispatcher chooses the thread.
      DispatcherHelper.CheckInvokeOnUI(action);
    }

    /// <summary>
    /// Invoked control's event handler thread safely.
    /// </summary>
    /// <param name="control">Control instance</param>
    /// <param name="func">Function to call on control's thread</param>
    /// <returns>Current running function result</returns>
    public static T UiInvoke<T>(this Control control, Func<T> func)
    {
      // Unlike the void overloads, this one marshals to the given control's thread and blocks
      // until the result is ready.
      if (control.InvokeRequired)
      {
        return (T)control.Invoke(func);
      }

      return func();
    }

    /// <summary>
    /// Invoked control's event handler thread safely.
    /// </summary>
    /// <param name="control">Control instance</param>
    /// <param name="action">Function to call on control's thread</param>
    public static void UiIBeginInvoke(this Control control, Action action)
    {
      // Same call as UiInvoke: it waits when called off the UI thread, whatever the name says.
      DispatcherHelper.CheckInvokeOnUI(action);
    }
  }
}
