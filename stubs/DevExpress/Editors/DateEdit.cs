// Stand-in for DevExpress.Xpf.Editors.DateEdit and its spin buttons (SpinButtonInfo, SpinButton),
// as the download and maintenance views of part 003 use them: a date editor with a Mask, extra
// buttons in Buttons, AllowDefaultButton, and SpinUp/SpinDown that step the part of the date/time
// under the caret. A TextEdit whose template adds the buttons to the right of the text.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// The buttons an editor shows beside its text.
    /// </summary>
    public class ButtonInfoCollection : ObservableCollection<SpinButtonInfo>
    {
    }

    public class DateEdit : TextEdit
    {
        public static readonly DependencyProperty AllowDefaultButtonProperty =
            DependencyProperty.Register("AllowDefaultButton", typeof(bool), typeof(DateEdit),
                                        new PropertyMetadata(true));

        private readonly ButtonInfoCollection _buttons = new ButtonInfoCollection();
        private Panel _buttonsHost;

        public DateEdit()
        {
            MaskType = MaskType.DateTime;
            Template = CreateTemplate();
            _buttons.CollectionChanged += (sender, e) => BuildButtons();
        }

        /// <summary>
        /// The buttons shown to the right of the text.
        /// </summary>
        public ButtonInfoCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Whether the editor shows its own drop-down button besides <see cref="Buttons"/>.
        /// </summary>
        public bool AllowDefaultButton
        {
            get { return (bool)GetValue(AllowDefaultButtonProperty); }
            set { SetValue(AllowDefaultButtonProperty, value); }
        }

        protected override string DefaultMaskFormat
        {
            get { return "d"; }
        }

        /// <summary>
        /// Steps the part of the value under the caret (hours in "HH:mm:ss" with the caret at 0)
        /// one unit up.
        /// </summary>
        public void SpinUp()
        {
            Spin(1);
        }

        /// <summary>
        /// Steps the part of the value under the caret one unit down.
        /// </summary>
        public void SpinDown()
        {
            Spin(-1);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _buttonsHost = GetTemplateChild("PART_Buttons") as Panel;
            BuildButtons();
        }

        private void Spin(int step)
        {
            DateTime value = EditValue is DateTime ? (DateTime)EditValue : DateTime.Today;
            char part = PartAt(value, SelectionStart);
            DateTime result;
            switch (part)
            {
                case 'y': result = value.AddYears(step); break;
                case 'M': result = value.AddMonths(step); break;
                case 'H':
                case 'h': result = value.AddHours(step); break;
                case 't': result = value.AddHours(12 * step); break;
                case 'm': result = value.AddMinutes(step); break;
                case 's': result = value.AddSeconds(step); break;
                case 'f': result = value.AddMilliseconds(step); break;
                default: result = value.AddDays(step); break;
            }
            EditValue = result;
        }

        /// <summary>
        /// The format letter of the mask part that covers the text position; 'd' when the
        /// position falls on no part.
        /// </summary>
        private char PartAt(DateTime value, int position)
        {
            string format = ExpandFormat(MaskFormat);
            int textOffset = 0;
            int i = 0;
            while (i < format.Length)
            {
                char c = format[i];
                int run = 1;
                string piece;
                if (c == '\'' || c == '"')
                {
                    int close = format.IndexOf(c, i + 1);
                    if (close < 0)
                        close = format.Length - 1;
                    run = close - i + 1;
                    piece = format.Substring(i + 1, Math.Max(0, run - 2));
                    c = '\0';
                }
                else if (c == '\\' && i + 1 < format.Length)
                {
                    run = 2;
                    piece = format.Substring(i + 1, 1);
                    c = '\0';
                }
                else if (char.IsLetter(c))
                {
                    while (i + run < format.Length && format[i + run] == c)
                        run++;
                    string token = format.Substring(i, run);
                    piece = value.ToString(run == 1 ? "%" + token : token, CultureInfo.CurrentCulture);
                }
                else
                {
                    piece = value.ToString("%" + c, CultureInfo.CurrentCulture);
                    c = '\0';
                }

                if (c != '\0' && position >= textOffset && position <= textOffset + piece.Length)
                    return c;

                textOffset += piece.Length;
                i += run;
            }
            return 'd';
        }

        private void BuildButtons()
        {
            if (_buttonsHost == null)
                return;
            _buttonsHost.Children.Clear();
            foreach (SpinButtonInfo info in _buttons)
                _buttonsHost.Children.Add(new SpinButton(info));
        }

        private static ControlTemplate CreateTemplate()
        {
            var template = new ControlTemplate(typeof(DateEdit));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, SystemColors.ControlDarkBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);

            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var buttons = new FrameworkElementFactory(typeof(StackPanel), "PART_Buttons");
            buttons.SetValue(DockPanel.DockProperty, Dock.Right);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            dock.AppendChild(buttons);
            dock.AppendChild(new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost"));

            border.AppendChild(dock);
            template.VisualTree = border;
            return template;
        }
    }

    /// <summary>
    /// Describes a pair of up/down spin buttons beside an editor's text. Its click events are
    /// raised with the shown <see cref="SpinButton"/> as sender.
    /// </summary>
    public class SpinButtonInfo : DependencyObject
    {
        public event RoutedEventHandler SpinUpClick;

        public event RoutedEventHandler SpinDownClick;

        internal void RaiseSpinUpClick(SpinButton button, RoutedEventArgs e)
        {
            RoutedEventHandler handler = SpinUpClick;
            if (handler != null)
                handler(button, e);
        }

        internal void RaiseSpinDownClick(SpinButton button, RoutedEventArgs e)
        {
            RoutedEventHandler handler = SpinDownClick;
            if (handler != null)
                handler(button, e);
        }
    }

    /// <summary>
    /// The shown pair of spin buttons for a <see cref="SpinButtonInfo"/>.
    /// </summary>
    public class SpinButton : UniformGrid
    {
        public SpinButton(SpinButtonInfo info)
        {
            Columns = 1;
            Rows = 2;
            var up = new RepeatButton { Content = "\u25B2", FontSize = 6, Focusable = false };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 6, Focusable = false };
            up.Click += (sender, e) => info.RaiseSpinUpClick(this, e);
            down.Click += (sender, e) => info.RaiseSpinDownClick(this, e);
            Children.Add(up);
            Children.Add(down);
        }
    }
}
