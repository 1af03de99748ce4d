/*
 * Implements user account logic on top of the generic business-logic base by overriding its add,
 * update, remove, before-save, after-save, fill and sync hooks, and also serves user lookups for
 * clients. Passwords are hashed before saving, unless a record is marked as already hashed, which
 * sync records always are. Roles live in a separate user-role repository, so they are loaded into
 * the entity on fill and written back after save. Adds, updates and removals each write a system
 * log entry with the calling client's login. Saves raise a UserChanged event, and channel
 * additions raise UserChannelsChanged.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.Repository.Interfaces.SystemMaintenance;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Marshal.Device;

#endregion

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    internal class UserImp : BusinessLogicBaseImp<MarshalUser, IUserRepository, IValidator<MarshalUser>>,
                           IUserImp, IUserFacade
    {
        #region IUserFacade

        /// <summary>
        /// The stored value is a hash, so the plain password is checked through the hasher rather
        /// than compared directly.
        /// </summary>
        public bool CheckPassword(Guid guid, string password)
        {
            var user = _repository.GetByGuid(guid);
            return _passwordHasher.VerifyHashedPassword(user.Password, password);
        }

        /// <summary>
        /// A user counts as admin if any of their role GUIDs equals the configured admin role GUID.
        /// </summary>
        public bool IsAdmin(Guid guid)
        {
            var roles = _urRepository.GetRoles(guid).ToList();
            return roles.Any(guidRole => guidRole == ServerNodeParameters.Instance.CommonParameters.RoleAdmin);
        }

        /// <summary>
        /// FillData returns early on null, so a login the repository does not find gives null here
        /// instead of failing in the fill step.
        /// </summary>
        public MarshalUser GetByLogin(string login)
        {
            var result = _repository.FindByLogin(login);
            FillData(result);
            return result;
        }

        public bool IsExistByLogin(string login)
        {
            return _repository.IsExistByLogin(login);
        }

        public List<MarshalUser> GetExtenalUsers()
        {
            return _repository.GetExtenalUsers(ServerNodeParameters.Instance.CommonParameters.ExternalRoleGuid);
        }

        public List<string> GetClientIps()
        {
            return _configClientImp.GetClientIps();
        }

        public MarshalUser GetFirstAdmin()
        {
            return _repository.GetFirstAdmin();
        }

        /// <summary>
        /// The channel GUIDs are appended to the user's current list without removing duplicates.
        /// The list is persisted, and then the event tells listeners about the new set.
        /// </summary>
        public void AddChannelsToUser(MarshalUser user, IEnumerable<MarshalChannel> channels)
        {
            user.Channels.AddRange(channels.Select(channel => channel.Guid));
            _repository.UpdateChannelsToUser(user);
            EventHolder.Instance.RaiseEvent(new UserChannelsChanged(user));
        }

        #endregion
        #region Protected&Private

        /// <summary>
        /// Sync records set DontNeedHashedPassword in PrepareToSaveSync, so their already hashed
        /// password is stored unchanged instead of being hashed a second time.
        /// </summary>
        protected override void AddEntityInternal(MarshalUser mEntity)
        {
            if (!mEntity.DontNeedHashedPassword)
            {
                mEntity.Password = _passwordHasher.HashPassword(mEntity.Password);
            }

            _repository.Save(mEntity);

            var logImp = IoCServiceServer.Instance.Get<ISystemLogImp>();
            logImp.AddLogRecord(DateTime.Now, SystemLogEventTypes.UserAccountAdd, ContextDataHelper.GetClientLogin(), new[] { mEntity.Login, "" });

            // Every new user gets its window configuration created right after the save.
            IoCServiceServer.Instance.Get<IConfigUserWindowImp>().AddForUser(mEntity);
        }

        protected override void UpdateEntityInternal(MarshalUser mEntity)
        {
            var user = _repository.GetByGuid(mEntity.Guid);
            // If the incoming password equals the stored one, the client sent the existing hash
            // back unchanged, and hashing it again would make the password unusable.
            if (!mEntity.DontNeedHashedPassword && !string.Equals(user.Password, mEntity.Password))
            {
                mEntity.Password = _passwordHasher.HashPassword(mEntity.Password);
            }

            _repository.Save(mEntity);

            var logImp = IoCServiceServer.Instance.Get<ISystemLogImp>();
            // Every update is logged as a rights grant, whatever fields changed.
            logImp.AddLogRecord(DateTime.Now, SystemLogEventTypes.UserAccountGrantRights, ContextDataHelper.GetClientLogin(), new[] { mEntity.Login, "" });
        }

        protected override void RemoveEntityInternal(MarshalUser mEntity)
        {
            try
            {
                // Roles are reloaded from the repository so that every stored role link is
                // removed, even if the incoming entity's list is stale.
                mEntity.Roles = _urRepository.GetRoles(mEntity.Guid).ToList();
                foreach (var role in mEntity.Roles)
                    _urRepository.RemoveFromRole(mEntity.Guid, role);

                _userHistoryRepository.DeleteHistory(mEntity.Guid);
                _windowPropertiesRepository.DeleteAll(mEntity.Guid);
                IoCServiceServer.Instance.Get<IConfigUserWindowImp>().DeleteForUser(mEntity);

                _repository.Save(mEntity);

                var logImp = IoCServiceServer.Instance.Get<ISystemLogImp>();
                logImp.AddLogRecord(DateTime.Now, SystemLogEventTypes.UserAccountRemove, ContextDataHelper.GetClientLogin(), new[] { mEntity.Login, "" });
            }
            catch (DbUpdateException ex)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.User_NotDeleteForeignKey,
                                                               mEntity.Login), ex);
            }
        }

        protected override void BeforeSave(MarshalUser mUser)
        {
            // Логин уникален
            if (mUser.IsCreated) // если элемент добавляется
            {
                // Numbering keeps the original login as its base. If "ivan" and "ivan (1)" already
                // exist, the loop tries "ivan (1)" and then stops at "ivan (2)". All users are
                // read once, before the loop.
                var login = mUser.Login;
                var number = 1;
                var users = _repository.GetAll();

                while (users.Any(u => u.Login == mUser.Login))
                {
                    mUser.Login = $"{login} ({number++})";
                }
            }
        }

        protected override void AfterSave(MarshalUser mEntity)
        {
            // Only missing role links are added, and roles absent from the entity are not removed
            // here. A failure on one role is swallowed so that the remaining roles are still
            // tried.
            if (!mEntity.IsDeleted)
            {
                foreach (var role in mEntity.Roles)
                {
                    try
                    {
                        if (!_urRepository.IsInRole(mEntity.Guid, role))
                        {
                            _urRepository.AddToRole(mEntity.Guid, role);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // The event is raised for deleted users as well, and only after that is the entity
            // marked as saved.
            EventHolder.Instance.RaiseEvent(new UserChanged(mEntity));
            mEntity.SetSavedOk();
        }

        protected override void FillData(MarshalUser mEntity, bool isLoadChild = true)
        {
            if (null == mEntity) return;

            //Roles
            mEntity.Roles = _urRepository.GetRoles(mEntity.Guid).ToList();

            //Channels
            mEntity.Channels = _repository.FindChannels(mEntity.Guid);
        }

        /// <summary>
        /// Sync copies carry passwords that are already hashed, so this flag makes the add and
        /// update hooks store them as they are.
        /// </summary>
        protected override void PrepareToSaveSync<TSyncRec>(TSyncRec mEntity)
        {
            if (mEntity is MarshalUser)
            {
                (mEntity as MarshalUser).DontNeedHashedPassword = true;
            }
        }

        /// <summary>
        /// All dependencies are resolved from the service container once, when the instance is
        /// created.
        /// </summary>
        readonly IUserRoleRepository _urRepository = IoCServiceServer.Instance.Get<IUserRoleRepository>();
        readonly IUserHistoryRepository _userHistoryRepository = IoCServiceServer.Instance.Get<IUserHistoryRepository>();
        readonly IWindowPropertiesRepository _windowPropertiesRepository = IoCServiceServer.Instance.Get<IWindowPropertiesRepository>();
        readonly IConfigClientImp _configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();
        readonly IPasswordHasher _passwordHasher = IoCServiceServer.Instance.Get<IPasswordHasher>();

        #endregion
    }
}
