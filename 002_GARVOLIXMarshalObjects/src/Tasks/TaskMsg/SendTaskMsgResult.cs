namespace GARVOLIX.MarshalObjects.Tasks.TaskMsg
{
  /// <summary>
  /// Used to specify whether a message has been handled locally; if not, were we able to route it to the server for handling?
  /// </summary>
  public enum SendTaskMsgResult { Handled, NotHandled, NotReceived, NotFound }
}
