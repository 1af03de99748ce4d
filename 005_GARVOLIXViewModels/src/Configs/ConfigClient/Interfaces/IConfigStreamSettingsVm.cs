using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования выбора потока видео
    /// </summary>
    public interface IConfigStreamSettingsVm
    {
        /// <summary>
        /// Отображает, включено ли переключение текущего потока видео в ячейке
        /// </summary>
        bool IsChangeInMainStream { get; set; }

        /// <summary>
        /// Отображает, выбран ли триггер, который обязует всегда выбирать дополнительный поток видео
        /// </summary>
        bool IsAlwaysChooseAdditionalStream { get; set; }

        /// <summary>
        /// Порог числа ячеек, отображающи видео, при котором потоки переключаться будут автоматически
        /// </summary>
        int NumberCellsRequiredSelectAdditionalStream { get; set; }

        /// <summary>
        /// Команда для активации отображения дополнительного потока видео
        /// </summary>
        DelegateCommand SelectAdditionalFlowProvidedCommand { get; }

        /// <summary>
        /// Команда для активации выбора при всегда выбора дополнительного потока
        /// </summary>
        DelegateCommand AlwaysChooseAdditionalStreamCommand { get; }

        /// <summary>
        /// Команда для активации выбора при всегда выбора основного потока
        /// </summary>
        DelegateCommand AlwaysChooseMainStreamCommand { get; }

        /// <summary>
        /// Отображает, выбрана ли настройка, которая отвечает за смену потока при превышении соответствующего порога активных ячеек в окне рабочего места
        /// </summary>
        bool IsCheckedForSelectAdditionalFlowProvided { get; set; }

        /// <summary>
        /// Отображает, выбрана ли настройка, которая отвечает за замену всегда основного видео потока на дополнительный
        /// </summary>
        bool IsCheckedForAlwaysChooseAdditionalStream { get; set; }

        /// <summary>
        /// Отображает, выбрана ли настройка, которая отвечает за замену всегда дополнительного видео потока на основной
        /// </summary>
        bool IsCheckedForAlwaysChooseMainStream { get; set; }

        /// <summary>
        /// Отображает, можно ли сохранить настройки
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Произвести сохранения
        /// </summary>
        void Save();
    }
}
