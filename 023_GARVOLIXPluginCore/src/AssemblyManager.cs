using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// Provides sealing and management over assemblies
    /// </summary>
    public class AssemblyManager : MarshalByRefObject
    {
        /// <summary>
        /// Load and get the instance of the desired plugin
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="typeName">Type name</param>
        /// <param name="pathToAssemblies">Path to assemblies</param>
        /// <param name="assemblyName">Assembly name</param>
        /// <returns>The result of the plugin type</returns>
        public T GetPluginManager<T>(string typeName, string pathToAssemblies, string assemblyName)
        {
            // The cast fails when GetPlugin hands back an exception object instead of a plugin, so
            // callers see an InvalidCastException rather than the load error.
            return (T)GetPlugin(typeof(T), typeName, pathToAssemblies, assemblyName);
        }
        /// <summary>
        /// Failures are returned as values, not thrown: a missing file gives the
        /// FileNotFoundException, and an unmatched type gives a bare Exception.
        /// </summary>
        private object GetPlugin(Type iface, string typeName, string pathToAssemblies, string assemblyFileName)
        {
            Type type;
            try
            {
                var assembly = GetAssembly(pathToAssemblies, assemblyFileName);
                // Passing false and true makes the lookup case-insensitive and return null, not
                // throw, when the type is absent.
                type = assembly.GetType(typeName, false, true);
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                return fileNotFoundException;
            }

            // All four checks must pass: a public parameterless constructor, derivation or
            // interface match, implementation of the requested interface, and a case-insensitive
            // full-name match after trimming.
            if (type != null && IsPlugin(type, iface) && IsInterface(type, iface) && string.Compare(type.FullName, typeName.Trim(), true) == 0)
                return Activator.CreateInstance(type);
            return new Exception();
        }
        private Assembly GetAssembly(string pathToAssemblies, string assemblyName)
        {
            // The suffix test is case-sensitive, so "Plugin.DLL" becomes "Plugin.DLL.dll".
            assemblyName = assemblyName.EndsWith(".dll") ? assemblyName : assemblyName + ".dll";
            var assemblyPath = System.IO.Path.Combine(pathToAssemblies, assemblyName);

            try
            {
                // LoadFile loads by exact path without probing, so dependencies of the plugin are
                // not resolved from this folder by this call.
                return Assembly.LoadFile(assemblyPath);
            }
            catch (FileNotFoundException)
            {
                // Rethrown unchanged so GetPlugin can catch it and return it; every other load
                // error is wrapped with the path as its message.
                throw;
            }
            catch (Exception exc)
            {
                throw new ApplicationException(assemblyPath, exc);
            }
        }

        private  bool IsPlugin(Type type, Type compareType)
        {
            return IsPublicConstructorWithoutParametersExists(type) && IsDerivedFromExternalModuleBase(type, compareType);
        }

        private bool IsPublicConstructorWithoutParametersExists(Type type)
        {
            return type.GetConstructor(Type.EmptyTypes) != null;
        }

        private bool IsDerivedFromExternalModuleBase(Type type, Type compareType)
        {
            // For an interface there is no base class to check; IsInterface decides instead.
            if (compareType.IsInterface)
                return true;
            return type.IsSubclassOf(compareType);
        }

        private bool IsInterface(Type type, Type iface)
        {
            return type.GetInterfaces().Any(currentInterface => currentInterface == iface);
        }

        /// <summary>
        /// Do not delete this code... If you want generate client you have add this code in the channel code! 
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remote object alive for the life of its domain, so
            // cross-domain callers never lose it to lease expiry.
            return null;
        }
    }
}
