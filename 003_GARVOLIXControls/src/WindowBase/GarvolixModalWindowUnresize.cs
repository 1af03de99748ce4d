/*
 * Base for modal, non-resizable windows that stay on top and out of the taskbar. Each activation
 * registers the window in OpenedWindowsList when IsDialog() is true. The window is cleared from
 * that list on OnClose, and also from OnClosing when it is not visible.
 */
using System;
using System.ComponentModel;
using System.Windows;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.WindowBase
{
  public class GarvolixModalWindowUnresize : GarvolixWindowWithTitleOnlyCloseUnresize
  {
    public override bool IsModal
    {
      get { return true; }
    }

    public GarvolixModalWindowUnresize()
    {
      Topmost = true;
      ShowInTaskbar = false;
      Activated += GarvolixModalWindow_Activated;
      OnClose += GarvolixModalWindow_OnClose;
    }

    void GarvolixModalWindow_Activated(object sender, EventArgs e)
    {
      if (IsDialog())
      {
        OpenedWindowsList.Instance.AddModalWindow(this);
      }
    }

    void GarvolixModalWindow_OnClose(object sender, EventArgs eventArgs)
    {
      OpenedWindowsList.Instance.ClearModalWindow(this);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      if (!(Visibility == Visibility.Visible))
      {
        OpenedWindowsList.Instance.ClearModalWindow(this);
      }
    }
  }
}
