using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Generics;
using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.PluginCore.Base.Settings.Holders
{
    /// <summary>
    /// BaseSettingsHolder
    /// </summary>
    public abstract class BaseSettingsHolder : GenericSimpleHolder<IKeySettings, object>, IBaseSettingsHolder
    {
        /// <summary>
        /// new instance of BaseSettingsHolder
        /// </summary>
        protected BaseSettingsHolder()
            : base(true)
        {
        }

        /// <summary>
        /// add or update settings for device
        /// </summary>
        /// <param name="key">device key</param>
        /// <param name="value">value setting</param>
        public void AddOrUpdate<T>(IKeySettings key, T value)
        {
            // A null value is rejected first, because value.GetType() below would otherwise throw.
            ExceptionHelper.ThrowIfArgumentIsNull(value, "value is null");

            // The type must match exactly, so a subclass of SettingType, or a boxed value of
            // another numeric type, is rejected.
            if (key.SettingType != value.GetType())
            {
                throw new Exception("Mistake type raw settings!");
            }

            // Entries are matched by KeyName, not by key object, so a new key instance with the
            // same name replaces the old entry.
            var notUniq = _collection.Where(pair => pair.Key.KeyName == key.KeyName).ToList();

            // More than one entry with this name means the holder is already inconsistent, so
            // nothing is changed.
            if (notUniq.Count() > 1)
            {
                throw new Exception("device settings keys one more!");
            }

            // Removing before SetValue makes the stored key the instance just passed in.
            foreach (var para in notUniq)
            {
                Remove(para.Key);
            }
                
            SetValue(key, value);
        }

        /// <summary>
        /// get device settings
        /// </summary>
        /// <param name="key">device key</param>
        public T GetByKey<T>(IKeySettings key)
        {
            // A missing key yields default(T). A stored value of another type throws
            // InvalidCastException on the cast.
            var value = _collection.Where(pair => pair.Key.Equals(key)).Select(pair => new GenericSimpleDictionaryEntry<IKeySettings, object>(pair.Key, pair.Value)).FirstOrDefault();

            return value == null
                ? default(T)
                : (T)value.Value;
        }

        /// <summary>
        /// get device key settings
        /// </summary>
        /// <param name="device">deice</param>
        public IEnumerable<IKeySettings> GetKeys(Guid device)
        {
            // Relies on KeyName embedding the device Guid in the same text form that KeySettings
            // formats it with.
            return _collection.Where(pair => pair.Key.KeyName.Contains(device.ToString())).Select(pair => pair.Key).ToList();
        }

        /// <summary>
        /// delete device settings
        /// </summary>
        /// <param name="key">device key</param>
        public void RemoveByKey(IKeySettings key)
        {
            Remove(key);
        }

        /// <summary>
        /// clear settings
        /// </summary>
        public void Clear()
        {
            _collection.Clear();
        }
    }
}
