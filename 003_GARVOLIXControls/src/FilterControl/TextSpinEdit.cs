/*
 * A WPF user control that edits a time of day as a TimeSpan in the Value dependency property,
 * within Minimum and Maximum, and mirrors it into the DevExpress editor teTime. Data flows both
 * ways: setting Value writes teTime.EditValue through OnValuePropertyChanged, and edits in teTime
 * write back to Value and raise ValueChanged. Spin clicks go through ChangeCommand, which checks
 * the limits and lets ChangeTime step the hours, minutes or seconds field under the caret, at
 * positions 0, 3 and 6. The arrow keys move the two-character selection between these fields, and
 * IsNextCell tells a host when an arrow would leave the first or last field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace GARVOLIX.Controls.FilterControl
{
    /// <summary>
    /// Interaction logic for TextSpinEdit.xaml
    /// </summary>
    public partial class TextSpinEdit : UserControl
    {
        /// <summary>
        /// Value starts at one second, while Maximum and Minimum default to 23:59:59 and zero, so
        /// by default any time within one day is allowed.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(TimeSpan), typeof(TextSpinEdit), new PropertyMetadata(new TimeSpan(0, 0, 1), OnValuePropertyChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(TimeSpan), typeof(TextSpinEdit), new UIPropertyMetadata(new TimeSpan(23, 59, 59)));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(TimeSpan), typeof(TextSpinEdit), new UIPropertyMetadata(TimeSpan.Zero));

        public TimeSpan Value
        {
            get { return (TimeSpan)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public TimeSpan Maximum
        {
            get { return (TimeSpan)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public TimeSpan Minimum
        {
            get { return (TimeSpan)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Raised after each non-null change of teTime's edit value, once Value has been updated
        /// from it.
        /// </summary>
        private static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextSpinEdit));
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static readonly RoutedEvent IncreaseClickedEvent = EventManager.RegisterRoutedEvent("IncreaseClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextSpinEdit));
        public event RoutedEventHandler IncreaseClicked
        {
            add { AddHandler(IncreaseClickedEvent, value); }
            remove { RemoveHandler(IncreaseClickedEvent, value); }
        }

        private static readonly RoutedEvent DecreaseClickedEvent = EventManager.RegisterRoutedEvent("DecreaseClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextSpinEdit));
        public event RoutedEventHandler DecreaseClicked
        {
            add { AddHandler(DecreaseClickedEvent, value); }
            remove { RemoveHandler(DecreaseClickedEvent, value); }
        }

        

        public TextSpinEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The editor is given zero for any value of one day or more, so 1.02:00:00 is shown as
        /// 00:00:00; the callback itself does not change Value.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            TextSpinEdit ctrl = target as TextSpinEdit;
            if (ctrl != null)
            {
                if ((TimeSpan)e.NewValue >= new TimeSpan(1, 0, 0, 0))
                {
                    ctrl.teTime.EditValue = TimeSpan.Zero;
                }
                else
                {
                    ctrl.teTime.EditValue = (TimeSpan)e.NewValue;
                }
                return;
            }
        }

        
        /// <summary>
        /// A DateTime from the editor contributes only its hour, minute and second, so its date
        /// part is dropped. Any other non-null value is cast to TimeSpan, and that cast throws if
        /// the value is some other type.
        /// </summary>
        protected void teTime_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            if (e.NewValue is DateTime)
            {
                DateTime dt = (DateTime)e.NewValue;
                Value = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
            }
            else
            {
                Value = (TimeSpan)e.NewValue;
            }

            this.RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
        }

        private void Increase_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommand(true, Value);
        }

        private void Decrease_Click(object sender, RoutedEventArgs e)
        {
            ChangeCommand(false, Value);
        }

        /// <summary>
        /// Steps the field under the caret by one: SelectionStart 0 is hours, 3 is minutes and 6 is
        /// seconds, and any other position changes nothing. The TimeSpan constructor carries
        /// overflow into the next field, so adding a minute to 10:59:30 gives 11:00:30. A step up
        /// past Maximum is held at Maximum: 23:30:00 plus one hour is 24:30:00, which becomes
        /// 23:59:59.
        /// </summary>
        private void ChangeTime(bool increase)
        {
            int n = increase ? 1 : -1;
            if (teTime.SelectionStart == 0)
            {
                var hours = Value.Hours;
                hours = hours + n;
                // Only this field is clamped, so subtracting an hour from 00:05:00 gives -1 hours,
                // which is raised to 0, and the result stays 00:05:00.
                if (hours < 0)
                {
                    hours = 0;
                }
                Value = HoldAtMaximum(increase, new TimeSpan(hours, Value.Minutes, Value.Seconds));
            }
            else if (teTime.SelectionStart == 3)
            {
                var minutes = Value.Minutes;
                minutes = minutes + n;
                if (minutes < 0)
                {
                    minutes = 0;
                }
                Value = HoldAtMaximum(increase, new TimeSpan(Value.Hours, minutes, Value.Seconds));
            }
            else if (teTime.SelectionStart == 6)
            {
                var seconts = Value.Seconds;
                seconts = seconts + n;
                if (seconts < 0)
                {
                    seconts = 0;
                }
                Value = HoldAtMaximum(increase, new TimeSpan(Value.Hours, Value.Minutes, seconts));
            }
        }
        /// <summary>
        /// Only upward steps are capped. A downward step is returned as it is, because ChangeTime
        /// already keeps each field from going below zero.
        /// </summary>
        private TimeSpan HoldAtMaximum(bool increase, TimeSpan stepped)
        {
            return increase && stepped > Maximum ? Maximum : stepped;
        }
        /// <summary>
        /// The limits are checked against the value before the step; ChangeTime holds a step up at Maximum.
        /// </summary>
        private void ChangeCommand(bool increase, TimeSpan value)
        {
            // The caret position is saved first because the Focus call below can raise
            // TeTime_OnGotFocus, which moves the selection to the hours field.
            int pos = teTime.SelectionStart;
            if (increase)
            {
                if (value < Maximum)
                {
                    ChangeTime(true);
                }
            }
            else
            {
                if (value > Minimum)
                {
                    ChangeTime(false);
                }
            }

            // Refocusing and reselecting the same two digits lets repeated clicks keep stepping
            // the same field.
            this.teTime.Focus();
            teTime.SelectionStart = pos;
            teTime.SelectionLength = 2;
        }

        /// <summary>
        /// Right and Left cycle the selection through the three fields, wrapping from seconds to
        /// hours and back. The selection is set after Focus so that TeTime_OnGotFocus cannot reset
        /// it.
        /// </summary>
        private void teTime_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
            {
                int pos = teTime.SelectionStart;
                teTime.Focus();
                if (pos == 0)
                {
                    teTime.SelectionStart = 3;
                    teTime.SelectionLength = 2;
                }
                else if (pos == 3)
                {
                    teTime.SelectionStart = 6;
                    teTime.SelectionLength = 2;
                }
                else if (pos == 6)
                {
                    teTime.SelectionStart = 0;
                    teTime.SelectionLength = 2;
                }
            }
            else if (e.Key == Key.Left)
            {
                int pos = teTime.SelectionStart;
                teTime.Focus();
                if (pos == 0)
                {
                    teTime.SelectionStart = 6;
                    teTime.SelectionLength = 2;
                }
                else if (pos == 3)
                {
                    teTime.SelectionStart = 0;
                    teTime.SelectionLength = 2;
                }
                else if (pos == 6)
                {
                    teTime.SelectionStart = 3;
                    teTime.SelectionLength = 2;
                }
            }
            else
            {
                // For any other key, the displayed text is parsed again and pulled back inside the
                // limits. If parsing fails, ts stays zero, which changes the editor only when
                // Minimum is above zero.
                TimeSpan ts;
                TimeSpan.TryParse(teTime.DisplayText, out ts);
                if (ts > Maximum)
                {
                    teTime.EditValue = Maximum;
                }
                else if (ts < Minimum)
                {
                    teTime.EditValue = Minimum;
                }
            }
            // The key-up is marked handled whatever the key.
            e.Handled = true;
        }

        /// <summary>
        /// Returns true only for Right on the seconds field or Left on the hours field. In those
        /// cases the arrow handler would wrap around instead of moving within the control.
        /// </summary>
        public bool IsNextCell(Key key)
        {
            if (key == Key.Right)
            {
                if (teTime.SelectionStart == 6)
                {
                    return true;
                }

            }
            else if (key == Key.Left)
            {
                if (teTime.SelectionStart == 0)
                {
                    return true;

                }
            }
            return false;
        }
        public void SetFocus()
        {
            teTime.Focus();
        }
        /// <summary>
        /// Entering the editor always selects the two hour digits, so spin clicks then step the
        /// hours.
        /// </summary>
        private void TeTime_OnGotFocus(object sender, RoutedEventArgs e)
        {
            teTime.SelectionStart = 0;
            teTime.SelectionLength = 2;
        }
    }
}
