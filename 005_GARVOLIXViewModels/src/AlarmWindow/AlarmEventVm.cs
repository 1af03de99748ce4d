using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    /// <summary>
    /// Формат, в котором будут храниться события тревоги
    /// </summary>
    public class AlarmEventVm : ViewModelBase
    {
        /// <summary>
        /// Only StopTime and IsActive raise change notifications, so edits to the other properties
        /// after binding are not seen by the view.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Тип события тревоги
        /// </summary>
        public MarshalAlarmEventType AlarmEventType { get; set; }

        /// <summary>
        /// Время события
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Null while the alarm event is still running; a value marks it finished.
        /// </summary>
        private DateTime? _stopTime;

        /// <summary>
        /// Время окончания события
        /// </summary>
        public DateTime? StopTime
        {
            set
            {
                _stopTime = value;
                RaisePropertyChanged(() => StopTime);
            }
            get { return _stopTime; }
        }

        /// <summary>
        /// Устройство, к которому привязана тревога
        /// </summary>
        public clDevice Device { get; set; }

        /// <summary>
        /// Канал, к которому привязана тревога
        /// </summary>
        public clChannel Channel { get; set; }

        /// <summary>
        /// Цифровой вход, к которому привязана тревога
        /// </summary>
        public int? AlarmInputNumber { get; set; }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Тип события тревоги, в текстовом представлении
        /// </summary>
        public string Name { get; set; }
		
	    /// <summary>
	    /// Despite the summary below, this is a flag, not a colour; the view decides how an active
	    /// event looks.
	    /// </summary>
	    private bool _isActive;
        /// <summary>
        /// Цвет текста при тревоге
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }
    }
}
