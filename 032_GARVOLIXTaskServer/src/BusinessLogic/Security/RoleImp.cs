using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    /// <summary>
    /// Roles: stored through the role repository; the users of a role and the roles of a user
    /// come from the user and role repositories.
    /// </summary>
    internal class RoleImp : BusinessLogicBaseImp<MarshalRole, IRoleRepository, IValidator<MarshalRole>>, IRoleImp
    {
        private readonly IUserRepository _userRepository = IoCServiceServer.Instance.Get<IUserRepository>();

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
        /// A role has no child data to load.
        /// </summary>
        protected override void FillData(MarshalRole mEntity, bool isLoadChild = true)
        {
        }
    }
}
