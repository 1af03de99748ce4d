// Stand-in for the editor event arguments of DevExpress.Xpf.Editors that GARVOLIX handlers take:
// EditValueChangedEventArgs (TextSpinEdit, ControlPanelView, DownloadFastControl in part 003) and
// ValidationEventArgs (the Validate handlers in part 003 and the validate commands in part 005).
using System.Windows;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Editors
{
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);

    /// <summary>
    /// An editor's value changed from <see cref="OldValue"/> to <see cref="NewValue"/>.
    /// </summary>
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(RoutedEvent routedEvent, object oldValue, object newValue)
            : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>
    /// A value to validate. A handler marks it invalid (IsValid = false with ErrorContent) or sets
    /// an error to show through SetError; either leaves the editor with a validation error.
    /// </summary>
    public class ValidationEventArgs : RoutedEventArgs
    {
        public ValidationEventArgs(object value)
        {
            Value = value;
            IsValid = true;
            ErrorType = ErrorType.None;
        }

        /// <summary>
        /// The value being validated.
        /// </summary>
        public object Value { get; private set; }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }

        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// Sets the error the editor shows.
        /// </summary>
        public void SetError(object errorContent, ErrorType errorType)
        {
            ErrorContent = errorContent;
            ErrorType = errorType;
        }

        /// <summary>
        /// True when a handler marked the value invalid or set an error on it.
        /// </summary>
        internal bool HasError
        {
            get { return !IsValid || (ErrorContent != null && ErrorType != ErrorType.None); }
        }
    }
}
