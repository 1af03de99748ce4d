using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.MessageBox
{
    /// <summary>
    /// Интерфейс окна выбора формата экспорта
    /// </summary>
    public partial class ExportFormatWindow
    {
        #region Свойства и события

        /// <summary>
        /// Выбран ли формат экспорта avi
        /// </summary>
        public bool IsAvi
        {
            // ceExportAvi must be checked or unchecked. If IsChecked is null, reading Value
            // throws.
            get { return ceExportAvi.IsChecked.Value; }
        }

        #endregion // Свойства и события

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ExportFormatWindow()
        {
            InitializeComponent();
            // The dialog is owned by the main window, so it stays above the main window.
            Owner = Application.Current.MainWindow;
        }

        #endregion // Конструкторы
    }
}
