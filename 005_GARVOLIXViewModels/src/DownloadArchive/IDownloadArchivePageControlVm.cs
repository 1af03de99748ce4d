using System;
using MVVM=DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.DownloadArchive.EventArgs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Интерфейс страницы для экспорта
    /// </summary>
    public interface IDownloadArchivePageControlVm : IDisposable
    {
        /// <summary>
        /// Fragment list shown on this page.
        /// </summary>
        IDownloadArchiveFragmentsVm DownloadArchiveFragmentsVm { get; }
        /// <summary>
        /// Источник, которому соответствует данная страница
        /// </summary>
        IDownloadArhive DownloadArhive { get; }

        /// <summary>
        /// Режим экспорта
        /// </summary>
        MarshalExportArchiveMode ExportArchiveMode { get; set; }

        /// <summary>
        /// Команда запуска экспорта
        /// </summary>
        MVVM.DelegateCommand ExportCommand { get; }

        /// <summary>
        /// Признак "Выбрать все"
        /// </summary>
        bool? IsCheckedAll{get;set;}
        
        /// <summary>
        /// Событие запуска 
        /// </summary>
        event EventHandler<DownloadArchivePageEventArgs> OnExport;

        /// <summary>
        /// Установка выбранного канала
        /// </summary>
        /// <param name="channel"></param>
        void SetChannel( clChannel channel);

        /// <summary>
        /// Фильтрация экспортируемых файлов по дате
        /// </summary>
        /// <param name="filterDate"></param>
        void SetFilterDate(DateTime filterDate);

        /// <summary>
        /// Prepares the page before use.
        /// </summary>
        void Initalization();

        /// <summary>
        /// Starts export with the given parameters through the page's archive source.
        /// </summary>
        void StartExport( DownloadArhiveBase info );

        /// <summary>
        /// Returns the folder to export into.
        /// </summary>
        string GetPathExport();
    }
}
