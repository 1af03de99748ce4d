/*
 * Reads and changes the many-to-many link between users and roles, looking both up by GUID in the
 * database context. Read methods first try a string-keyed entry in the shared MarshalRole
 * repository cache. On a miss they open a fresh context, query, and store the answer before
 * returning it. The write methods open their own context, change the role's USERS collection,
 * save, and then remove cache entries by the user and role GUIDs. The private lookups throw a
 * RepositoryException when no row matches, so every public method fails rather than returning
 * empty for an unknown user or role.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Exception;
using GARVOLIX.Repository.Interfaces.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Repository.Security
{
    public class UserRoleRepository : IUserRoleRepository
    {
        #region Fields

        /// <summary>
        /// Shared singleton cache instance, so an entry put here is seen by every repository that
        /// uses RepositoryCache&lt;MarshalRole&gt;.Instance.
        /// </summary>
        protected readonly IRepositoryCache<MarshalRole> _repositoryCache = RepositoryCache<MarshalRole>.Instance;

        #endregion

        #region Public methods

        public IEnumerable<Guid> GetRoles(Guid user)
        {
            string key = "UserRoleRepository_GetRoles_" + user;

            IEnumerable<Guid> value;

            if (_repositoryCache.Get(key, out value))
            {
                return value;
            }

            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                USERS usersBd = GetUserBd(user, context);

                // Role GUID strings from the user's ROLES navigation are parsed to Guid; a
                // malformed stored GUID makes Guid.Parse throw before anything is cached.
                List<Guid> roles = usersBd.ROLES.Select(r => Guid.Parse(r.GUID)).ToList();
                _repositoryCache.Put(key, roles);
                return roles;
            }
        }

        public void AddToRole(Guid user, Guid role)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                USERS userBd = GetUserBd(user, context);
                ROLES roleBd = GetRoleBd(role, context);

                roleBd.USERS.Add(userBd);

                context.SaveChanges();
            }
            _repositoryCache.Remove(user);
            _repositoryCache.Remove(role);
        }

        public void RemoveFromRole(Guid user, Guid role)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                USERS userBd = GetUserBd(user, context);
                ROLES roleBd = GetRoleBd(role, context);

                roleBd.USERS.Remove(userBd);

                context.SaveChanges();
            }
            _repositoryCache.Remove(user);
            _repositoryCache.Remove(role);
        }

        public bool IsInRole(Guid user, Guid role)
        {
            // Both GUIDs are appended with no separator, so each user and role pair gets its own
            // key.
            string key = "UserRoleRepository_IsInRole_" + user + role;

            bool value;

            if (_repositoryCache.Get(key, out value))
            {
                return value;
            }

            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string guidUser = user.ToString();

                ROLES roleBd = GetRoleBd(role, context);

                // Compares upper-cased strings so that a user row stored in either letter case
                // still matches.
                bool result = roleBd.USERS.Any(u => u.GUID.ToUpper() == guidUser.ToUpper());
                _repositoryCache.Put(key, result);
                return result;
            }
        }
        #endregion

        #region Private methods

        private USERS GetUserBd(Guid user, GarvolixVmsManager context)
        {
            string guidUser = user.ToString().ToUpper();

            USERS userBd = context.USERS.FirstOrDefault(u => u.GUID.ToUpper() == guidUser);

            if (userBd == null)
            {
                throw new RepositoryException(ResourceRepository.UserRepository_UserNotFound, user);
            }
            return userBd;
        }

        private ROLES GetRoleBd(Guid role, GarvolixVmsManager context)
        {
            string guidRole = role.ToString().ToUpper();

            ROLES roleBd = context.ROLES.FirstOrDefault(r => r.GUID.ToUpper() == guidRole);

            if (roleBd == null)
            {
                throw new RepositoryException(ResourceRepository.RoleRepository_RoleNotFound, role);
            }
            return roleBd;
        }
        #endregion
    }
}
