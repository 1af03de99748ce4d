/*
 * Maps user login history rows between database entities and marshal objects, and answers queries
 * for the most recent login. On the marshal side a history row is linked to its user by the user's
 * GUID; on the database side it is linked by the numeric user ID, so each conversion looks the
 * user up in the supplied context. The two last-login queries read through a shared repository
 * cache under fixed keys. Deleting a user's history evicts the cache entries keyed by each row's
 * GUID, then removes the rows and saves.
 */
#region

using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.Core;

#endregion

namespace GARVOLIX.Repository.Security
{
    /// <summary>
    /// Provides the implementation of the <see cref="IUserHistoryRepository"/>
    /// </summary>
    public class UserHistoryRepository : RepositoryBase<USER_HISTORY, MarshalUserHistory>, IUserHistoryRepository
    {
        protected override MarshalUserHistory CreateMarshalEntity()
        {
            return new MarshalUserHistory();
        }

        protected override int GetId(USER_HISTORY dbEntity)
        {
            return dbEntity.ID;
        }

        protected override void BeforeRemove(USER_HISTORY dbEntity)
        {
        }

        protected override string GetGuid(USER_HISTORY dbEntity)
        {
            return dbEntity.GUID;
        }
        protected override void Update(MarshalUserHistory mEntity, USER_HISTORY dbEntity, GarvolixVmsManager context)
        {

            // Guid.Parse throws a FormatException if the stored GUID text is not a valid GUID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.LastLoggedTime = dbEntity.LAST_LOGGED;

            // First throws an InvalidOperationException when no user has the stored USER_ID, so
            // the row must reference an existing user.
            var user = context.USERS.First(u => u.ID == dbEntity.USER_ID);
            if (user != null)
            {
                mEntity.UserGuid = Guid.Parse(user.GUID);
            }

        }
        protected override void Update(USER_HISTORY dbEntity, MarshalUserHistory mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            #pragma warning disable 612, 618

            // The numeric key is derived from the marshal GUID through GetDbId, not copied from
            // the marshal object.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.LAST_LOGGED = mEntity.LastLoggedTime;
            // Guid.ToString gives lowercase text, so both sides are upper-cased before comparing.
            // A GUID stored in mixed case then still matches, for example "ab12…" and "AB12…".
            var mEntityUserGuidUpper = mEntity.UserGuid.ToString().ToUpper();

            var user = context.USERS.First(u => u.GUID.ToUpper() == mEntityUserGuidUpper);
            if (user != null)
            {
                dbEntity.USER_ID = user.ID;
            }


        }
        /// <summary>
        /// Lista el login del ultimo usuario logueado
        /// </summary>
        /// <returns></returns>
        public string GetLastUser()
        {
            // The key takes no arguments, so every caller shares one cached answer.
            var repositoryCacheInfo = string.Format("UserHistoryRepository_GetLastUser");
            string loginUltimo;

            // On a cache hit the login is returned without opening a database context.
            if (_repositoryCache.Get(repositoryCacheInfo, out loginUltimo))
            {
                return loginUltimo;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                // Joins each history row to its user by GUID and orders the pairs by LAST_LOGGED,
                // newest first. Only the history row of the first pair is kept. Rows whose user
                // has no match drop out of the inner join.
                var ultimoUserHistory = (
                            from userHistoryItem in context.USER_HISTORY
                            join userItem in context.USERS on userHistoryItem.USERS.GUID equals userItem.GUID
                            select new { userHistoryItem, userItem }).OrderByDescending(h => h.userHistoryItem.LAST_LOGGED).
                            Select(h => h.userHistoryItem).FirstOrDefault();
                // With no history at all, null is returned and nothing is cached, so the next call
                // queries again.
                if (ultimoUserHistory == null)
                    return null;

                loginUltimo = (ultimoUserHistory.USERS != null) ? ultimoUserHistory.USERS.LOGIN : null;
                _repositoryCache.Put(repositoryCacheInfo, loginUltimo);
            }
            return loginUltimo;
        }

        /// <summary>
        /// Lista el login del ultimo usuario administrador logueado
        /// </summary>
        /// <returns></returns>

        public string GetLastAdminUser()
        {
            var repositoryCacheInfo = "UserHistoryRepository_GetLastAdminUser";
            string loginUltimoAdmin;

            if (_repositoryCache.Get(repositoryCacheInfo, out loginUltimoAdmin))
            {
                return loginUltimoAdmin;
            }
            #pragma warning disable 612, 618

            using (var context = GarvolixVmsManager.Get)
            {
                // The admin role is identified by the configured role GUID, turned into a string
                // to compare with ROLES.GUID.
                var guidAdmin = ServerNodeParameters.Instance.CommonParameters.RoleAdmin.ToString();

                // Uses the same join and ordering, but keeps only rows whose user holds the admin
                // role, and returns that user rather than the history row.
                var ultimoUserHistory = (
                           from userHistoryItem in context.USER_HISTORY
                           join userItem in context.USERS on userHistoryItem.USERS.GUID equals userItem.GUID
                           select new { userHistoryItem, userItem }).
                            Where(h => h.userHistoryItem.USERS.ROLES.Any(r => r.GUID == guidAdmin)).
                            OrderByDescending(h => h.userHistoryItem.LAST_LOGGED).
                           Select(h => h.userItem).FirstOrDefault();

                // Here a null result is cached as well, unlike the empty case in GetLastUser.
                loginUltimoAdmin = (ultimoUserHistory != null) ? ultimoUserHistory.LOGIN : null;
                _repositoryCache.Put(repositoryCacheInfo, loginUltimoAdmin);
            }
            return loginUltimoAdmin;
        }

        public void DeleteHistory(Guid user)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var userGuid = user.ToString();
                // ToList materialises the rows, so the same list can be walked for cache eviction
                // and then passed to RemoveRange.
                var historyElements = context.USER_HISTORY.Where(h => h.USERS.GUID == userGuid)
                    .ToList();
                foreach (var id in historyElements)
                {
                    _repositoryCache.Remove(id.GUID);
                }
                context.USER_HISTORY.RemoveRange(historyElements);
                // Nothing is deleted in the database until this call.
                context.SaveChanges();
            }
        }
    }
}
