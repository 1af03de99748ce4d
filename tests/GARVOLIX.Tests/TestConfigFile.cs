using System;
using System.IO;
using System.Reflection;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.Utils.FileSystem;
using Xunit.Sdk;

[assembly: GARVOLIX.Tests.ClientConfigFile]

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

    /// <summary>
    /// ClientParameters reads the client's config file once, in its type initializer, which any client call
    /// may run (a client request behaviour an earlier test left in CustomRequestInstance, on a later test's
    /// or a background thread): the file is there before the first test.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class ClientConfigFile : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            if (ConfigFileDispatcher.Instance.ConfigFile == null)
                TestConfigFile.Get();
        }
    }
}
