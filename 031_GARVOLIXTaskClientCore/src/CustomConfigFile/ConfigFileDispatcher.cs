/*
 * Holds the single BaseConfigFile the process shares through the static Instance. The first
 * non-null assignment fixes it, and GetConfigFile<T> hands it out as a given type.
 */
using GARVOLIX.Utils.FileSystem;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskClient.Core.CustomConfigFile
{
    public class ConfigFileDispatcher
    {
        public static readonly ConfigFileDispatcher Instance = new ConfigFileDispatcher();
        
        private BaseConfigFile _configFile;
        public BaseConfigFile ConfigFile
        {
            get { return _configFile; }
            // Later assignments are ignored once a file is set, and assigning null while it is
            // still empty changes nothing.
            set {
                if(_configFile == null)
                    _configFile = value;
            }
        }

        private ConfigFileDispatcher()
        {
        }
        public T GetConfigFile<T>() where T : BaseConfigFile
        {
            // Returns null when nothing is set or when the stored file is not a T.
            return _configFile as T;
        }
    }
}
