/*
 * Modal window for a group template that closes itself when its template view model reports that a
 * template was created. It keeps one OnCreated subscription, on the TemplateViewVm of the current
 * DataContext, and moves it when the DataContext changes.
 */
using System;
using System.Windows;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
  /// <summary>
  /// Interaction logic for GroupTemplateWindow.xaml
  /// </summary>
  public partial class GroupTemplateWindow : GarvolixModalWindowUnresize
  {
    public GroupTemplateWindow()
    {
      InitializeComponent();

      DataContextChanged += GroupTemplateWindow_DataContextChanged;
      OnClose += GroupTemplateWindow_OnClose;
    }

    private void GroupTemplateWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      IGroupTemplateWindowVm oldVm = e.OldValue as IGroupTemplateWindowVm;
      if(oldVm != null)
      {
        oldVm.TemplateViewVm.OnCreated -= TemplateViewVm_OnCreated;
      }
      IGroupTemplateWindowVm newVm = e.NewValue as IGroupTemplateWindowVm;
      if(newVm != null)
      {
        newVm.TemplateViewVm.OnCreated += TemplateViewVm_OnCreated;
      }
      
    }

    private void TemplateViewVm_OnCreated(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Unsubscribing before WindowClosed detaches this window from the view model, so a later
    /// OnCreated from it cannot call Close on a window that is already closing.
    /// </summary>
    private void GroupTemplateWindow_OnClose(object sender, EventArgs e)
    {
      IGroupTemplateWindowVm windowVm = DataContext as IGroupTemplateWindowVm;
      if(windowVm != null)
      {
        windowVm.TemplateViewVm.OnCreated -= TemplateViewVm_OnCreated;
        windowVm.WindowClosed();
      }
    }
  }
}
