/*
 * Binds the player's config file, named GARVOLIX.Player.config, to a location resolved by the base
 * class's GetPath from the given path.
 */
using GARVOLIX.Utils.FileSystem;

namespace GARVOLIX.TaskClient.Core.CustomConfigFile
{
    /// <summary>
    /// Конфиг-файл Плеера
    /// </summary>
    public sealed class PlayerConfigFile : BaseConfigFile
    {
        private const string FileName = "GARVOLIX.Player.config";
        public PlayerConfigFile(string path = "") : base(GetPath(path, FileName))
        {
        }
    }
}
