using System;
using System.Reflection;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.TaskServer.Domains;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Domains.Plugins;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class VendorFactoryTests
    {
        /// <summary>
        /// The server subscribes to the alarms of every plug-in in turn. Here no plug-in is beside the
        /// server, so Dahua's fails to load (as one whose SDK is missing fails to start); the ONVIF
        /// plug-in, loaded already, is still subscribed after it, and the subscription ends with a result.
        /// </summary>
        [Fact]
        public void PluginThatFailsToLoadDoesNotStopTheOthers()
        {
            var subscribed = false;
            var onvif = TestServer.Stub<IPluginManager>(TestServer.Call("SubscribeAlarmListen", args =>
            {
                subscribed = true;
                return System.Threading.Tasks.Task.FromResult(new SubscribeAlarmListenResult(new TaskExecuteResult(TimeSpan.Zero)));
            }));
            var loaded = typeof(PluginsDomain).GetField("_pluginManager", BindingFlags.NonPublic | BindingFlags.Instance);
            var onvifDomain = typeof(PluginWorkerBase).GetField("_pluginsDomain", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(PluginsManager.GetWorker(Vendor.Onvif));
            loaded.SetValue(onvifDomain, onvif);
            try
            {
                var subscribe = new VendorFactory().SubscribeAlarmListen(alarm => { }, error => { }, null);

                Assert.True(subscribe.Wait(TimeSpan.FromSeconds(10)));
                Assert.False(subscribe.Result.ExecuteResult.IsSuccess);
                Assert.True(subscribed);
            }
            finally
            {
                loaded.SetValue(onvifDomain, null);
            }
        }
    }
}
