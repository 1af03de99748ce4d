/*
 * Maps rows of the ROLES table to MarshalRole objects and back, relying on RepositoryBase for
 * Create, Update, Delete, GetDbId and _repositoryCache. The lookup by user GUID and the lookup by
 * name first try the cache under a key built from their argument. On a miss they open a
 * GarvolixVmsManager context, copy each matching row into a new MarshalRole through the
 * row-to-marshal Update overload, and cache the result under that key. Save chooses an operation
 * from the role's status flags. ClearTable deletes all roles except the two configured ones,
 * unlinking users from each role first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.Repository.Exception;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Security
{
    public class RoleRepository : RepositoryBase<ROLES, MarshalRole>, IRoleRepository
    {
        public List<MarshalRole> GetByUserGuid(Guid guid)
        {
            string cacheKey = "RoleRepository_GetByUserGuid_" + guid;
            List<MarshalRole> marshlalRolesCache;

            if (_repositoryCache.GetList(cacheKey, out marshlalRolesCache))
            {
                return marshlalRolesCache;
            }

            List<ROLES> dbRoles;
            List<MarshalRole> marshalRoles;
            
            using (var context = GarvolixVmsManager.Get)
            {
                // Both the argument and each stored user GUID are lowercased, so a stored "ABC…"
                // matches the argument "abc…".
                var userGuid = guid.ToString().ToLower();
                dbRoles = context.ROLES.Where(r => r.USERS.Select(u => u.GUID.ToLower()).Any(u => u == userGuid)).ToList();

                marshalRoles = new List<MarshalRole>();
                foreach (var dbRole in dbRoles)
                {
                    var marshalRole = CreateMarshalEntity();
                    Update(marshalRole, dbRole, context);
                    marshalRoles.Add(marshalRole);
                }
             }

            // An empty list is cached too, so a user with no roles is not queried again while the
            // entry stays.
            _repositoryCache.Put(cacheKey, marshalRoles);

            return marshalRoles;
        }

        public Guid Save(MarshalRole role)
        {
            // The flags are tested in this order, so a role flagged both created and edited only
            // goes through Create.
            if (role.IsCreated)
            {
                Create(role);
            }
            else if (role.IsEdited)
            {
                Update(role);
            }
            else if (role.IsDeleted)
            {
                Delete(role);
                // A deletion returns Guid.Empty instead of the role's Guid.
                return Guid.Empty;
            }
            else
            {
                // A role with none of the three flags set is rejected, and nothing is written.
                throw new RepositoryException(ResourceRepository.RoleRepository_RoleNotStatusSave);
            }

            return role.Guid;
        }

        public MarshalRole GetByName(string name)
        {
            var cacheKey = "RoleRepository_GetByName_" + name;
            MarshalRole marshlalRoleCache;

            if (_repositoryCache.Get(cacheKey, out marshlalRoleCache))
            {
                return marshlalRoleCache;
            }

            ROLES dbRole;
            MarshalRole marshalRole;

            using (var context = GarvolixVmsManager.Get)
            {
                // If several rows share the name, only the first row the query yields is returned.
                dbRole = context.ROLES.FirstOrDefault(r => r.NAME == name);

                marshalRole = null;
                if (dbRole != null)
                {
                    marshalRole = CreateMarshalEntity();
                    Update(marshalRole, dbRole, context);
                }
            }

            // Put is called with marshalRole even when no row matched and it is null.
            _repositoryCache.Put(cacheKey, marshalRole);

            return marshalRole;
        }

        public override void ClearTable()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var rolesCollection = context.ROLES.ToList();
                foreach (var dbRoles in rolesCollection)
                {
                    // A row is kept when its GUID string equals the ToString() of either
                    // configured value.
                    if (dbRoles.GUID == ServerNodeParameters.Instance.CommonParameters.RoleAdmin.ToString() ||
                        dbRoles.GUID == ServerNodeParameters.Instance.CommonParameters.ExternalRoleGuid.ToString())
                    {
                        continue;
                    }

                    // Each role's user links are cleared before the row is removed.
                    BeforeRemove(dbRoles);

                    context.ROLES.Remove(dbRoles);
                }

                // A single SaveChanges commits all the removals together.
                context.SaveChanges();
            }
        }

         
        protected override MarshalRole CreateMarshalEntity()
        {
            return new MarshalRole();
        }

        
        protected override int GetId(ROLES dbEntity)
        {
            return dbEntity.ID;
        }

        protected override void BeforeRemove(ROLES dbEntity)
        {
            dbEntity.USERS.Clear();
        }

        protected override string GetGuid(ROLES dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalRole mEntity, ROLES dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws a FormatException if the stored GUID is not a valid Guid string.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
            mEntity.Comment = dbEntity.COMMENT;
        }

        protected override void Update(ROLES dbEntity, MarshalRole mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row ID comes from GetDbId on the marshal Guid, not from the marshal object
            // itself.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
            dbEntity.COMMENT = mEntity.Comment;
        }
    }
}
