/*
 * Maps group templates, each with a title, a template type and a set of setting values, between
 * database rows and marshal objects. Reading a template also builds a MarshalSettingValue for each
 * of its stored values, so callers receive the template and its values together.
 * GetTemplatesOfType loads one type with its templates and converts each one inside the open
 * context. Create assigns a Guid when none is set, and BeforeRemove empties the template's child
 * collections before RepositoryBase removes it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Linq;

namespace GARVOLIX.Repository.Devices.GroupConfig
{
    public class GroupTemplatesRepository : RepositoryBase<GR_TEMPLATE, MarshalGroupTemplate>, IGroupTemplatesRepository
    {
        protected override MarshalGroupTemplate CreateMarshalEntity()
        {
            return new MarshalGroupTemplate();
        }

        protected override int GetId(GR_TEMPLATE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GR_TEMPLATE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalGroupTemplate mEntity, GR_TEMPLATE dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Title = dbEntity.TITLE;
            // The type's Guid is looked up from TYPE_ID rather than read through a navigation
            // property.
            mEntity.TemplateTypeGuid = GetDbGuid<GR_TEMPLATE_TYPE>(dbEntity.TYPE_ID, x => x.GUID);
            // Values are appended without clearing mEntity.Values first, so this expects a freshly
            // created marshal object, such as the ones GetTemplatesOfType supplies.
            foreach (var templateValueByDb in dbEntity.GR_TEMPLATE_SETTINGS_VALUES)
            {
                // TemplateGuid is taken from the parent Guid just parsed, while SettingGuid needs
                // the GR_SETTINGS navigation to be present.
                var templateValue = new MarshalSettingValue
                {
                    Guid = Guid.Parse(templateValueByDb.GUID),
                    Value = templateValueByDb.VAL,
                    SettingGuid = Guid.Parse(templateValueByDb.GR_SETTINGS.GUID),
                    TemplateGuid = mEntity.Guid,
                };

                mEntity.Values.Add(templateValue);
            }
        }

        protected override void Update(GR_TEMPLATE dbEntity, MarshalGroupTemplate mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.TITLE = mEntity.Title;
            dbEntity.TYPE_ID = GetDbId<GR_TEMPLATE_TYPE>(mEntity.TemplateTypeGuid, x => x.ID, "GUID");
        }

        protected override void BeforeRemove(GR_TEMPLATE dbEntity)
        {
            // Both child collections are emptied before removal; the other repositories in these
            // files leave BeforeRemove empty.
            dbEntity.GR_TEMPLATE_APPLY_STATUS.Clear();
            dbEntity.GR_TEMPLATE_SETTINGS_VALUES.Clear();
        }

        public override void Create(MarshalGroupTemplate mEntity)
        {
            if (mEntity.Guid == Guid.Empty)
            {
                mEntity.Guid = Guid.NewGuid();
            }

            base.Create(mEntity);
        }

       public ICollection<MarshalGroupTemplate> GetTemplatesOfType(Guid typeGuid)
       {
           var groupTemplates = new List<MarshalGroupTemplate>();
           using (var manager = GarvolixVmsManager.Get)
           {
                // Include brings back the type's templates in the same query; an unknown typeGuid
                // gives an empty list.
                GR_TEMPLATE_TYPE type = manager.GR_TEMPLATE_TYPE.Include(x=>x.GR_TEMPLATE).FirstOrDefault(x => x, typeGuid, "GUID");

                if (type != null)
                {
                    foreach (GR_TEMPLATE groupTemplate in type.GR_TEMPLATE)
                    {
                        MarshalGroupTemplate template = CreateMarshalEntity();
                        Update(template, groupTemplate, manager);
                        // Replaces the Guid that Update looked up with the one the caller asked
                        // for, which is the type the template was reached through.
                        template.TemplateTypeGuid = typeGuid;
                        groupTemplates.Add(template);
                    }
                }
           }
           return groupTemplates;
       }
    }
}
