/*
 * Builds, in code, a text box with two repeat buttons beside it, and keeps the text and the Value
 * dependency property in step. The buttons and the Up and Down keys add or subtract one. Typed
 * text is taken on Return or when the box loses focus. Every new Value passes CoerceValue, which
 * clamps it to Minimum and Maximum, and ValueChanged writes the result back into the text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GARVOLIX.Controls.Player.CommonControls
{
    /// <summary>
    /// Whole-number editor with up and down buttons (the frame step of the archive control panel).
    /// The value stays between Minimum and Maximum; text that is not a number is put back.
    /// </summary>
    public class NumericUpDownControl : UserControl
    {
        /// <summary>
        /// Defaults to 1 and binds two-way by default. Every set is clamped by CoerceValue against
        /// Minimum and Maximum as they stand at that moment.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(1));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDownControl), new PropertyMetadata(int.MaxValue));

        private readonly TextBox _textBox;

        public NumericUpDownControl()
        {
            _textBox = new TextBox { MinWidth = 30, VerticalContentAlignment = VerticalAlignment.Center };
            _textBox.LostFocus += (s, e) => CommitText();
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;

            // Not focusable, so clicking a button leaves focus where it was. A RepeatButton keeps
            // raising Click while it is held.
            var up = new RepeatButton { Content = "\u25B2", FontSize = 6, Focusable = false };
            up.Click += (s, e) => Value = Value + 1;
            var down = new RepeatButton { Content = "\u25BC", FontSize = 6, Focusable = false };
            // Example: with Minimum 1 and Value 1, the down button sets 0, which CoerceValue turns
            // back into 1.
            down.Click += (s, e) => Value = Value - 1;

            var buttons = new Grid();
            buttons.RowDefinitions.Add(new RowDefinition());
            buttons.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(down, 1);
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(buttons, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(buttons);
            Content = grid;

            // The default Value raises no change event, so the text is filled here once.
            ShowValue();
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return commits but is not marked handled, so the key still goes on to the
                    // text box.
                    CommitText();
                    break;
                case Key.Up:
                    Value = Value + 1;
                    // Marked handled so the text box does not also move the caret.
                    e.Handled = true;
                    break;
                case Key.Down:
                    Value = Value - 1;
                    e.Handled = true;
                    break;
            }
        }

        private void CommitText()
        {
            int value;
            // NumberStyles.Integer allows only surrounding white space and a leading sign, so
            // "1,000" or "2.5" fails and the old value stays.
            if (int.TryParse(_textBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value))
            {
                Value = value;
            }
            // Always rewrites the text: after bad input, and also when the clamped value equals
            // the old one and no change event fires. Example: with Maximum 100 and Value 100,
            // typing 500 is coerced to 100, Value does not change, and only this call replaces 500
            // with 100.
            ShowValue();
        }

        private void ShowValue()
        {
            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Also runs for changes made through a binding, so the text follows the bound source.
        /// </summary>
        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDownControl)d).ShowValue();
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (NumericUpDownControl)d;
            var value = (int)baseValue;
            // Minimum is checked first, so if Minimum is greater than Maximum the result is
            // Minimum.
            if (value < control.Minimum)
            {
                return control.Minimum;
            }
            return value > control.Maximum ? control.Maximum : value;
        }
    }
}
