using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.Controls.DownloadArchive
{
    /// <summary>
    /// Окно скачивания архива
    /// </summary>
    public partial class DownloadArchiveWindow : Controls.WindowBase.GarvolixModalWindow
    {
        #region Свойства и события

        /// <summary>
        /// Получает возможность открытия окна
        /// </summary>
        public override bool CanOperateWindow
        {
            get
            {
                // The window can be opened only while the current user has archive access. The
                // value is read again on every access, so a change in rights takes effect the next
                // time it is checked.
                return UserSecurityOperationsHelper.IsArchiveAvailable;
            }
        }

        #endregion // Свойства и события

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public DownloadArchiveWindow()
        {
            InitializeComponent();
        }

        #endregion // Конструкторы
    }
}
