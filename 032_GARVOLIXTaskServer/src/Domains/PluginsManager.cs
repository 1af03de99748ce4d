/*
 * Keeps one plug-in worker per camera vendor in a static table built when the class is first used,
 * and passes load, unload and reload requests to the worker for the given vendor. Five vendors are
 * registered, each with its own domain name and the same Plugins folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.TaskServer.Core.Events;
using GARVOLIX.TaskServer.Domains.Plugins;

namespace GARVOLIX.TaskServer.Domains
{
    public class PluginsManager
    {
        private static readonly Dictionary<Vendor, PluginWorkerBase> _pluginWorkers;

        static PluginsManager()
        {
            _pluginWorkers = new Dictionary<Vendor, PluginWorkerBase>();
            // The folder is found from the executing assembly's location, so it does not depend on
            // the process's working directory.
            string basePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins");
            _pluginWorkers.Add(Vendor.Dahua, new PluginWorkerDahua("DahuaDomain", basePath));
            _pluginWorkers.Add(Vendor.HikVision, new PluginWorkerHikVision("HikVisionDomain", basePath)); 
            _pluginWorkers.Add(Vendor.Sunell, new PluginWorkerSunell("SunellDomain", basePath));
            _pluginWorkers.Add(Vendor.Xm, new PluginWorkerXm("XmDomain", basePath)); 
            _pluginWorkers.Add(Vendor.Onvif, new PluginWorkerOnvif("OnvifDomain", basePath));
        }

        public static void Reload(Vendor vendor)
        {
            GetWorker(vendor).Reload();
        }

        /// <summary>
        /// Автоматически загружает все плагины (при загрузке сервера)
        /// </summary>
        public static void LoadAllPlugins()
        {
            // Workers run one after another in the dictionary's enumeration order; an exception
            // from one stops the loop, so later vendors stay unloaded.
            foreach (var pluginWorkerBase in _pluginWorkers.Values)
            {
                pluginWorkerBase.LoadAllPlugins();
            }
        }

        /// <summary>
        /// Загружает плагины опредленного производителя(при создании/обновлении устроств)
        /// </summary>
        /// <param name="vendor"></param>
        public static void LoadAllPlugins(Vendor vendor)
        {
            GetWorker(vendor).LoadAllPlugins();
        }

        public static void UnloadAllPlugins(Vendor vendor)
        {
            GetWorker(vendor).UnloadAllPlugins();
        }

        public static PluginWorkerBase GetWorker(Vendor vendor)
        {
            PluginWorkerBase ret;
            // Returns null for any vendor not added in the static constructor.
            return _pluginWorkers.TryGetValue(vendor, out ret) ? ret : null;
        }
    }
 }
