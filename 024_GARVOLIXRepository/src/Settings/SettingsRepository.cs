using System;
using System.Reflection;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Repository.Interfaces.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GARVOLIX.Repository.Settings
{
    /// <summary>
    /// Keeps one settings object of type T as a single SETTINGS row: the row's GUID is the fixed
    /// Guid of the derived repository (see EnumSettings) and VAL holds the object's own properties
    /// as JSON. The created/edited/deleted state of the object is not stored.
    /// </summary>
    public abstract class SettingsRepository<T> : RepositoryBase<SETTINGS, T>, ISettingsRepository<T>
        where T : class, IMarshalObject, new()
    {
        private static readonly JsonSerializerSettings ValueSettings = new JsonSerializerSettings
        {
            ContractResolver = new SettingsValueContractResolver()
        };

        /// <summary>
        /// The fixed Guid of the settings row this repository reads and writes.
        /// </summary>
        protected abstract Guid Guid { get; }

        /// <summary>
        /// Deleted settings remove the row; created ones, or any when no row exists yet, add it;
        /// otherwise the row is rewritten.
        /// </summary>
        public void Save(T data)
        {
            data.Guid = Guid;
            if (data.IsDeleted)
            {
                Delete(data);
            }
            else if (data.IsCreated || GetByGuid(Guid) == null)
            {
                Create(data);
            }
            else
            {
                Update(data);
            }
        }

        protected override T CreateMarshalEntity()
        {
            return new T();
        }

        protected override int GetId(SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(T mEntity, SETTINGS dbEntity, GarvolixVmsManager context)
        {
            if (!string.IsNullOrEmpty(dbEntity.VAL))
            {
                JsonConvert.PopulateObject(dbEntity.VAL, mEntity, ValueSettings);
            }
            mEntity.Guid = System.Guid.Parse(dbEntity.GUID);
        }

        protected override void Update(SETTINGS dbEntity, T mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(Guid);
            dbEntity.GUID = Guid.ToString();
            dbEntity.VAL = JsonConvert.SerializeObject(mEntity, ValueSettings);
        }

        /// <summary>
        /// Leaves out the members of the marshal object base (Guid and the edit-state flags), so
        /// VAL holds only the settings values themselves.
        /// </summary>
        private class SettingsValueContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member.DeclaringType == typeof(MarshalObject) || member.DeclaringType == typeof(IMarshalObject))
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
