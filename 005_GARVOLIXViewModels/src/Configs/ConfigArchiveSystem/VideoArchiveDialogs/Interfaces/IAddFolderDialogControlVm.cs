using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.FileBrowserDialog.Server;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using System.Windows.Media;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    /// <summary>
    /// Content of the dialog that adds or edits a record folder on a server.
    /// </summary>
    public interface IAddFolderDialogControlVm
    {
        /// <summary>
        /// Вью-модель, на основе которой будет производиться запись
        /// </summary>
        IRecordFolderVm RecordFolderVm { get; }

        /// <summary>
        /// Доступное место на диске для записи архива
        /// </summary>
        long ArchiveSpace { get; set; }
        
        /// <summary>
        /// Доступно ли редактирование поля данных для записи архива
        /// </summary>
        bool ArchiveSpaceIsEnabled { get; set; }

        /// <summary>
        /// Цвет
        /// </summary>
        Brush AvailableSpaceForeground { get; }

        /// <summary>
        /// Цвет
        /// </summary>
        Brush AvailableSpaceUnitsForeground { get; }
        
        /// <summary>
        /// Доступное пространство на диске
        /// </summary>
        long AvailableSpaceOnDisk { get; }

        /// <summary>
        /// Пространство диска
        /// </summary>
        long TotalSpaceOnDisk { get; }

        /// <summary>
        /// Отображаемый текст при наведении пользователем на редактируемое поле
        /// </summary>
        string TooltipText { get; }

        /// <summary>
        /// Отображает, находится ли всплывающаю подсказка в открытом состоянии
        /// </summary>
        bool TooltipIsOpen { get; set; }

        /// <summary>
        /// Путь к папке
        /// </summary>
        string ArchivePath { get; set; }

        /// <summary>
        /// Цвет границы для окна
        /// </summary>
        Brush SpinEditBorderBrush { get; }
        
        /// <summary>
        /// Отображает, какую функцию необходимо выполнить
        /// </summary>
        DialogResultForm Result { get; }
        
        /// <summary>
        /// Команда для кнопки добавления записи
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Текст для кнопки добавления записи
        /// </summary>
        string AddCommandText { get; }

        /// <summary>
        /// Команда для кнопки добавления записи
        /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Команда для выбора записываемой папки
        /// </summary>
        DelegateCommand BrowseCommand { get; }

        /// <summary>
        /// Отображает, активен ли сервер
        /// </summary>
        bool IsServerActive { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        /// <param name="server">Выбранный сервер</param>
        /// <param name="recordFolderVm">Вью-модель папки</param>
        void Initialization(clConfigServer server, IRecordFolderVm recordFolderVm = null);

        /// <summary>
        /// Событие, поднимающееся при необходимости выбрать папку
        /// </summary>
        event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;
    }
}
