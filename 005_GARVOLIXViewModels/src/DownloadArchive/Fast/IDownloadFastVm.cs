using System;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.DownloadArchive.Fast
{
    /// <summary>
    /// Интерфейс представления ViewModel упрощенного экспорта медиа
    /// </summary>
    public interface IDownloadFastVm
    {
        /// <summary>
        /// Дата и время, от которой будет совершатся попытка выгрузки
        /// </summary>
        DateTime StartDate { get; set; }

        /// <summary>
        /// Время в течении дня, от которой будет совершатся попытка выгрузки
        /// </summary>
        DateTime StartTimeOfDay { get; set; }

        /// <summary>
        /// Дата и время конца (сегодня 23:59)
        /// </summary>
        DateTime EndDate { get; set; }

        /// <summary>
        /// Время в течении дня, сегодняшнего дня (23:59:59)
        /// </summary>
        DateTime EndTimeOfDay { get; set; }

        /// <summary>
        /// Папка для сохранения файла
        /// </summary>
        string ExportPath { get; set; }

        /// <summary>
        /// Имя сохраняемого файла
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Формат файла (mkv)
        /// </summary>
        string ExportFormat { get; }

        /// <summary>
        /// Заголовок диалогового окна
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Команда запуска экспорта
        /// </summary>
        DelegateCommand StartExportCommand { get; }

        /// <summary>
        /// Команда открытия диалогового окна выбора пути сохранения
        /// </summary>
        DelegateCommand OpenFolderDialogCommand { get; }

        /// <summary>
        /// Выполнить проверку корректного ввода наименования файла
        /// </summary>
        DelegateCommand<ValidationEventArgs> ValidateFilenameCommand { get; }

        /// <summary>
        /// Обновить свойства
        /// </summary>
        /// <param name="archive">Источник архива</param>
        /// <param name="channel">Выбранный канал</param>
        /// <param name="baseTime">Время, от которого будет совершатся попытка выгрузки</param>
        void UpdateProperties(IDownloadArhive archive, clChannel channel, DateTime baseTime);

        /// <summary>
        /// Событие начала упрощенного экспорта
        /// </summary>
        event EventHandler OnFastExportStarted;

        /// <summary>
        /// Declared here so code holding only the interface can listen for property changes.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;
    }
}
