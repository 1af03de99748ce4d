/*
 * Base for dialog view models. RaiseOpenWindow and RaiseCloseWindow notify the view through
 * events, and DialogResult records how the dialog was closed, starting as Cancel.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.VmBase.EventArgs;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.VmBase
{
    public class DialogViewModelBase : ViewModelBase, IDialogViewModel
    {
        public event EventHandler<DialogResultCloseEventArgs> CloseWindow;

        public event EventHandler OpenWindow;

        public DialogViewModelBase()
        {
            DialogResult = DialogResultForm.Cancel;
        }

        public DialogResultForm DialogResult { get; private set; }

        /// <summary>
        /// Handlers run before DialogResult is updated, so during CloseWindow it still holds the
        /// earlier value. With no handlers attached, the result is still set.
        /// </summary>
        public void RaiseCloseWindow(bool isOk)
        {
            var eventHandler = CloseWindow;
            if (eventHandler != null)
            {
                eventHandler(this, new DialogResultCloseEventArgs(isOk));
            }

            DialogResult = isOk ? DialogResultForm.Ok : DialogResultForm.Cancel;
        }

        public void RaiseOpenWindow()
        {
            var eventHandler = OpenWindow;
            if (eventHandler != null)
            {
                eventHandler(this, System.EventArgs.Empty);
            }
        }
    }
}
