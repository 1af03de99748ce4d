/*
 * Maps CUSTOM_SETTINGS rows to MarshalCustomSetting objects and back for RepositoryBase, copying
 * title, view order, value and value type field by field. GetAllSettings returns the whole table
 * as a list. It serves the list from the repository cache when present, and otherwise builds it
 * from the database and then caches it under one fixed key.
 */
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;

namespace GARVOLIX.Repository.Configs
{
    public class CustomSettingsRepository : RepositoryBase<CUSTOM_SETTINGS, MarshalCustomSetting>,
                                            ICustomSettingsRepository
    {
        protected override MarshalCustomSetting CreateMarshalEntity()
        {
            return new MarshalCustomSetting();
        }

        protected override int GetId(CUSTOM_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CUSTOM_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalCustomSetting mEntity, CUSTOM_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws on malformed GUID text, so one bad row stops GetAllSettings.
            mEntity.Guid = System.Guid.Parse(dbEntity.GUID);

            #region Update

            mEntity.Title = dbEntity.TITLE;
            mEntity.ViewOrder = dbEntity.VIEWORDER;
            mEntity.Value = dbEntity.VAL;
            mEntity.ValType = dbEntity.VALTYPE;

            #endregion
        }

        protected override void Update(CUSTOM_SETTINGS dbEntity, MarshalCustomSetting mEntity, GarvolixVmsManager context,
            bool isCreating = false)
        {
            // ID is looked up from the marshal Guid by the base class, and GUID is then written as
            // text.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();

            #region Update

            dbEntity.TITLE = mEntity.Title;
            dbEntity.VIEWORDER = mEntity.ViewOrder;
            dbEntity.VAL = mEntity.Value;
            dbEntity.VALTYPE = mEntity.ValType;

            #endregion
        }

        protected override void BeforeRemove(CUSTOM_SETTINGS dbEntity)
        {
        }

        public ICollection<MarshalCustomSetting> GetAllSettings()
        {
            // Check Cache
            const string cCacheKey = "CustomSettingsRepository_GetAllSettings";

            List<MarshalCustomSetting> lSettings;
            if (_repositoryCache.GetList(cCacheKey, out lSettings))
            {
                return lSettings;
            }

            List<MarshalCustomSetting> lFinalList = new List<MarshalCustomSetting>();

            using (GarvolixVmsManager eVms = GarvolixVmsManager.Get)
            {
                // Reads every row without filtering. ViewOrder is copied into each object but no
                // ordering by it is applied here.
                foreach (CUSTOM_SETTINGS dbCustomSetting in eVms.CUSTOM_SETTINGS)
                {
                    // Each entity is made through CreateMarshalEntity and filled while the context
                    // is open.
                    MarshalCustomSetting mCustomSetting = CreateMarshalEntity();
                    Update(mCustomSetting, dbCustomSetting, eVms);

                    lFinalList.Add(mCustomSetting);
                }
            }

            // Anna data takaisin
            _repositoryCache.Put(cCacheKey, lFinalList, false);
            // The list is cached after the context closes, and an empty table is cached as an
            // empty list too.
            return lFinalList;
        } 
    }
}
