using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.Common
{
    /// <summary>
    /// Шаг настройки перехода
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardParametersWindowStepView
    {
        /// <summary>
        /// Конструктор представления для настройки перехода
        /// </summary>
        public WizardParametersWindowStepView()
        {
            // Loads the layout from the paired XAML. This step view has no code-behind logic, so
            // its behaviour lives in the XAML and its bindings.
            InitializeComponent();
        }

    }
}
