// Stand-in for DevExpress.Xpf.Core.ThemeManager and Theme: the players and the web settings program
// (parts 014, 038) set ThemeManager.ApplicationThemeName from ApplicationSettings, whose default
// theme name comes from Theme.Office2013.Name (part 005).
using System;
using System.Windows;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Holds the name of the theme the application's windows use.
    /// </summary>
    public static class ThemeManager
    {
        private static string _applicationThemeName;

        /// <summary>
        /// The application-wide theme name. Setting it stores the name in the running
        /// application's resources under <see cref="ThemeNameResourceKey"/>, where styles can
        /// look it up.
        /// </summary>
        public static string ApplicationThemeName
        {
            get { return _applicationThemeName; }
            set
            {
                _applicationThemeName = value;
                Application application = Application.Current;
                if (application != null)
                    application.Resources[ThemeNameResourceKey] = value;
            }
        }

        /// <summary>
        /// The application resource key the current theme name is kept under.
        /// </summary>
        public static readonly object ThemeNameResourceKey = typeof(ThemeManager).FullName + ".ApplicationThemeName";
    }

    /// <summary>
    /// A named theme.
    /// </summary>
    public sealed class Theme
    {
        /// <summary>
        /// The Office 2013 theme, the application default.
        /// </summary>
        public static readonly Theme Office2013 = new Theme("Office2013");

        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
