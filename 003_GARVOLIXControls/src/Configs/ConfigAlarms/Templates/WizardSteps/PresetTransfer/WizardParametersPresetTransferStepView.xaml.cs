using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.PresetTransfer
{
    /// <summary>
    /// Шаг настройки передачи видео потока на шоссе
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardParametersPresetTransferStepView
    {
        /// <summary>
        /// Представление шага настройки передачи видео потока с устройства
        /// в качестве действия переход на шоссе.
        /// </summary>
        public WizardParametersPresetTransferStepView()
        {
            // Loads the layout from the paired XAML. The preset transfer step has no code-behind
            // logic.
            InitializeComponent();
        }
    }
}
