/*
 * Converts group template types between database rows and marshal objects for RepositoryBase.
 * Reading copies the Guid, the title and the target type; writing copies the Guid, the ID and the
 * title.
 */
using System;
using System.Linq.Expressions;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Devices.GroupConfig
{
    public class GroupTemplateTypeRepository : RepositoryBase<GR_TEMPLATE_TYPE, MarshalGroupTemplateType>, IGroupTemplateTypeRepository
    {
        protected override MarshalGroupTemplateType CreateMarshalEntity()
        {
            return new MarshalGroupTemplateType();
        }

        protected override int GetId(GR_TEMPLATE_TYPE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(GR_TEMPLATE_TYPE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalGroupTemplateType mEntity, GR_TEMPLATE_TYPE dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // The stored number is cast straight to the enum, and C# does not check the cast, so a
            // number with no named member still yields a value.
            mEntity.TargetType = (MarshalGroupTemplateType.TemplateTargetType)dbEntity.TARGET_TYPE;
            mEntity.Title = dbEntity.TITLE;
        }

        protected override void Update(GR_TEMPLATE_TYPE dbEntity, MarshalGroupTemplateType mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // ID comes from looking up the existing row by the marshal Guid, and isCreating is not
            // consulted.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.TITLE = mEntity.Title;
        }

        protected override void BeforeRemove(GR_TEMPLATE_TYPE dbEntity)
        {

        }
    }
}
