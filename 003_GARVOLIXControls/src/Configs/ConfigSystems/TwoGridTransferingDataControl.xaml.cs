/*
 * A WPF user control that adds a bindable TreeBorderColor brush; the control's own logic lives in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GARVOLIX.Controls.Configs.ConfigSystems
{
    /// <summary>
    /// Логика взаимодействия для TwoGridTransferingDataControl.xaml
    /// </summary>
    public partial class TwoGridTransferingDataControl : UserControl
    {
        /// <summary>
        /// The default brush comes from parsing a hex color string with BrushConverter, and every
        /// instance shares it unless a value is set.
        /// </summary>
        public static readonly DependencyProperty TreeBorderColorProperty =
            DependencyProperty.Register("TreeBorderColor",
                                        typeof (SolidColorBrush),
                                        typeof (TwoGridTransferingDataControl),
                                        new UIPropertyMetadata(
                                            new BrushConverter().ConvertFrom("#F8F8F8") as SolidColorBrush));

        public TwoGridTransferingDataControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This CLR wrapper only calls GetValue and SetValue. XAML and bindings reach the
        /// dependency property directly, so extra logic added here would be skipped.
        /// </summary>
        public SolidColorBrush TreeBorderColor
        {
            get { return (SolidColorBrush) GetValue(TreeBorderColorProperty); }
            set { SetValue(TreeBorderColorProperty, value); }
        }
    }
}
