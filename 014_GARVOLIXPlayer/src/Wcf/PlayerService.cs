using System;
using System.Collections.Generic;
using System.Windows;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.Task.Core.Tasks.Events;
using Application = System.Windows.Application;

namespace GARVOLIX.Player.Wcf
{
    /// <summary>  
    /// Реализует фасады (интерфейсы) вызова внутрипроцессных сервисов  
    /// </summary>  
    public class PlayerService : IPlayerFacade, ISeparateProcessFacade
    {
        /// <summary>  
        /// Устанавливает фильтр отображения объектов  
        /// </summary>  
        /// <param name="channels">Список идентификаторов каналов</param>  
        public void SetFilterChannels(List<Guid> channels)
        {
            // The channel list is passed on unchanged. The window handles this event by coming
            // forward and switching to archive child tab 0.
            var eventData = new PlayerFilterChannel(channels);
            EventProducer.Instance.ProduceEvent(eventData);
        }

        /// <summary>
        /// Ping
        /// </summary>
        /// <returns>Корректность</returns>
        #region 123
        public bool Ping()
        {
            // Always true, so any reply at all means the player process is up.
            return true;
        }
        #endregion
        /// <summary>  
        /// Активирует главное окно  
        /// </summary>  
        public bool ActivateWindow(int childIndexTab = 0)
        {
            // The cast throws if the main window is not a GarvolixWindowBase.
            var mainWindow = (GarvolixWindowBase)Application.Current.MainWindow;
            bool value = mainWindow.Activate();
            // Used in addition to Activate. The return value reflects only Activate, and the tab
            // change event below is raised either way.
            WindowAPIHelper.BringWindowToFront(mainWindow.Handle);
            var eventData = new PlayerTabChanged(childIndexTab);
            EventProducer.Instance.ProduceEvent(eventData);
            return value;
        }
    }
}
