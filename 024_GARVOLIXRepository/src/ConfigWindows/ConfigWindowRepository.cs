/*
 * Maps CONFIG_WINDOW rows to MarshalConfigWindow objects, which carry only a Guid and a name, on
 * top of RepositoryBase. GetByName checks the repository cache under a key that embeds the name.
 * On a miss it reads the first row whose NAME equals the name, converts it and caches the result.
 * Writing back copies the same two fields, plus the id that GetDbId resolves for the Guid.
 */
#region using directives
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using System.Linq.Expressions;
#endregion using directives


namespace GARVOLIX.Repository.ConfigWindows
{
    public class ConfigWindowRepository
        : RepositoryBase<CONFIG_WINDOW, MarshalConfigWindow>
        , IConfigWindowRepository
    {
        #region IConfigWindowRepository Members

        public MarshalConfigWindow GetByName(string name)
        {
            // The name goes into the key unchanged, so "Main" and "main" get separate keys here.
            string cacheKey = string.Format("ConfigWindowRepository_GetByName_{0}", name);
            MarshalConfigWindow result;

            if(_repositoryCache.Get(cacheKey, out result))
            {
                return result;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var cfg = context.CONFIG_WINDOW.FirstOrDefault(dbEnt => dbEnt.NAME == name);
                if (cfg == null)
                {
                    result = null;

                    // The cache receives null when no window has the name, and the caller gets
                    // null back.
                    _repositoryCache.Put(cacheKey, result);

                    return result;
                }

                result = CreateMarshalEntity();
                Update(result, cfg, context);

                _repositoryCache.Put(cacheKey, result);

                return result;
            }
        }

        #endregion

        #region Overrides of RepositoryBase<CONFIG_WINDOW,MarshalConfigWindow>

        protected override MarshalConfigWindow CreateMarshalEntity()
        {
            return new MarshalConfigWindow();
        }

        protected override int GetId(CONFIG_WINDOW dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_WINDOW dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Nothing is detached before a window is removed.
        /// </summary>
        protected override void BeforeRemove(CONFIG_WINDOW dbEntity)
        {
        }

        protected override void Update(MarshalConfigWindow mEntity, CONFIG_WINDOW dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the row's GUID text is not a valid Guid.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
        }

        protected override void Update(CONFIG_WINDOW dbEntity, MarshalConfigWindow mEntity, GarvolixVmsManager context,
                                       bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
        }

        #endregion
    }
}
