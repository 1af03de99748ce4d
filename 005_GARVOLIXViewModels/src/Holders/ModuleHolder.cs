/*
 * Provides one shared registry that maps a module's Type to its ModuleData. Modules can be
 * registered in two ways. Registering by types checks that the module derives from ModuleBase and
 * the helper implements IStarterHelper, then creates both through Activator. Registering by
 * instances takes ready-made objects and keys them by the module's runtime type. Registering by
 * type fails with InvalidOperationException on null or mismatched types, and registering by
 * instance fails with it on null arguments.
 */
using System;
using GARVOLIX.Utils.Generics;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.Holders
{
    public class ModuleHolder : GenericSimpleHolder<Type, ModuleData>
    {
        public static readonly ModuleHolder Instance = new ModuleHolder();

        private ModuleHolder() : base(false) { }

        public void Clear()
        {
            _collection.Clear();
        }

        public void RegisterModule(Type moduleType, Type starterHelperType)
        {
            // IsSubclassOf is false for ModuleBase itself, so only strictly derived types are
            // accepted.
            if (moduleType == null || 
                !moduleType.IsSubclassOf(typeof(ModuleBase)) ||
                starterHelperType == null || 
                !starterHelperType.ImplementsInterface(typeof(IStarterHelper)))
            {
                throw new InvalidOperationException(string.Format(Resources.HolderCannotAddElement, moduleType != null ? moduleType.FullName : null, GetType()));
            }
            // Activator needs a public parameterless constructor on both types, or these calls
            // throw.
            var moduleBase = (ModuleBase)Activator.CreateInstance(moduleType);
            var starterHelper = (IStarterHelper)Activator.CreateInstance(starterHelperType);
            SetValue(moduleType, new ModuleData(moduleBase, starterHelper));
        }

        public void RegisterModule(ModuleBase module, IStarterHelper starterHelper)
        {
            if (module == null || starterHelper == null)
            {
                throw new InvalidOperationException(string.Format(Resources.HolderCannotAddElement, module != null ? module.GetType().FullName : null, GetType()));
            }
            // The key is the runtime type, so a derived module registers under its own type and
            // not under any base type it is passed as.
            SetValue(module.GetType(), new ModuleData(module, starterHelper));
        }

        public ModuleData this[Type t]
        {
            get { return GetValue(t); }
        }

        /// <summary>
        /// This returns the holder's own dictionary, so changes made through it change the
        /// registry.
        /// </summary>
        public System.Collections.Generic.Dictionary<Type, ModuleData> Modules { get { return _collection; } }

    }


}
