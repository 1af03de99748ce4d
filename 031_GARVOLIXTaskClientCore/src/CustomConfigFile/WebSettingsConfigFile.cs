/*
 * Binds the web-settings config file, named GARVOLIX.WebSettings.config, to a location resolved by
 * the base class's GetPath from the given path.
 */
using GARVOLIX.Utils.FileSystem;

namespace GARVOLIX.TaskClient.Core.CustomConfigFile
{
    /// <summary>
    /// Конфиг-файл WebGarvolix
    /// </summary>
    public sealed class WebSettingsConfigFile : BaseConfigFile
    {
        private const string FileName = "GARVOLIX.WebSettings.config";
        public WebSettingsConfigFile(string path = "") : base(GetPath(path, FileName))
        {
        }
    }
}
