using System;
using System.Reflection;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Domains;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Domains.Plugins;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class VendorFactoryTests
    {
        /// <summary>
        /// The server subscribes to the alarms of every plug-in in turn, each in a domain of its own.
        /// Dahua's fails to load (its SDK is missing here); the ONVIF plug-in, loaded already, is still
        /// subscribed after it, reading in its domain the token the server gave it, and the subscription
        /// ends with a result.
        /// </summary>
        [Fact]
        public void PluginThatFailsToLoadDoesNotStopTheOthers()
        {
            // Read at the node's start (ServerParamImp): plug-ins run in separate domains.
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            // One domain on the tests' folder for every vendor, where the ONVIF plug-in's stand-in is made.
            // Copies of the tests' assemblies (shadow copy): under Mono 6.8, a domain that shares PluginCore and Ninject
            // with the tests, once unloaded, crashed the next container built in the test process.
            var domain = AppDomain.CreateDomain("PluginsDomain", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "true" });
            var onvif = (OnvifPlugin)domain.CreateInstanceAndUnwrap(typeof(OnvifPlugin).Assembly.FullName, typeof(OnvifPlugin).FullName);
            var created = typeof(PluginsDomain).GetField("_domain", BindingFlags.NonPublic | BindingFlags.Instance);
            var loaded = typeof(PluginsDomain).GetField("_pluginManager", BindingFlags.NonPublic | BindingFlags.Instance);
            var pluginsDomain = typeof(PluginWorkerBase).GetField("_pluginsDomain", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (Vendor vendor in Enum.GetValues(typeof(Vendor)))
            {
                created.SetValue(pluginsDomain.GetValue(PluginsManager.GetWorker(vendor)), domain);
            }
            loaded.SetValue(pluginsDomain.GetValue(PluginsManager.GetWorker(Vendor.Onvif)), onvif.Manager);
            try
            {
                var subscribe = new VendorFactory().SubscribeAlarmListen(alarm => { }, error => { }, null);

                Assert.True(subscribe.Wait(TimeSpan.FromSeconds(10)));
                Assert.False(subscribe.Result.ExecuteResult.IsSuccess);
                Assert.True(onvif.Subscribed);
            }
            finally
            {
                loaded.SetValue(pluginsDomain.GetValue(PluginsManager.GetWorker(Vendor.Onvif)), null);
                foreach (Vendor vendor in Enum.GetValues(typeof(Vendor)))
                {
                    created.SetValue(pluginsDomain.GetValue(PluginsManager.GetWorker(vendor)), null);
                }
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// A plug-in whose assembly is missing fails to load in the domain made for it; unloading it
        /// then still unloads that domain.
        /// </summary>
        [Fact]
        public void PluginThatFailedToLoad_IsUnloadedWithItsDomain()
        {
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            var plugin = new PluginsDomain("MissingPluginDomain", AppDomain.CurrentDomain.BaseDirectory, "GARVOLIX.Plugin.Missing", "GARVOLIX.Plugin.Missing.PluginManager");
            var domain = plugin.Domain;
            Assert.ThrowsAny<Exception>(() => plugin.LoadPlugin());

            plugin.UnloadDomain();

            Assert.Throws<AppDomainUnloadedException>(() => domain.FriendlyName);
        }

        /// <summary>
        /// The ONVIF plug-in in its domain: it reads the token's CancellationToken there, as each
        /// plug-in's BasePluginManager does.
        /// </summary>
        private sealed class OnvifPlugin : MarshalByRefObject
        {
            public bool Subscribed { get; private set; }

            public IPluginManager Manager
            {
                get
                {
                    return TestServer.Stub<IPluginManager>(TestServer.Call("SubscribeAlarmListen", args =>
                    {
                        Subscribed = !((CrossDomainCancelToken)args[2]).Token.IsCancellationRequested;
                        return System.Threading.Tasks.Task.FromResult(new SubscribeAlarmListenResult(new TaskExecuteResult(TimeSpan.Zero)));
                    }));
                }
            }
        }
    }
}
