/*
 * Stores permission entries in SECURITY_OBJECTS and converts them to MarshalSecurityObject. Each
 * entry ties an access subject GUID to an object GUID, an object type and an operation. Save uses
 * the same flag dispatch as the role repository, with create, edit and delete tested in that
 * order. GetByAccessSubject and Get read through _repositoryCache using keys built from their
 * arguments, and fill it from a fresh GarvolixVmsManager context on a miss. RemoveAllForSubject
 * deletes a subject's entries in one SaveChanges and then evicts cache entries. The enum fields
 * are stored as ints: the two Update overloads cast them to and from the OBJECT_TYPE and
 * OPERATION_ID columns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Exception;
using GARVOLIX.Repository.Interfaces.Security;

namespace GARVOLIX.Repository.Security
{
    public class SecurityObjectRepository : RepositoryBase<SECURITY_OBJECTS, MarshalSecurityObject>, ISecurityObjectRepository
    {
        public Guid Save(MarshalSecurityObject mso)
        {
            // An object flagged both created and edited only goes through Create, because the
            // flags are tested in this order.
            if (mso.IsCreated)
            {
                Create(mso);
            }
            else if (mso.IsEdited)
            {
                Update(mso);
            }
            else if (mso.IsDeleted)
            {
                Delete(mso);
                return Guid.Empty;
            }
            else
            {
                // An object with no status flag set is rejected before anything is written.
                throw new RepositoryException(ResourceRepository.SecurityObjectRepository_NotStatusSave);
            }

            return mso.Guid;
        }

        public List<MarshalSecurityObject> GetByAccessSubject(Guid accessSubjectGuid)
        {
            // The key ends with the Guid's default hyphenated string, so each subject gets its own
            // cached list.
            var cacheKey = "SecurityObjectRepository_GetByAccessSubject_" + accessSubjectGuid;
            List<MarshalSecurityObject> marshlalRoleCache;

            if (_repositoryCache.GetList(cacheKey, out marshlalRoleCache))
            {
                return marshlalRoleCache;
            }

            var marshalSecurityObjects = new List<MarshalSecurityObject>();

            using (var context = GarvolixVmsManager.Get)
            {
                // The stored column is compared as-is with the argument's default ToString() form,
                // without lowercasing the column.
                var guid = accessSubjectGuid.ToString();
                var dbSecurityObjects = context.SECURITY_OBJECTS.Where(so => so.ACCESS_SUBJECT_GUID == guid);
               
                // The query is enumerated inside the using block, while the context is still open.
                foreach (var dbSo in dbSecurityObjects)
                {
                    var marshalSo = CreateMarshalEntity();
                    Update(marshalSo, dbSo, context);
                    marshalSecurityObjects.Add(marshalSo);
                }
            }

            // An empty list is cached as well, so a subject with no entries is not queried again
            // while the entry stays.
            _repositoryCache.Put(cacheKey, marshalSecurityObjects);

            return marshalSecurityObjects;
        }

        public MarshalSecurityObject Get(Guid accessSubjectGuid, Guid objectGuid, MarshalSecurityObjectType securityType, MarshalSecurityOperation operation)
        {
            // The enums enter the key as ints, so for example type 2 with operation 5 gives a key
            // ending in "_securityType_2_operation_5".
            var cacheKey = "SecurityObjectRepository_Get_" +
                accessSubjectGuid + "_objectGuid_" + objectGuid + "_securityType_" + (int)securityType + "_operation_" + (int)operation;
            MarshalSecurityObject marshalFromCache;

            if (_repositoryCache.Get(cacheKey, out marshalFromCache))
            {
                return marshalFromCache;
            }

            MarshalSecurityObject marshalSo;

            using (var context = GarvolixVmsManager.Get)
            {
                var sSubjectGuid = accessSubjectGuid.ToString();
                var sObjectGuid = objectGuid.ToString();
                // The query compares these int locals against the int columns OBJECT_TYPE and
                // OPERATION_ID.
                var iSecurityType = (int)securityType;
                var iOperation = (int) operation;

                var dbSo = context.SECURITY_OBJECTS.FirstOrDefault(
                    so => so.ACCESS_SUBJECT_GUID == sSubjectGuid &&
                          so.OBJECT_GUID == sObjectGuid &&
                          so.OBJECT_TYPE == iSecurityType &&
                          so.OPERATION_ID == iOperation);

                // A missing row yields null (the caller reads it as no permission); null is not
                // cached.
                marshalSo = null;
                if (dbSo != null)
                {
                    marshalSo = CreateMarshalEntity();
                    Update(marshalSo, dbSo, context);
                }
                // Put runs inside the using block and is called whether marshalSo is null or not.
                _repositoryCache.Put(cacheKey, marshalSo);
            }

            return marshalSo;
        }

        public void RemoveAllForSubject(Guid accessSubjectGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sSubjectGuid = accessSubjectGuid.ToString();
                // ToList materialises the rows so the same list can be passed to RemoveRange and
                // still be walked for eviction after SaveChanges.
                var dbSo = context.SECURITY_OBJECTS.Where(
                    so => so.ACCESS_SUBJECT_GUID == sSubjectGuid).ToList();

                context.SECURITY_OBJECTS.RemoveRange(dbSo);
                // The deletions are committed before any cache entry is evicted.
                context.SaveChanges();

                foreach (var so in dbSo)
                {
                    // Entries are evicted by each object's GUID string and then by the subject
                    // Guid, which also drops the "SecurityObjectRepository_..." keys built in the
                    // lookup methods, since each of them holds the subject Guid.
                    _repositoryCache.Remove(so.GUID);
                }
                _repositoryCache.Remove(accessSubjectGuid);
            }
        }


        protected override MarshalSecurityObject CreateMarshalEntity()
        {
            return new MarshalSecurityObject();
        }


        protected override int GetId(SECURITY_OBJECTS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(SECURITY_OBJECTS dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// No dependent data is cleared before a security object row is removed.
        /// </summary>
        protected override void BeforeRemove(SECURITY_OBJECTS dbEntity)
        {
        }

        protected override void Update(MarshalSecurityObject mEntity, SECURITY_OBJECTS dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws if any of the three stored GUID strings is malformed.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.AccessSubjectGuid = Guid.Parse(dbEntity.ACCESS_SUBJECT_GUID);
            mEntity.ObjectGuid = Guid.Parse(dbEntity.OBJECT_GUID);
            // Casting an int to an enum does not validate it, so an unknown stored number passes
            // through unchanged.
            mEntity.SecurityObjectType = (MarshalSecurityObjectType)dbEntity.OBJECT_TYPE;
            mEntity.SecurityOperation = (MarshalSecurityOperation)dbEntity.OPERATION_ID;
        }

        protected override void Update(SECURITY_OBJECTS dbEntity, MarshalSecurityObject mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row ID is resolved from the marshal Guid through GetDbId.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ACCESS_SUBJECT_GUID = mEntity.AccessSubjectGuid.ToString();
            dbEntity.OBJECT_GUID = mEntity.ObjectGuid.ToString();
            dbEntity.OBJECT_TYPE = (int)mEntity.SecurityObjectType;
            dbEntity.OPERATION_ID = (int)mEntity.SecurityOperation;
        }
    }
}
