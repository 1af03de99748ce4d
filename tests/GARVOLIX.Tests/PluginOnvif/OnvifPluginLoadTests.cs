using System;
using GARVOLIX.PluginCore;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    public class OnvifPluginLoadTests
    {
        /// <summary>
        /// The server loads a plug-in by assembly and type name in a domain of its own; building
        /// the manager registers the ONVIF parts and initializes the vendor with its alarm part.
        /// </summary>
        [Fact]
        public void PluginManagerLoadsInItsOwnDomain()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // Copies of the tests' assemblies (shadow copy): under Mono 6.8, a domain that shares PluginCore and Ninject
            // with the tests, once unloaded, crashed the next container built in the test process.
            var domain = AppDomain.CreateDomain("OnvifDomain", null, new AppDomainSetup { ApplicationBase = folder, ShadowCopyFiles = "true" });
            try
            {
                var assemblyManager = (AssemblyManager)domain.CreateInstanceAndUnwrap(
                    typeof(AssemblyManager).Assembly.FullName, typeof(AssemblyManager).FullName);

                // From Plugins/, as the server loads it: under Mono the tests' own copy, loaded again in a domain that is
                // unloaded, breaks its next load.
                var pluginManager = assemblyManager.GetPluginManager<IPluginManager>("GARVOLIX.Plugin5.PluginManager", System.IO.Path.Combine(folder, "Plugins"), "GARVOLIX.Plugin5.Onvif");

                Assert.NotNull(pluginManager);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
