/*
 * View model for a window that exposes close, minimize, maximize, normal-state and move requests
 * as events the hosting window can subscribe to. Derived classes call the protected On methods.
 * Each one raises its event with this as the sender and empty arguments, and does nothing when no
 * handler is attached.
 */
using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class WindowDataContextViewModel : ViewModelBase, IWindowDataContextViewModel
    {
        public event EventHandler CloseRequest;
        protected virtual void OnCloseRequest()
        {
            // The delegate is copied to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            var handler = CloseRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler MinimizeRequest;
        protected virtual void OnMinimizeStateRequest()
        {
            var handler = MinimizeRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler MaximizeRequest;
        protected virtual void OnMaximizeStateRequest()
        {
            var handler = MaximizeRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler NormalStateRequest;
        protected virtual void OnNormalStateRequest()
        {
            var handler = NormalStateRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler MoveRequest;
        protected virtual void OnMoveRequest()
        {
            var handler = MoveRequest;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
