/*
 * Turns a bound value into display text: null shows the selection prompt, and anything else is
 * formatted into the sound label pattern. The step view's constructor only loads its markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GARVOLIX.Controls.Resources;

namespace GARVOLIX.Controls.Configs.ConfigAlarms.Templates.WizardSteps.PlaySound
{
    public class PresetNumberToStringConverter : MarkupExtension, System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null means nothing is picked yet, so the prompt resource is shown instead of a
            // formatted label.
            if (value == null)
                return UiCoreResource.ChoiceSelect;

            return string.Format(UiCoreResource.ConfigAlarmSounds_Sound, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only; UnsetValue tells the binding that no source value
            // comes back.
            return DependencyProperty.UnsetValue;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets markup use the converter inline as an extension, with no
            // separate resource entry.
            return this;
        }

        public PresetNumberToStringConverter()
        {
        }
    }

    /// <summary>
    /// Шаг настройки звука
    /// Взаимодействие с пользователем
    /// </summary>
    public partial class WizardParametersPlaySoundStepView
    {
        /// <summary>
        /// Представление шага настройки включения родительской звуковой схемы
        /// </summary>
        public WizardParametersPlaySoundStepView()
        {
            InitializeComponent();
        }
    }
}
