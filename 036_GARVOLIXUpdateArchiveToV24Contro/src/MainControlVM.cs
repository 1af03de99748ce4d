/*
 * Holds the authorization widget, created in its default auto-discovery starting state.
 */
namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
  public class MainControlVm
  {
    #region .Prop
    public AutorizationWidget Widget { get; private set; }

    #endregion //.Prop

    #region .ctor
    public MainControlVm()
    {
      Widget = new AutorizationWidget();
    }

    #endregion //.ctor
  }
}
