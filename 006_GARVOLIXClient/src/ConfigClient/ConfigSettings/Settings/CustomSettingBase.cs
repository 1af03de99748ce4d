using System;
using System.Globalization;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings
{
    /// <summary>
    /// The client's face of a custom setting (MarshalCustomSetting): a titled value kept as text.
    /// </summary>
    public abstract class CustomSettingBase : clObject
    {
        public string Title { get; set; }

        public int ViewOrder { get; set; }

        public string Value { get; set; }

        public string ValType { get; set; }

        protected CustomSettingBase(MarshalCustomSetting mSetting)
        {
            Guid = mSetting.Guid;
            IsCreated = mSetting.IsCreated;
            IsEdited = mSetting.IsEdited;
            IsDeleted = mSetting.IsDeleted;
            Title = mSetting.Title;
            ViewOrder = mSetting.ViewOrder;
            Value = mSetting.Value;
            ValType = mSetting.ValType;
        }

        public MarshalCustomSetting CreateMarshal()
        {
            return new MarshalCustomSetting
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           Title = Title,
                           ViewOrder = ViewOrder,
                           Value = Value,
                           ValType = ValType
                       };
        }

        /// <summary>
        /// The setting of the kind asked of the server by the Guid the kind names; null when the
        /// server has no such setting.
        /// </summary>
        internal static T Load<T>() where T : CustomSettingBase
        {
            var guid = (Guid)typeof(T).GetProperty("SettingGuid").GetValue(null, null);
            var mSetting = ProcessManager.GetCustomSettingFacade().GetByGuid(guid);
            return mSetting != null ? (T)Activator.CreateInstance(typeof(T), mSetting) : null;
        }
    }

    /// <summary>
    /// A custom setting whose text holds a value of type T (written in the invariant culture).
    /// </summary>
    public abstract class CustomSetting<T> : CustomSettingBase
    {
        protected CustomSetting(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }

        public T TypedValue
        {
            get { return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture); }
            set { Value = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }
    }
}
