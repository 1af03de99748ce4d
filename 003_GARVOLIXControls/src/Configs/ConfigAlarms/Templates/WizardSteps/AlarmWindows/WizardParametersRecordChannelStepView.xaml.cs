using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.AlarmWindows
{
    /// <summary>
    /// Шаг настройки записи каналов
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardParametersRecordChannelStepView
    {
        /// <summary>
        /// Представление шага настройки запуска записи каналов
        /// как дополнительное действие переход Тревожное окно.
        /// </summary>
        public WizardParametersRecordChannelStepView()
        {
            // Loads the layout from the paired XAML. The channel recording step has no code-behind
            // logic.
            InitializeComponent();
        }
    }
}
