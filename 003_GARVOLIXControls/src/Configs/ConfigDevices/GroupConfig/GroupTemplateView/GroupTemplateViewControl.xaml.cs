/*
 * Hosts one settings editor, chosen by the template type that the view model reports. When the
 * DataContext changes, the control moves its OnTemplateTypeChanged subscription from the old view
 * model to the new one. If a template is already present, it builds the editor at once instead of
 * waiting for the first event. On each type change it empties ControlPlaceholder, creates the
 * matching ITemplateViewControl and binds that control's DataContext to the TemplateVm property of
 * the current DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
  /// <summary>
  /// Interaction logic for GroupTemplateViewControl.xaml
  /// </summary>
  public partial class GroupTemplateViewControl
  {
    Guid _currentTemplateGuid;
    ITemplateViewControl _currentControl;

    public GroupTemplateViewControl()
    {
      InitializeComponent();

      this.DataContextChanged += GroupTemplateViewControl_DataContextChanged;
    }

    private void GroupTemplateViewControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var oldViewModel = e.OldValue as IGroupTemplateViewVm;
      if(oldViewModel != null)
      {
        oldViewModel.OnTemplateTypeChanged -= vm_OnTemplateTypeChanged;
      }

      var newViewModel = e.NewValue as IGroupTemplateViewVm;
      if(newViewModel != null)
      {
        newViewModel.OnTemplateTypeChanged += vm_OnTemplateTypeChanged;

        if(newViewModel.Template != null)
        {
          vm_OnTemplateTypeChanged(this, new TempalateTypeChangedEventArgs(newViewModel.Template.TemplateTypeGuid));
        }
      }
    }

    void vm_OnTemplateTypeChanged(object sender, TempalateTypeChangedEventArgs e)
    {
      _currentTemplateGuid = e.TemplateTypeGuid;

      // The old editor is removed first, so a type with no matching branch leaves the area empty
      // instead of showing the previous editor.
      ControlPlaceholder.Children.Clear();
      _currentControl = null;

      // Stream and codec templates both use StreamSettingsViewControl.
      if(_currentTemplateGuid == ClientParameters.GroupConfig_StreamSettingsTypeGuid || _currentTemplateGuid == ClientParameters.GroupConfig_CodecSettingsTypeGuid)
      {
        _currentControl = new StreamSettingsViewControl();
      } else if (_currentTemplateGuid == ClientParameters.GroupConfig_AccountSettingsTypeGuid)
      {
        _currentControl = new AccountSettingsViewControl();
      } else if (_currentTemplateGuid == ClientParameters.GroupConfig_TimeSettingsTypeGuid)
      {
        _currentControl = new TimeSettingsViewControl();
      } else if(_currentTemplateGuid == ClientParameters.GroupConfig_MaintenanceSettingsTypeGuid)
      {
        _currentControl = new MaintenanceSettingsViewControl();
      }

      if (_currentControl != null)
      {
        // Source is the DataContext object at this moment, not a relative path, so the editor
        // keeps reading this view model's TemplateVm until the handler runs again. OneWay means
        // the editor's DataContext never pushes a value back into TemplateVm.
        Binding binding = new Binding
        {
          Source = DataContext,
          Path = new PropertyPath("TemplateVm"),
          Mode = BindingMode.OneWay
        };

        _currentControl.ThisControl.SetBinding(FrameworkElement.DataContextProperty, binding);

        ControlPlaceholder.Children.Add(_currentControl.ThisControl);
        Logger.Debug("* update values");
      }


    }

    private void TemplateType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }
  }
}
