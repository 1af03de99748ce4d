/*
 * Reads and writes the values that a group template assigns to individual settings, each value
 * tied to one GR_SETTINGS row and one GR_TEMPLATE row by Guid. GetTemplateValues loads a template
 * and its values in one query, then converts every value to a marshal object while the context is
 * still open. Create fills in a missing Guid before handing off to RepositoryBase. The write-side
 * Update turns the setting and template Guids back into database IDs.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Linq;

namespace GARVOLIX.Repository.Devices.GroupConfig
{
    public class GroupTemplateSettingValuesRepository : RepositoryBase<GR_TEMPLATE_SETTINGS_VALUES, MarshalSettingValue>, IGroupTemplateSettingValuesRepository
    {
        public ICollection<MarshalSettingValue> GetTemplateValues(Guid templateGuid)
        {
            List<MarshalSettingValue> settingValues = new List<MarshalSettingValue>();

            using (var manager = GarvolixVmsManager.Get)
            {
                // Include loads the template's values together with the template; a template that
                // is not found yields an empty list, not null.
                var template = manager.GR_TEMPLATE.Include(x => x.GR_TEMPLATE_SETTINGS_VALUES).FirstOrDefault(x => x, templateGuid, "GUID");
                if (template != null)
                {
                    foreach (var dbEntity in template.GR_TEMPLATE_SETTINGS_VALUES)
                    {
                        var entity = CreateMarshalEntity();
                        // Runs inside the using block because Update reads the GR_SETTINGS and
                        // GR_TEMPLATE navigation properties of each value.
                        Update(entity, dbEntity, manager);
                        settingValues.Add(entity);
                    }
                }
            }
            return settingValues;
        }

        protected override MarshalSettingValue CreateMarshalEntity()
        {
            return new MarshalSettingValue();
        }

        protected override int GetId(GR_TEMPLATE_SETTINGS_VALUES dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GR_TEMPLATE_SETTINGS_VALUES dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalSettingValue mEntity, GR_TEMPLATE_SETTINGS_VALUES dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Value = dbEntity.VAL;
            mEntity.Description = dbEntity.DESCRIPTION;
            // Both related rows must be present here; a value whose GR_SETTINGS or GR_TEMPLATE is
            // null throws a NullReferenceException.
            mEntity.SettingGuid = Guid.Parse(dbEntity.GR_SETTINGS.GUID);
            mEntity.TemplateGuid = Guid.Parse(dbEntity.GR_TEMPLATE.GUID);
        }

        protected override void Update(GR_TEMPLATE_SETTINGS_VALUES dbEntity, MarshalSettingValue mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // Null and empty both become string.Empty, so a Value written as null reads back as an
            // empty string.
            dbEntity.VAL = string.IsNullOrEmpty(mEntity.Value) ? string.Empty : mEntity.Value;
            dbEntity.DESCRIPTION = string.IsNullOrEmpty(mEntity.Description) ? string.Empty : mEntity.Description;
            // Foreign keys are resolved from the marshal Guids to row IDs through RepositoryBase
            // lookups.
            dbEntity.SETTING_ID = GetDbId<GR_SETTINGS>(mEntity.SettingGuid, x => x.ID);
            dbEntity.TEMPLATE_ID = GetDbId<GR_TEMPLATE>(mEntity.TemplateGuid, x=>x.ID);
        }

        protected override void BeforeRemove(GR_TEMPLATE_SETTINGS_VALUES dbEntity)
        {

        }

        public override void Create(MarshalSettingValue mEntity)
        {
            // An unset Guid is replaced with a new random one and stored on mEntity itself, so the
            // caller can see the assigned Guid after Create.
            if (mEntity.Guid == Guid.Empty)
            {
                mEntity.Guid = Guid.NewGuid();
            }

            base.Create(mEntity);
        }
    }
}
