using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps
{
    /// <summary>
    /// Шаг настройки параметров перехода.
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardParameterStepView
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public WizardParameterStepView()
        {
            // Loads the layout from the paired XAML. The parameter step has no code-behind logic.
            InitializeComponent();
        }
    }
}
