using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.PlaySound
{
    /// <summary>
    /// Шаг выбора звукового сигнала
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardSourceSoundStepView
    {
        /// <summary>
        /// Представление шага выбора звукового сигнала
        /// </summary>
        public WizardSourceSoundStepView()
        {
            // Loads the layout from the paired XAML. Sound signal selection is handled entirely by
            // the XAML and its bindings.
            InitializeComponent();
        }

    }
}
