using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowStructureControls
{
    /// <summary>
    /// Footer line of a window's structure control: one line of text (for the player, the header
    /// of the tab shown).
    /// </summary>
    public class FooterControl : ContentControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(FooterControl),
                new PropertyMetadata(null, TextChanged));

        private readonly TextBlock _textBlock = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };

        public FooterControl()
        {
            Content = _textBlock;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FooterControl)d)._textBlock.Text = (string)e.NewValue;
        }
    }
}
