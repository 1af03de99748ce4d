// Stand-in for DevExpress.Xpf.Editors.TextEdit, the masked text editor the GARVOLIX views use
// (TextSpinEdit, ControlPanelView and, through DateEdit, the download and maintenance views of
// part 003). A WPF TextBox with an edit value kept in step with its text through the mask, an
// EditValueChanged routed event, and validation (Validate, DoValidate, HasValidationError,
// ClearError).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// How the editor's mask reads and writes its text.
    /// </summary>
    public enum MaskType
    {
        /// <summary>No mask: the edit value is the text.</summary>
        None,
        /// <summary>The text is a date/time in the Mask format; the edit value is a DateTime.</summary>
        DateTime
    }

    public class TextEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(TextEdit),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnEditValueChanged));

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(TextEdit),
                                        new PropertyMetadata(string.Empty, OnMaskChanged));

        public static readonly DependencyProperty MaskTypeProperty =
            DependencyProperty.Register("MaskType", typeof(MaskType), typeof(TextEdit),
                                        new PropertyMetadata(MaskType.None, OnMaskChanged));

        public static readonly DependencyProperty MaskUseAsDisplayFormatProperty =
            DependencyProperty.Register("MaskUseAsDisplayFormat", typeof(bool), typeof(TextEdit),
                                        new PropertyMetadata(false, OnMaskChanged));

        private static readonly DependencyPropertyKey HasValidationErrorPropertyKey =
            DependencyProperty.RegisterReadOnly("HasValidationError", typeof(bool), typeof(TextEdit),
                                                new PropertyMetadata(false));

        public static readonly DependencyProperty HasValidationErrorProperty = HasValidationErrorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ValidationErrorPropertyKey =
            DependencyProperty.RegisterReadOnly("ValidationError", typeof(object), typeof(TextEdit),
                                                new PropertyMetadata(null));

        public static readonly DependencyProperty ValidationErrorProperty = ValidationErrorPropertyKey.DependencyProperty;

        public static readonly RoutedEvent EditValueChangedEvent =
            EventManager.RegisterRoutedEvent("EditValueChanged", RoutingStrategy.Bubble,
                                             typeof(EditValueChangedEventHandler), typeof(TextEdit));

        /// <summary>
        /// Set while the text and the edit value are brought in step, so that neither change is
        /// echoed back into the other.
        /// </summary>
        private bool _isSyncing;

        public TextEdit()
        {
            DefaultStyleKey = typeof(TextBox);
        }

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public MaskType MaskType
        {
            get { return (MaskType)GetValue(MaskTypeProperty); }
            set { SetValue(MaskTypeProperty, value); }
        }

        public bool MaskUseAsDisplayFormat
        {
            get { return (bool)GetValue(MaskUseAsDisplayFormatProperty); }
            set { SetValue(MaskUseAsDisplayFormatProperty, value); }
        }

        /// <summary>
        /// The text the editor shows for its value.
        /// </summary>
        public string DisplayText
        {
            get { return Text; }
        }

        public bool HasValidationError
        {
            get { return (bool)GetValue(HasValidationErrorProperty); }
        }

        /// <summary>
        /// The error content of the last failed validation, or null.
        /// </summary>
        public object ValidationError
        {
            get { return GetValue(ValidationErrorProperty); }
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add { AddHandler(EditValueChangedEvent, value); }
            remove { RemoveHandler(EditValueChangedEvent, value); }
        }

        /// <summary>
        /// Raised by DoValidate with the current edit value.
        /// </summary>
        public event ValidationEventHandler Validate;

        /// <summary>
        /// Validates the edit value through the Validate handlers and sets or clears the
        /// editor's validation error from their answer. Returns true when the value is valid.
        /// </summary>
        public bool DoValidate()
        {
            var args = new ValidationEventArgs(EditValue);
            ValidationEventHandler handler = Validate;
            if (handler != null)
                handler(this, args);

            if (args.HasError)
            {
                SetValue(ValidationErrorPropertyKey, args.ErrorContent);
                SetValue(HasValidationErrorPropertyKey, true);
                return false;
            }

            ClearError();
            return true;
        }

        /// <summary>
        /// Removes the editor's validation error.
        /// </summary>
        public void ClearError()
        {
            SetValue(ValidationErrorPropertyKey, null);
            SetValue(HasValidationErrorPropertyKey, false);
        }

        /// <summary>
        /// The .NET format string the mask stands for.
        /// </summary>
        protected string MaskFormat
        {
            get { return string.IsNullOrEmpty(Mask) ? DefaultMaskFormat : Mask; }
        }

        /// <summary>
        /// The format used when no Mask is set.
        /// </summary>
        protected virtual string DefaultMaskFormat
        {
            get { return "G"; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isSyncing)
                return;

            // Text typed or set in code becomes the edit value, read through the mask; text the
            // mask cannot read leaves the edit value as it is.
            object value;
            if (!TryParseText(Text, out value))
                return;
            _isSyncing = true;
            try
            {
                SetCurrentValue(EditValueProperty, value);
            }
            finally
            {
                _isSyncing = false;
            }
        }

        /// <summary>
        /// Reads text into an edit value: through the DateTime mask, keeping the date of the
        /// current value where the mask has no date part, or as the plain text with no mask.
        /// </summary>
        protected virtual bool TryParseText(string text, out object value)
        {
            if (MaskType != MaskType.DateTime)
            {
                value = text;
                return true;
            }

            DateTime parsed;
            if (DateTime.TryParseExact(text, ExpandFormat(MaskFormat), CultureInfo.CurrentCulture,
                                       DateTimeStyles.NoCurrentDateDefault, out parsed))
            {
                if (parsed.Date == DateTime.MinValue.Date && EditValue is DateTime)
                    parsed = ((DateTime)EditValue).Date + parsed.TimeOfDay;
                value = parsed;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Writes an edit value as text: a DateTime (or a TimeSpan, as a time of day) through the
        /// DateTime mask, anything else with its own ToString.
        /// </summary>
        protected virtual string FormatValue(object value)
        {
            if (value == null)
                return string.Empty;

            if (MaskType == MaskType.DateTime)
            {
                if (value is DateTime)
                    return ((DateTime)value).ToString(ExpandFormat(MaskFormat), CultureInfo.CurrentCulture);
                if (value is TimeSpan)
                    return new DateTime(((TimeSpan)value).Ticks).ToString(ExpandFormat(MaskFormat), CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Turns a one-letter standard format ("d", "T", ...) into its pattern, so that the mask
        /// can be read part by part; a custom pattern is returned as it is.
        /// </summary>
        protected static string ExpandFormat(string format)
        {
            if (format == null || format.Length != 1)
                return format;
            DateTimeFormatInfo info = CultureInfo.CurrentCulture.DateTimeFormat;
            switch (format)
            {
                case "d": return info.ShortDatePattern;
                case "D": return info.LongDatePattern;
                case "t": return info.ShortTimePattern;
                case "T": return info.LongTimePattern;
                case "g": return info.ShortDatePattern + " " + info.ShortTimePattern;
                case "G": return info.ShortDatePattern + " " + info.LongTimePattern;
                default: return format;
            }
        }

        private void UpdateText()
        {
            _isSyncing = true;
            try
            {
                Text = FormatValue(EditValue);
            }
            finally
            {
                _isSyncing = false;
            }
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (TextEdit)d;
            if (!edit._isSyncing)
                edit.UpdateText();
            edit.RaiseEvent(new EditValueChangedEventArgs(EditValueChangedEvent, e.OldValue, e.NewValue));
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (TextEdit)d;
            if (edit.EditValue != null)
                edit.UpdateText();
        }
    }
}
