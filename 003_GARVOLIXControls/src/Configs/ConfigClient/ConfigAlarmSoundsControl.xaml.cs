using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.Resources;

namespace GARVOLIX.Controls.Configs.ConfigClient
{
    /// <summary>
    /// Представление для настроек звукового сопровождения событий
    /// (Тревоги, Предупреждения, Закладки, Блокировки)
    /// от объектов. Ручная блокировка и снятие блокировки
    /// Взаимодействие с пользователем.
    /// </summary>
    public partial class ConfigAlarmSoundsControl
    {
        public ConfigAlarmSoundsControl()
        {
            // Loads the layout from the paired XAML. Sound settings for the event types are
            // handled in XAML bindings, with no code-behind logic.
            InitializeComponent();
        }
    }
}
