/*
 * Holds the snapshot count and the interval in seconds for a settings page. Initialization loads
 * both from ClientParameters and records them as the saved values. CanSave is true while either
 * edited value differs from those saved values. Save writes both through the ClientParameters
 * setters and makes the edited values the new saved ones, so CanSave turns false. Initialization
 * should run first, since until then the saved values are zero.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    using System.Windows.Threading;

    using DevExpress.Xpf.Mvvm;

    using GARVOLIX.TaskClient.Core;
    using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

    /// <summary>
    /// Модель предсталения страницы конфигурирования снимков кадров видеопотока.
    /// </summary>
    public class ConfigSnapshotSettingsVm : ViewModelBase, IConfigSnapshotSettingsVm
    {
        /// <summary>
        /// These are the values as last loaded or saved, and CanSave compares against them.
        /// </summary>
        private int _prevInterval;

        private int _interval;

        private int _prevCount;

        private int _count;

        public int SnapShotCount
        {
            get
            {
                return this._count;
            }

            set
            {
                this._count = value;
                this.RaisePropertyChanged("SnapShotCount");
            }
        }

        public int SnapShotSecInterval
        {
            get
            {
                return this._interval;
            }

            set
            {
                this._interval = value;
                this.RaisePropertyChanged("SnapShotSecInterval");
            }
        }

        /// <summary>
        /// Выполняет начальную инициализацию данных модели представлений.
        /// </summary>
        public void Initialization()
        {
            SnapShotCount = ClientParameters.SnapShotCount;
            SnapShotSecInterval = ClientParameters.SnapShotSecInterval;
            _prevCount = SnapShotCount;
            _prevInterval = SnapShotSecInterval;
        }

        /// <summary>
        /// Проверяет возможность сохранения.
        /// </summary>
        /// <returns>True, если сохранение доступно, иначе - false.</returns>
        public bool CanSave
        {
            get
            {
                // Only current values are compared. Example: count loaded as 5, edited to 6 and
                // then back to 5, gives false again.
                return _prevInterval != _interval || _prevCount != _count;
            }
        }

        /// <summary>
        /// Выполняет сохранение.
        /// </summary>
        public void Save()
        {
            // Both values are written even when only one of them changed.
            GARVOLIX.TaskClient.Core.ClientParameters.SetSnapShotCount(SnapShotCount);
            GARVOLIX.TaskClient.Core.ClientParameters.SetSnapShotSecInterval(SnapShotSecInterval);
            _prevCount = _count;
            _prevInterval = _interval;
        }
    }
}
