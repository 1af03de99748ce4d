using System.Windows;
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    /// <summary>
    /// Entry of the opened windows list: a window of this process with the number the list gave it.
    /// The player and the web settings ask the operator for these entries (number, title, whether
    /// the user may operate it, type name) and activate one back by its number.
    /// </summary>
    public class WindowInfo
    {
        public Window Window { get; private set; }

        public int Number { get; private set; }

        public WindowInfo(Window window, int number)
        {
            Window = window;
            Number = number;
        }

        public virtual string Title
        {
            get { return Window.Title; }
        }

        /// <summary>
        /// The window's own rights check; windows outside the GARVOLIX bases are always operable.
        /// </summary>
        public virtual bool CanOperateWindow
        {
            get
            {
                var window = Window as GarvolixWindowBase;
                return window == null || window.CanOperateWindow;
            }
        }

        public virtual string WindowType
        {
            get { return Window.GetType().Name; }
        }

        public virtual void Activate()
        {
            ActivateWindow(Window);
        }

        /// <summary>
        /// Shows the window, restores it when minimized and brings it to the front.
        /// </summary>
        public static void ActivateWindow(Window window)
        {
            if (window == null)
            {
                return;
            }
            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }

        /// <summary>
        /// Text of the entry in the main window's window list, as the menus write it: "3. Alarms".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}. {1}", Number, Title);
        }
    }
}
