/*
 * Hosted control pairing a caption label with a NumericUpDown ranging from 1 to the given maximum.
 * A change of the number raises ValueChanged, which forwards the new value to the supplied action.
 * SetValue changes the number with that forwarding switched off through _isDisableEventChanged.
 * KeyUp corrects typed text that is out of range or not a number. Dispose detaches these handlers
 * and calls UnsubscribeEvents on the label, the spinner and the spinner's child controls.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class SpinEditToolTip : HighlightingControlHost
    {
        private readonly Action<int> _onSetValueChangedAction;

        private readonly Label _label;
        private readonly NumericUpDown _numeric;

        /// <summary>
        /// True only while SetValue runs, so values set from code are not passed back to the
        /// action.
        /// </summary>
        private bool _isDisableEventChanged;

        public int Value
        {
            get { return (int)_numeric.Value; }
            set
            {
                // Assigning a value outside 1..maximum makes NumericUpDown throw
                // ArgumentOutOfRangeException.
                if ((int)_numeric.Value != value)
                {
                    _numeric.Value = value;
                }
            }
        }

        public SpinEditToolTip(string caption, int value, int maxValue, Action<int> onSetValueChangedAction)
            :base(new FlowLayoutPanel{BackColor = Color.Transparent})
        {
            _onSetValueChangedAction = onSetValueChangedAction;

            _label = new Label{Text = caption, Width = 200,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.Transparent,
                Padding = new Padding(0, 5, 0, 0)};

            // Minimum and Maximum come before Value in the initializer, so the starting value is
            // checked against 1..maxValue; a value outside that range throws.
            _numeric = new NumericUpDown
            {
                Minimum = 1, 
                Maximum = maxValue, 
                Value = value,
                Width = 40,
                Dock = DockStyle.Right,
                BackColor = Color.White,
                Margin = new Padding(0, 5, 0, 0)
            };
            // Handlers are attached after the starting value is set, so constructing the control
            // does not call the action.
            _numeric.ValueChanged += numeric_ValueChanged;
            _numeric.KeyUp += numeric_OnKeyUp;

            Control.Controls.Add(_label);
            Control.Controls.Add(_numeric);
            SubscribeEvents(Control);

            // Fixed 250 by 30, wide enough for the 200-wide label plus the 40-wide spinner.
            AutoSize = false;
            Size = new Size(250, 30);
        }

        private void numeric_OnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            var numUpDown = sender as NumericUpDown;
            if (numUpDown == null)
            {
                return;
            }

            int tempValue;
            // Example with maximum 10: typing 15 resets the text to "10", typing 0 or -3 to "1",
            // and typing "abc" to the current Value.
            if (int.TryParse(numUpDown.Text, out tempValue))
            {
                if (tempValue > _numeric.Maximum)
                {
                    numUpDown.Text = _numeric.Maximum.ToString(CultureInfo.InvariantCulture);
                }
                else if (tempValue < 1)
                {
                    numUpDown.Text = _numeric.Minimum.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                numUpDown.Text = numUpDown.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void numeric_ValueChanged(object sender, EventArgs e)
        {
            // Only user-driven changes are forwarded; during SetValue the flag blocks the call.
            if (!_isDisableEventChanged && _onSetValueChangedAction != null)
            {
                _onSetValueChangedAction((int)_numeric.Value);
            }
        }

        public void SetValue(int value)
        {
            try
            {
                // The finally clears the flag even if the Value setter throws for an out-of-range
                // number.
                _isDisableEventChanged = true;
                Value = value;
            }
            finally
            {
                _isDisableEventChanged = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached whatever the disposing flag is, before the base dispose runs.
            _numeric.ValueChanged -= numeric_ValueChanged;
            _numeric.KeyUp -= numeric_OnKeyUp;

            UnsubscribeEvents(_label);
            UnsubscribeEvents(_numeric);

            foreach (Control item in _numeric.Controls)
            {
                UnsubscribeEvents(item);
            }

            base.Dispose(disposing);
        }
    }
}
