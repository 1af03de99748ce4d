using System;
using System.ComponentModel;
using System.Windows;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Monitoring;

namespace GARVOLIX.Controls.Monitoring
{
    /// <summary>
    /// Контрол монитора
    /// </summary>
    public partial class MonitoringControl : IDisposable
    {
        #region Поля

        /// <summary>
        /// ВМ контрола монитора
        /// </summary>
        private IMonitoringVm _monitoringVm;

        #endregion // Поля

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public MonitoringControl()
        {
            InitializeComponent();
            // In the designer no view model is resolved. _monitoringVm stays null and DataContext
            // is not set, which is why the handlers below check for null.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // The view model is resolved from the container and owned by this control, which
            // disposes it in Dispose.
            _monitoringVm = IoCServiceViewModels.Instance.Get<IMonitoringVm>();
            DataContext = _monitoringVm;
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Событие смены видимости
        /// </summary>
        private void MonitoringControl_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (_monitoringVm != null)
            {
                // For IsVisible, NewValue is always a bool, so the cast does not fail.
                _monitoringVm.IsVisible = (bool)e.NewValue;
            }
        }

        #endregion // Обработчики событий

        #region Публичные методы

        /// <summary>
        /// Установка того, что пользователю открывается вкладка Export
        /// не на мониторе данных и старт потока
        /// </summary>
        public void SetVisibleExportTab()
        {
            if (_monitoringVm != null)
            {
                _monitoringVm.SetVisibleExportTab();
            }
        }

        #endregion // Публичные методы

        #region Закрытие контрола

        /// <summary>
        /// Метод уничтожения пользовательского контрола монитора. Ресурсы освобождаются на точку вызова вне зависимости от
        /// их содержимого, так как в контроле помимо ВМ нет других нетривиальных ресурсов.
        /// </summary>
        public void Dispose()
        {
            // Clearing the field makes repeated Dispose calls do nothing. Later visibility changes
            // and SetVisibleExportTab calls also do nothing.
            if (_monitoringVm != null)
            {
                _monitoringVm.Dispose();
                _monitoringVm = null;
            }
        }

        #endregion // Закрытие контрола
    }
}
