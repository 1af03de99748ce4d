using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.OpenWindows
{
    /// <summary>
    /// Шаг выбора источника перехода
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardSourceSurvStepView
    {
        /// <summary>
        /// Конструктор представления для выбора источника перехода
        /// </summary>
        public WizardSourceSurvStepView()
        {
            // Loads the layout from the paired XAML. The source selection step has no logic of its
            // own here.
            InitializeComponent();
        }
    }
}
