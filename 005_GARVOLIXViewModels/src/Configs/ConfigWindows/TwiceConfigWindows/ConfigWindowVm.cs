/*
 * Wraps a window configuration as a record for conflict lists. Descripton builds a description
 * with the window's name on the first line and then one line per monitor, giving its number and
 * grid name. Get returns the wrapper itself.
 */
using System.Text;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows.TwiceConfigWindows
{


    /// <summary>
    /// Модель конфигурации окна ОСП-сеток
    /// </summary>
    public class ConfigWindowVm : IRecord<ConfigWindowVm>
    {



        /// <summary>
        /// Конфигурация окна
        /// </summary>
        public clConfigWindow ConfigWindow { get { return _configWindow; } }
        /// <summary>
        /// Set once, in the constructor, and never replaced.
        /// </summary>
        private readonly clConfigWindow _configWindow;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="configWindow">Конфигурацию окна</param>
        public ConfigWindowVm(clConfigWindow configWindow)
        {
            // Rejects a null window configuration; no parameter name is passed.
            ExceptionHelper.ThrowIfArgumentIsNull(configWindow, "");
            _configWindow = configWindow;
        }

        #region Private Methods

        /// <summary>
        /// Получить описание записи
        /// </summary>
        private string GetRecordDescription()
        {
            var stringBuilder = new StringBuilder();
            // The name line has no newline before it.
            stringBuilder.AppendFormat(Resources.ConfigWindowVm_MessageBoxTwiceSource_Name, ConfigWindow.Name);
           
            foreach (clConfigWindowMonitor monitor in ConfigWindow.Monitors)
            {
                // Each monitor line starts with a newline, so there is no trailing newline; a
                // window with two monitors gives three lines.
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat(Resources.ConfigWindowVm_MessageBoxTwiceSource_Monitor_SurvGrid, monitor.Number, monitor.SurvGrid.Name);
            }
            return stringBuilder.ToString();
        }
        #endregion

        #region IRecord

        public ConfigWindowVm Get { get { return this; } }
        public string Descripton
        {
            // Rebuilt on every read, so it reflects the window's current monitors.
            get { return GetRecordDescription(); }
        }
        #endregion
    }
}
