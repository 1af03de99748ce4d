using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows.TwiceConfigWindows
{
    /// <summary>
    /// Модель представления окна с конфликтами
    /// </summary>
    public class TwiceTriggerWindowShowEventArgs : EventArgs
    {
        /// <summary>
        /// Модель представления окна с конфликтами
        /// </summary>
        public TwiceConfigWindowVm WindowVm
        {
            get { return _windowVm; }
            private set { _windowVm = value; }
        }

        private TwiceConfigWindowVm _windowVm;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="windowVm">Модель представления окна с конфликтами</param>
        public TwiceTriggerWindowShowEventArgs(TwiceConfigWindowVm windowVm)
        {
            // Carries the conflict window to the view, which shows it; the window model is fixed
            // when the event is raised.
            WindowVm = windowVm;
        }
    }
}
