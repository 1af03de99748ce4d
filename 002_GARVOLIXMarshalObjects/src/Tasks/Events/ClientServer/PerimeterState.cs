using System.Linq;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
  /// <summary>
  /// The type of Event produced when a Perimeter is  added, updated or removed from a dynamic configuration for the Server and the clients connected to it.
  /// </summary>
  public enum PerimeterState { Add, Update, Remove }
}
