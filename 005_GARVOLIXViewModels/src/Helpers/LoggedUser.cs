using System;

namespace GARVOLIX.ViewModels.Helpers
{
    /// <summary>
    /// Tells the screens that keep per-user state that another user has signed in.
    /// </summary>
    public class LoggedUser
    {
        public static readonly LoggedUser Instance = new LoggedUser();

        private LoggedUser()
        {
        }

        public event EventHandler Changed;

        /// <summary>
        /// Called once a sign-in succeeds.
        /// </summary>
        public void Change()
        {
            var handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
