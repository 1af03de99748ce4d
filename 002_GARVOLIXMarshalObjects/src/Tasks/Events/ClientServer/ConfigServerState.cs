namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
  /// <summary>
  /// The type of Event produced when the configuration of Server perimeters change...
  /// </summary>
  public enum ConfigServerState { Add, Update, Remove }
}
