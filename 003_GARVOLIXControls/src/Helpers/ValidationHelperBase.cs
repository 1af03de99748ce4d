/*
 * Defines an attached bool property. When it changes on a TextEdit, the new error state and the
 * editor's Uid are passed to that editor's DataContext, if the DataContext implements
 * IValidationHandler.
 */
using System.Windows;
using DevExpress.Xpf.Editors;

namespace GARVOLIX.Controls.Helpers
{
    public class ValidationHelperBase
    {
        public static readonly DependencyProperty HasValidationErrorHelperProperty =
          DependencyProperty.RegisterAttached("HasValidationErrorHelper", typeof(bool), typeof(ValidationHelperBase),
            new PropertyMetadata(false, new PropertyChangedCallback(OnPropertyChanged)));

        public static void SetHasValidationErrorHelper(UIElement element, bool value)
        {
            element.SetValue(HasValidationErrorHelperProperty, value);
        }

        public static bool GetHasValidationErrorHelper(UIElement element)
        {
            return (bool)element.GetValue(HasValidationErrorHelperProperty);
        }

        /// <summary>
        /// Runs only when the value actually changes from its previous value, which starts as
        /// false. Elements that are not a TextEdit, and data contexts without IValidationHandler,
        /// are ignored. The Uid lets one handler tell several editors apart.
        /// </summary>
        public static void OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var actual = obj as TextEdit;
            if (actual == null) return;
            var hasValidationError = (bool)args.NewValue;
            (actual.DataContext as IValidationHandler)?.HandleValidationError(hasValidationError, actual.Uid);
        }
    }
}
