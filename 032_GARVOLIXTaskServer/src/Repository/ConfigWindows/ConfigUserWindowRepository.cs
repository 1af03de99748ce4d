/*
 * Stores the links between a user, a client workplace and a window layout as CONFIG_USER_WINDOW
 * rows, and maps them to MarshalConfigUserWindow. Queries compare GUID strings with both sides
 * upper-cased, so they match stored guids whatever their case. Each read opens its own context and
 * maps rows while that context is open, because the mapping reads the USERS, CONFIG_CLIENT and
 * CONFIG_WINDOW navigation properties. Both delete methods go through one helper that also clears
 * the base class caches.
 */
#region using directives
using System;
using System.Linq;
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
#endregion using directives


namespace GARVOLIX.Repository.ConfigWindows
{
    /// <summary>
    /// A user's window layout on one client workplace (CONFIG_USER_WINDOW rows). The client is the
    /// CONFIG_CLIENT row whose IP holds the client's address or its workplace name.
    /// </summary>
    public class ConfigUserWindowRepository
        : RepositoryBase<CONFIG_USER_WINDOW, MarshalConfigUserWindow>
        , IConfigUserWindowRepository
    {
        #region IConfigUserWindowRepository Members

        /// <summary>
        /// Returns the guids of the removed rows, which is empty when no row matched.
        /// </summary>
        public List<Guid> DeleteForConfigClient(Guid configClientGuid)
        {
            var sGuid = configClientGuid.ToString().ToUpper();
            return Delete(dbEnt => dbEnt.CONFIG_CLIENT.GUID.ToUpper() == sGuid);
        }

        public List<Guid> DeleteForUser(Guid guidUser)
        {
            var sGuid = guidUser.ToString().ToUpper();
            return Delete(dbEnt => dbEnt.USERS.GUID.ToUpper() == sGuid);
        }

        /// <summary>
        /// A row matches when its client IP equals either the client address or the workplace name,
        /// ignoring case. Null inputs are replaced before the query is built.
        /// </summary>
        public MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName)
        {
            var sGuid = userGuid.ToString().ToUpper();
            var sIp = (clientIp ?? string.Empty).ToUpper();
            var sWorkplace = (workplaceName ?? string.Empty).ToUpper();
            // Returns only the first match. When one row matches by IP and another by workplace
            // name, which one comes back depends on the database's order.
            return GetFirst(dbEnt => dbEnt.USERS.GUID.ToUpper() == sGuid
                                     && (dbEnt.CONFIG_CLIENT.IP.ToUpper() == sIp || dbEnt.CONFIG_CLIENT.IP.ToUpper() == sWorkplace));
        }

        public MarshalConfigUserWindow GetByUserGuid(Guid userGuid, Guid configClientGuid)
        {
            var sGuid = userGuid.ToString().ToUpper();
            var sClientGuid = configClientGuid.ToString().ToUpper();
            return GetFirst(dbEnt => dbEnt.USERS.GUID.ToUpper() == sGuid && dbEnt.CONFIG_CLIENT.GUID.ToUpper() == sClientGuid);
        }

        /// <summary>
        /// Maps each row inside the open context; unlike Delete, it does not touch the caches.
        /// </summary>
        public List<MarshalConfigUserWindow> GetByConfigWindow(Guid guidConfigWindow)
        {
            var sGuid = guidConfigWindow.ToString().ToUpper();
            using (var context = GarvolixVmsManager.Get)
            {
                var res = new List<MarshalConfigUserWindow>();
                foreach (var dbEntity in context.CONFIG_USER_WINDOW.Where(dbEnt => dbEnt.CONFIG_WINDOW.GUID.ToUpper() == sGuid))
                {
                    var entity = CreateMarshalEntity();
                    Update(entity, dbEntity, context);
                    res.Add(entity);
                }
                return res;
            }
        }

        #endregion

        private MarshalConfigUserWindow GetFirst(System.Linq.Expressions.Expression<Func<CONFIG_USER_WINDOW, bool>> predicate)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // Returns null when nothing matches. Otherwise the row is mapped before the
                // context is disposed.
                var dbEntity = context.CONFIG_USER_WINDOW.FirstOrDefault(predicate);
                if (dbEntity == null)
                {
                    return null;
                }
                var entity = CreateMarshalEntity();
                Update(entity, dbEntity, context);
                return entity;
            }
        }

        /// <summary>
        /// Removes the matching rows and returns their guids; their cache entries go with them.
        /// </summary>
        private List<Guid> Delete(System.Linq.Expressions.Expression<Func<CONFIG_USER_WINDOW, bool>> predicate)
        {
            var deleted = new List<Guid>();
            using (var context = GarvolixVmsManager.Get)
            {
                // ToList materialises the matches before any Remove, so the query is not
                // enumerated while the set changes. A malformed stored GUID makes Guid.Parse throw
                // before SaveChanges, so nothing is removed.
                foreach (var dbEntity in context.CONFIG_USER_WINDOW.Where(predicate).ToList())
                {
                    deleted.Add(Guid.Parse(dbEntity.GUID));
                    BeforeRemove(dbEntity);
                    context.CONFIG_USER_WINDOW.Remove(dbEntity);
                }
                // One SaveChanges covers every removed row. If it throws, the cache clearing below
                // never runs.
                context.SaveChanges();
            }
            foreach (var guid in deleted)
            {
                // Entries are removed by Guid.ToString() text, and the GetAll cache is dropped as
                // well, so later reads do not return deleted rows.
                _repositoryCache.Remove(guid.ToString());
            }
            ClearGetAllCache();
            return deleted;
        }

        #region Overrides of RepositoryBase<CONFIG_USER_WINDOW,MarshalConfigUserWindow>

        protected override MarshalConfigUserWindow CreateMarshalEntity()
        {
            return new MarshalConfigUserWindow();
        }

        protected override int GetId(CONFIG_USER_WINDOW dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_USER_WINDOW dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(CONFIG_USER_WINDOW dbEntity)
        {
            // The row holds only foreign keys, so nothing has to go before it.
        }

        /// <summary>
        /// Database to marshal: each GUID string is parsed, so a malformed value throws. It needs
        /// the navigation properties, which is why it runs only inside an open context.
        /// </summary>
        protected override void Update(MarshalConfigUserWindow mEntity, CONFIG_USER_WINDOW dbEntity,
                                       GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.UserGuid = Guid.Parse(dbEntity.USERS.GUID);
            mEntity.ConfigClientGuid = Guid.Parse(dbEntity.CONFIG_CLIENT.GUID);
            mEntity.ConfigWindowGuid = Guid.Parse(dbEntity.CONFIG_WINDOW.GUID);
        }

        /// <summary>
        /// Marshal to database: the row's own id and the three foreign key ids are looked up from
        /// the guids through GetDbId.
        /// </summary>
        protected override void Update(CONFIG_USER_WINDOW dbEntity, MarshalConfigUserWindow mEntity,
                                       GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.USER_ID = GetDbId<USERS>(mEntity.UserGuid, user => user.ID);
            dbEntity.CONFIG_CLIENT_ID = GetDbId<CONFIG_CLIENT>(mEntity.ConfigClientGuid, client => client.ID);
            dbEntity.CONFIG_WINDOW_ID = GetDbId<CONFIG_WINDOW>(mEntity.ConfigWindowGuid, window => window.ID);
        }

        #endregion
    }
}
