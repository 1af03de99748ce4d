namespace GARVOLIX.MarshalObjects.Tasks.Events
{
  /// <summary>
  /// Used to show whether an event is create a new entry, changing an entry or removing an entry
  /// </summary>
  public enum EventState { Add, Edit, Remove }
}
