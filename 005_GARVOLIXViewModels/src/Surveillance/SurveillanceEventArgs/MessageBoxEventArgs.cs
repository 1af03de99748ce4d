/*
 * Carries a message and an optional caption for a message box, with a settable DialogResult that a
 * handler can fill in for the sender.
 */
using System;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
  public class MessageBoxEventArgs : EventArgs
  {
    public string Message { get; private set; }
    public string Caption { get; private set; }
    public bool? DialogResult { get; set; }

    public MessageBoxEventArgs(string message, string caption = null)
    {
      Message = message;
      Caption = caption;
    }
  }
}
