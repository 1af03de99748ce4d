using System;
using System.IO;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.Utils.FileSystem;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// The client's config file for the tests of client code that reads it: ConfigFileDispatcher keeps
    /// the first file set for the whole process, so every such test sets this one, in a folder that
    /// stays until the process ends.
    /// </summary>
    internal static class TestConfigFile
    {
        private static readonly string Folder =
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garvolix-client-" + Guid.NewGuid().ToString("N"))).FullName;

        public static BaseConfigFile Get()
        {
            ConfigFileDispatcher.Instance.ConfigFile = new OperatorConfigFile(Folder);
            return ConfigFileDispatcher.Instance.ConfigFile;
        }
    }
}
