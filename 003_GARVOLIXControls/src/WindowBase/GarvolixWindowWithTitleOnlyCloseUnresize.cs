/*
 * Base window that installs a GarvolixTitleBar through Create when constructed.
 */
using System.Windows;

namespace GARVOLIX.Controls.WindowBase
{
  public class GarvolixWindowWithTitleOnlyCloseUnresize : GarvolixWindowBase
  {

    public GarvolixWindowWithTitleOnlyCloseUnresize()
    {
      Create(new GarvolixTitleBar(this, true, true, true), null);
    }
  }
}
