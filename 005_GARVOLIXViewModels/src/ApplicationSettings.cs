/*
 * A lazily created process-wide singleton; Instance builds it with double-checked locking. Its
 * properties return the fixed DevExpress theme name, the user theme read from the config file with
 * "Generic" as the fallback, and the path of a Pack folder next to the executing assembly, which
 * is computed on first use and cached.
 */
namespace GARVOLIX.ViewModels
{
    using System.IO;
    using System.Reflection;
    using DevExpress.Xpf.Core;
    using GARVOLIX.TaskClient.Core.CustomConfigFile;
    using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;

    public class ApplicationSettings
    {
        #region fields

        /// <summary>
        /// Set once by Instance and never reset afterwards.
        /// </summary>
        static ApplicationSettings _instance = null;

        static readonly object lockObject = new object();

        string _packDirectory;

        #endregion

        #region methods

        protected ApplicationSettings()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// The second null check inside the lock stops two threads that both passed the first check
        /// from creating two instances.
        /// </summary>
        public static ApplicationSettings Instance
        {
            get
            {
                // ReSharper disable once InvertIf
                if (_instance == null)
                {
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new ApplicationSettings();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Значок пользовательской оболочки
        /// </summary>
        public string ApplicationThemeName
        {
            get { return Theme.Office2013.Name; }
        }

        /// <summary>
        /// Ресурсы пользовательской оболочки
        /// </summary>
        public string ApplicationThemeNameUser
        {
            get
            {
                // Read from the config file on every access, not cached; a missing or empty value
                // gives "Generic".
                string applicationThemeNameUser =
                    ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.ThemeName);
                if (!string.IsNullOrEmpty(applicationThemeNameUser))
                {
                    return applicationThemeNameUser;
                }

                return "Generic";
            }
        }

        public string PackDirectory
        {
            get
            {
                // Computed once and then reused; if the assembly sits in folder X, the result is
                // X\Pack.
                if (string.IsNullOrEmpty(_packDirectory))
                {
                    var assemblyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
                    _packDirectory = assemblyFile.Directory.FullName + "\\Pack";
                }

                return _packDirectory;
            }
        }

        #endregion
    }
}
