using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    /// <summary>
    /// Roles: stored through the role repository; the users of a role and the roles of a user
    /// come from the user and role repositories. A role's operations are its security objects
    /// (no object Guid, no object type), the rows AuthorizationManagerHelper.CheckAccessList reads.
    /// </summary>
    internal class RoleImp : BusinessLogicBaseImp<MarshalRole, IRoleRepository, IValidator<MarshalRole>>, IRoleImp
    {
        private readonly IUserRepository _userRepository = IoCServiceServer.Instance.Get<IUserRepository>();
        private readonly ISecurityObjectRepository _soRepository = IoCServiceServer.Instance.Get<ISecurityObjectRepository>();

        /// <summary>
        /// The users assigned to the role.
        /// </summary>
        public List<MarshalUser> GetUsers(Guid guid)
        {
            return _userRepository.GetUsers(guid);
        }

        public bool HasAnyUser(Guid guid)
        {
            return GetUsers(guid).Count > 0;
        }

        /// <summary>
        /// The roles assigned to the user.
        /// </summary>
        public List<MarshalRole> GetAllForUser(Guid userGuid)
        {
            var roles = _repository.GetByUserGuid(userGuid);
            foreach (var role in roles)
            {
                FillData(role);
            }
            return roles;
        }

        /// <summary>
        /// The role's operations are rewritten from scratch; a deleted role keeps none. The clients
        /// are told of the change, with the role's users.
        /// </summary>
        protected override void AfterSave(MarshalRole mEntity)
        {
            _soRepository.RemoveAllForSubject(mEntity.Guid);
            if (!mEntity.IsDeleted)
            {
                foreach (var operation in mEntity.Operations)
                {
                    _soRepository.Save(new MarshalSecurityObject
                        {
                            Guid = Guid.NewGuid(),
                            IsCreated = true,
                            AccessSubjectGuid = mEntity.Guid,
                            ObjectGuid = Guid.Empty,
                            SecurityObjectType = MarshalSecurityObjectType.None,
                            SecurityOperation = operation
                        });
                }
            }
            EventHolder.Instance.RaiseEvent(new RoleChanged(mEntity, GetUsers(mEntity.Guid)));
        }

        protected override void FillData(MarshalRole mEntity, bool isLoadChild = true)
        {
            mEntity.Operations = _soRepository.GetByAccessSubject(mEntity.Guid).Select(so => so.SecurityOperation).ToList();
        }
    }
}
