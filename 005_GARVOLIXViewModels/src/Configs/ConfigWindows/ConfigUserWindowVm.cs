/*
 * Lets the user choose which configuration window a clConfigUserWindow points to. The constructor
 * copies the given windows into a bindable collection and subscribes to EventProducer. It
 * preselects the window whose Guid the user window already stores, falling back to
 * ClientParameters.DefaultConfigLastWindow. While the dialog is open, each ConfigWindowEvent is
 * handed to EventConsumerHelper together with the list and the current selection. GetResult writes
 * the choice back onto the same clConfigUserWindow instance it was given, and Dispose ends the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public class ConfigUserWindowVm : ViewModelBase, IConfigUserWindowVm, IEventConsumer, IDisposable
    {
        #region Переменные и свойства

        private readonly EventSubscription _eventProducer;
        private readonly clConfigUserWindow _configUserWindow;
        private readonly ObservableCollection<clConfigWindow> _configWindowList;
        private clConfigWindow _selectedConfigWindow;

        /// <summary>
        /// Список окон
        /// </summary>
        public ObservableCollection<clConfigWindow> ConfigWindowList
        {
            get { return _configWindowList; }
        }

        /// <summary>
        /// Выбранное окно
        /// </summary>
        public clConfigWindow SelectedConfigWindow
        {
            get { return _selectedConfigWindow; }
            set
            {
                _selectedConfigWindow = value;
                RaisePropertyChanged("SelectedConfigWindow");
            }
        }

        /// <summary>
        /// Окно пользователя
        /// </summary>
        public clConfigUserWindow ConfigUserWindow
        {
            get { return _configUserWindow; }
        }

        /// <summary>
        /// True only when a window is selected and its Guid differs from the one the user window
        /// already stores; with nothing selected it is false.
        /// </summary>
        public bool IsEdit { get { return SelectedConfigWindow != null && _configUserWindow.ConfigWindowGuid != SelectedConfigWindow.Guid; } }

        #endregion

        public ConfigUserWindowVm(List<clConfigWindow> configWindowList, clConfigUserWindow configUserWindow)
        {
            _configWindowList = new ObservableCollection<clConfigWindow>();
            ExceptionHelper.ThrowIfArgumentIsNull(configWindowList, "configWindowList");
            ExceptionHelper.ThrowIfArgumentIsNull(configUserWindow, "configUserWindow");

            // The returned subscription is kept so Dispose can end it.
            _eventProducer = EventProducer.Instance.Subscribe(this);
            _configUserWindow = configUserWindow;
            _configWindowList = configWindowList.ToObservableCollection();
            // If neither Guid is in the list, the selection starts out null.
            clConfigWindow configWindow = _configWindowList.FirstOrDefault(cw => cw.Guid == configUserWindow.ConfigWindowGuid) ?? _configWindowList.FirstOrDefault(cw => cw.Guid == ClientParameters.DefaultConfigLastWindow);
            SelectedConfigWindow = configWindow;
        }

        /// <summary>
        /// Получить результат после диалога
        /// </summary>
        public clConfigUserWindow GetResult()
        {
            // SelectedConfigWindow must not be null here, since its Guid is read. The object
            // passed to the constructor is itself changed and returned.
            _configUserWindow.ConfigWindow = SelectedConfigWindow;
            _configUserWindow.ConfigWindowGuid = SelectedConfigWindow.Guid;
            return _configUserWindow;
        }

        #region Event IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<ConfigWindowEvent>(ConfigWindowExecute, true);
        }

        #endregion

        #region Приватные методы

        private void ConfigWindowExecute(ConfigWindowEvent eventData)
        {
            var clConfigWindow = new clConfigWindow(eventData.ConfigWindow);
            EventConsumerHelper.EventConsumerExecute<clConfigWindow>(clConfigWindow, _configWindowList, SelectedConfigWindow);
            // Checked after the helper has handled the event, so whenever nothing is selected at
            // that point, ClientParameters.DefaultConfigWindow is tried. This is a different
            // default from the constructor's DefaultConfigLastWindow, and if it is not in the list
            // the selection stays null.
            if (SelectedConfigWindow == null)
            {
                SelectedConfigWindow = _configWindowList.FirstOrDefault(cw => cw.Guid == ClientParameters.DefaultConfigWindow);
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            _eventProducer.Dispose();
        }

        #endregion
    }
}
