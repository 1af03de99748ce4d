/*
 * Declares a Start and Stop pair for objects that implement it.
 */
namespace GARVOLIX.MarshalObjects.Utils
{
  public interface IStartable
  {
    void Start();
    void Stop();
  }
}
