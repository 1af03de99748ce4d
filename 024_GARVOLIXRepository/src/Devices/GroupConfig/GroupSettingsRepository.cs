/*
 * Reads group-template settings and their allowed values from the database and converts them to
 * marshal objects. Each public read opens its own GarvolixVmsManager context in a using block, so
 * results are copied into plain lists before the context is disposed. The protected overrides give
 * RepositoryBase what is specific to settings: creating a marshal object, reading the ID and GUID,
 * and copying fields in each direction.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Linq;

namespace GARVOLIX.Repository.Devices.GroupConfig
{
    public class GroupSettingsRepository : RepositoryBase<GARVOLIX.Data.GR_SETTINGS, MarshalSetting>, IGroupSettingsRepository
    {
        /// <summary>
        /// Returns an empty list when no template type has the given GUID; otherwise it returns
        /// that type's settings sorted by VIEW_ORDER.
        /// </summary>
        public IEnumerable<MarshalSetting> GetSettingsOfType(Guid templateTypeGuid)
        {
            List<MarshalSetting> settings = new List<MarshalSetting>();
            using (GarvolixVmsManager db = GarvolixVmsManager.Get)
            {
                // Include eager-loads the type's settings together with the type itself.
                GARVOLIX.Data.GR_TEMPLATE_TYPE type = db.GR_TEMPLATE_TYPE.Include(x => x.GR_SETTINGS).FirstOrDefault(x => x, templateTypeGuid, "GUID");
                if (type != null)
                {
                    foreach (GARVOLIX.Data.GR_SETTINGS dbSetting in type.GR_SETTINGS.OrderBy(x => x.VIEW_ORDER))
                    {
                        MarshalSetting mSetting = CreateMarshalEntity();
                        // Fills the new marshal object through the same DB-to-marshal mapping the
                        // repository base uses.
                        Update(mSetting, dbSetting, db);
                        settings.Add(mSetting);
                    }
                }
                // The list is complete before the context is disposed, so returning from inside
                // the using block is fine.
                return settings;
            }
        }

        /// <summary>
        /// Lists the possible values of every setting in one sequence, sorted by VIEW_ORDER across
        /// all settings rather than within each setting.
        /// </summary>
        public List<MarshalSettingValue> GetAllPossibleValues()
        {
            List<MarshalSettingValue> possibleValuesList = new List<MarshalSettingValue>();
            using (GarvolixVmsManager db = GarvolixVmsManager.Get)
            {
                foreach (var val in db.GR_SETTINGS_POSSIBLE_VALUES.OrderBy(x => x.VIEW_ORDER))
                {
                    // Guid.Parse throws FormatException if a stored GUID string is malformed,
                    // which stops the whole listing.
                    var possibleValue = new MarshalSettingValue
                    {
                        Guid = Guid.Parse(val.GUID),
                        Description = val.DESCRIPTION,
                        Value = val.VAL,
                        IsDefault = val.IS_DEFAULT == 1,
                        SettingGuid = Guid.Parse(val.GR_SETTINGS.GUID)
                    };
                    possibleValuesList.Add(possibleValue);
                }
            }
            return possibleValuesList;
        }

        /// <summary>
        /// Returns an empty collection when no setting matches settingGuid.
        /// </summary>
        public ICollection<MarshalSettingValue> GetPossibleValues(Guid settingGuid)
        {
            List<MarshalSettingValue> possibleValuesList = new List<MarshalSettingValue>();
            using (GarvolixVmsManager db = GarvolixVmsManager.Get)
            {
                GARVOLIX.Data.GR_SETTINGS setting = db.GR_SETTINGS.Include(x => x.GR_SETTINGS_POSSIBLE_VALUES).FirstOrDefault(x => x, settingGuid, "GUID");
                if (setting != null)
                {
                    foreach (var val in setting.GR_SETTINGS_POSSIBLE_VALUES.OrderBy(x => x.VIEW_ORDER))
                    {
                        var possibleValue = new MarshalSettingValue
                        {
                            Guid = Guid.Parse(val.GUID),
                            Description = val.DESCRIPTION,
                            Value = val.VAL,
                            IsDefault = val.IS_DEFAULT == 1,
                            SettingGuid = settingGuid
                        };
                        possibleValuesList.Add(possibleValue);
                    }
                }
            }

            return possibleValuesList;
        }

        protected override MarshalSetting CreateMarshalEntity()
        {
            return new MarshalSetting();
        }

        protected override int GetId(GARVOLIX.Data.GR_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GARVOLIX.Data.GR_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalSetting mEntity, GARVOLIX.Data.GR_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Title = dbEntity.TITLE;
            mEntity.Abbrv = dbEntity.ABBRV;
            // TypeGuid is resolved from the TYPE_ID foreign key through the base helper GetDbGuid.
            mEntity.TypeGuid = GetDbGuid<GARVOLIX.Data.GR_TEMPLATE_TYPE>(dbEntity.TYPE_ID, groupTemplateType => groupTemplateType.GUID);
            mEntity.ViewOrder = dbEntity.VIEW_ORDER;
        }

        /// <summary>
        /// Copies marshal fields onto the row. ID is looked up again from the marshal GUID through
        /// GetDbId.
        /// </summary>
        protected override void Update(GARVOLIX.Data.GR_SETTINGS dbEntity, MarshalSetting mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.TITLE = mEntity.Title;
            dbEntity.ABBRV = mEntity.Abbrv;
            GARVOLIX.Data.GR_TEMPLATE_TYPE templateType = context.GR_TEMPLATE_TYPE.FirstOrDefault(x => x, mEntity.TypeGuid, "GUID");
            // If no template type matches TypeGuid, TYPE_ID is left with whatever value the row
            // already held.
            if (templateType != null)
            {
                dbEntity.TYPE_ID = templateType.ID;
            }
            dbEntity.VIEW_ORDER = mEntity.ViewOrder;
        }

        protected override void BeforeRemove(GARVOLIX.Data.GR_SETTINGS dbEntity)
        {
        }
    }
}
