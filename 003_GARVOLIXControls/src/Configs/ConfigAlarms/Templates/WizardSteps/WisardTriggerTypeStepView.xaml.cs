using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps
{
    /// <summary>
    /// Шаг выбора типа триггера
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WisardTriggerTypeStepView
    {
        /// <summary>
        /// Конструктор представления для шага создания перехода.
        /// </summary>
        public WisardTriggerTypeStepView()
        {
            // Loads the layout from the paired XAML. The trigger type step has no code-behind
            // logic, so the choice of trigger is handled in XAML bindings.
            InitializeComponent();
        }
    }
}
