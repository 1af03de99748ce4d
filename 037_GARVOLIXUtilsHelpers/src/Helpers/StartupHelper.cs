using System.Diagnostics;
using Microsoft.Win32;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Starts the running program with Windows for the current user (the Run key of the user's
    /// registry), or stops doing so.
    /// </summary>
    public static class StartupHelper
    {
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private static string ProgramPath
        {
            get { return Process.GetCurrentProcess().MainModule.FileName; }
        }

        private static string ValueName
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(ProgramPath); }
        }

        /// <summary>
        /// Adds (or updates) the program's entry in the Run key.
        /// </summary>
        public static void Register()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                key.SetValue(ValueName, "\"" + ProgramPath + "\"");
            }
        }

        /// <summary>
        /// Removes the program's entry from the Run key, if there is one.
        /// </summary>
        public static void UnRegister()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true))
            {
                if (key != null)
                    key.DeleteValue(ValueName, false);
            }
        }
    }
}
