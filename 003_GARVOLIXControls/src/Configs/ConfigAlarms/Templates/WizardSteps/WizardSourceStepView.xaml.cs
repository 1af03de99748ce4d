using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps
{
    /// <summary>
    /// Шаг выбора источника срабатывания перехода.
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardSourceStepView
    {
        /// <summary>
        /// Представление шага для выбора источника перехода
        /// </summary>
        public WizardSourceStepView()
        {
            // Loads the layout from the paired XAML. The source step has no code-behind logic.
            InitializeComponent();
        }
    }
}
