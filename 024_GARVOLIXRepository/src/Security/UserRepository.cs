/*
 * Maps user rows in the USERS table to MarshalUser objects and back, and reads and writes each
 * user's role and channel links, answering most reads from _repositoryCache before going to the
 * database. Each public method opens its own context from GarvolixVmsManager.Get and disposes it
 * before returning, so no database state is shared between calls. Save sends a user to the
 * base-class Delete, Create or Update according to its status flags, and those call the protected
 * Update overloads below to copy fields both ways. ExistChannel builds on FindChannels, and
 * UpdateChannelsToUser evicts cached entries after saving a new channel set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Exception;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Security
{
    /// <summary>
    /// Репозиторий работы с пользователями
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class UserRepository : RepositoryBase<USERS, MarshalUser>, IUserRepository
    {
        /// <summary>
        /// Cache key for FindChannels, filled with the user Guid in its default lowercase,
        /// hyphenated text form, so each user gets its own entry.
        /// </summary>
        private const string FindChannelsCacheKey = "UserRepository_FindChannels_{0}";
        /// <summary>
        /// Turns a channel row into its Guid; Guid.Parse throws a FormatException if a stored GUID
        /// text is malformed, which aborts the whole FindChannels call.
        /// </summary>
        private static readonly Func<CHANNEL, Guid> Gunc =
            (ch) =>
                {
                    return Guid.Parse(ch.GUID);
                };

        /// <summary> Найти пользователя по логину </summary>
        /// <param name="login"> Логин пользователя </param>
        /// <returns> Пользователь </returns>
        public MarshalUser FindByLogin(string login)
        {
            // The login is part of the key, so each distinct login string gets its own cache
            // entry.
            var keyCache = "UserRepository_FindByLogin_" + login;
            MarshalUser user;
            if (_repositoryCache.Get(keyCache, out user))
            {
                return user;
            }
            var context = GarvolixVmsManager.Get;
            try
            {
                USERS result =
                    context.USERS.FirstOrDefault(
                        r => r.LOGIN == login);

                // A missing login throws instead of returning null, and nothing is cached, so the
                // next call for that login queries the database again.
                if (result == null)
                {
                    throw new RepositoryException(
                        ResourceRepository.UserRepository_UserLoginNotFound, login);
                }

                var marshalUser = CreateMarshalEntity();

                // Only the scalar fields are copied here; Roles and Channels of the returned user
                // are left as CreateMarshalEntity made them.
                Update(marshalUser, result, context);
                _repositoryCache.Put(keyCache, marshalUser);
                return marshalUser;
            }
            finally
            {
                // The context is disposed even when the not-found exception is thrown.
                context.Dispose();
            }
        }

        /// <summary> Проверить выстует ли польователь в хранилище </summary>
        /// <param name="login"> Логин ользователя </param>
        /// <returns> Истина - польователь суещствует </returns>
        public bool IsExistByLogin(string login)
        {
            var keyCache = "UserRepository_IsExistByLogin_" + login;
            bool cache;
            if (_repositoryCache.Get(keyCache, out cache))
            {
                return cache;
            }
            var context = GarvolixVmsManager.Get;
            try
            {
                USERS result =
                    context.USERS.FirstOrDefault(
                        r => r.LOGIN == login);

                // Both outcomes are cached, false as well as true.
                var returnResult = result != null;
                _repositoryCache.Put(keyCache, returnResult);
                return returnResult;
            }
            finally
            {
                context.Dispose();
            }
        }

        /// <summary> Сохранить пользователя </summary>
        /// <param name="user"> Пользователь </param>
        /// <returns> Guid пользователя </returns>
        public Guid Save(MarshalUser user)
        {
            // Deletion wins over the other flags: a user marked both deleted and edited is only
            // deleted, and the method returns Guid.Empty in that case.
            if (user.IsDeleted)
            {
                Delete(user);
                return Guid.Empty;
            }
            else if (user.IsCreated)
            {
                Create(user);
            }
            else if (user.IsEdited)
            {
                Update(user);
            }
            else
            {
                // A user with none of the three flags set is an error, not a no-op.
                throw new RepositoryException(ResourceRepository.UserRepository__UserNotStatusSave);
            }

            // For created and edited users the caller gets back the Guid the MarshalUser already
            // holds.
            return user.Guid;
        }

        /// <summary> Получить данные пользователя по роли </summary>
        /// <param name="guid"> GUID роли</param>
        /// <returns>Коллекцию данных пользователя</returns>
        public List<MarshalUser> GetUsers(Guid guid)
        {
            var keyCache = "UserRepository_GetUsers_" + guid;
            List<MarshalUser> list;
            if (_repositoryCache.GetList(keyCache, out list))
            {
                return list;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                // Both sides are upper-cased, so the role match does not depend on the letter case
                // of the GUID text stored in ROLES.
                var roleGuid = guid.ToString().ToUpper();
                // The query is materialized with ToList before the loop, so all matching rows are
                // loaded in one round trip.
                IEnumerable<USERS> users = context.USERS.Where(user =>
                    user.ROLES.Any(role => role.GUID.ToUpper() == roleGuid)).ToList();

                var returnUsers = new List<MarshalUser>();
                foreach (var user in users)
                {
                    var outUser = CreateMarshalEntity();
                    Update(outUser, user, context);
                    returnUsers.Add(outUser);
                }
                _repositoryCache.Put(keyCache, returnUsers);
                return returnUsers;
            }
        }

        /// <summary> Получить данные пользователя по роли </summary>
        /// <param name="roleGuid"> GUID роли</param>
        /// <returns>Коллекцию данных пользователя</returns>
        public List<MarshalUser> GetExtenalUsers(Guid roleGuid)
        {
            var keyCache = "UserRepository_GetExtenalUsers_" + roleGuid;
            List<MarshalUser> list;
            if (_repositoryCache.GetList(keyCache, out list))
            {
                return list;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                // Same upper-case matching as GetUsers; the difference is that the query below is
                // enumerated directly by the foreach instead of first being copied to a list.
                var guid = roleGuid.ToString().ToUpper();
                IQueryable<USERS> users =
                    context.USERS.Where(u => u.ROLES.Any(r => r.GUID.ToUpper() == guid));

                var returnUsers = new List<MarshalUser>();
                foreach (var user in users)
                {
                    var mUser = CreateMarshalEntity();
                    Update(mUser, user, context);
                    returnUsers.Add(mUser);
                }
                _repositoryCache.Put(keyCache, returnUsers);
                return returnUsers;
            }
        }

        /// <summary> Найти доступные каналы по GUID пользователя </summary>
        /// <param name="guid"> GUID пользователя </param>
        /// <returns> GUID каналов </returns>
        public List<Guid> FindChannels(Guid guid)
        {
            var keyCache = string.Format(FindChannelsCacheKey, guid);
            List<Guid> cache;
            // Reads and writes for this key pass false as the third argument, as do ExistChannel
            // and GetFirstAdmin.
            if (_repositoryCache.Get(keyCache, out cache, false))
            {
                return cache;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                var userGuid1 = guid.ToString().ToUpper();
                // Upper-casing both sides makes the lookup work whatever letter case the user GUID
                // was stored in.
                var user = context.USERS.FirstOrDefault(r => r.GUID.ToUpper() == userGuid1);

                // An unknown user yields an empty list that is not cached, so a user created later
                // is picked up on the next call.
                if (user == null)
                {
                    return new List<Guid>();
                }

                // Each linked channel is parsed back from its stored text through Gunc.
                var returnResult = user.CHANNEL.Select(Gunc).ToList();
                _repositoryCache.Put(keyCache, returnResult, false);
                return returnResult;
            }
        }

        /// <summary> Существует ли канал в списке доступных каналов </summary>
        /// <param name="guidUser"> Guid пользователя </param>
        /// <param name="guidChannel"> Guid канала </param>
        /// <returns> Есть ли канал в доступных каналах пользователя </returns>
        public bool ExistChannel(Guid guidUser, Guid guidChannel)
        {
            // One cache entry per user and channel pair; for example user A and channel B give
            // "UserRepository_ExistChannel_guidUser_A_guidChannel_B" with both Guids in lowercase
            // text.
            var keyCache = "UserRepository_ExistChannel_guidUser_" + guidUser + "_guidChannel_" + guidChannel;
            bool cache;
            if (_repositoryCache.Get(keyCache, out cache, false))
            {
                return cache;
            }
            // On a miss the answer comes from FindChannels, which may itself come from its own
            // cache entry, so an unknown user gives false.
            var channels = FindChannels(guidUser);
            var returnResult = channels.Contains(guidChannel);
            _repositoryCache.Put(keyCache, returnResult, false);
            return returnResult;
        }

        /// <summary> Обновить доступные каналы для пользователя </summary>
        /// <param name="user"> Пользователь </param>
        public void UpdateChannelsToUser(MarshalUser user)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var userGuid1 = user.Guid.ToString().ToUpper();
                var result = context.USERS.FirstOrDefault(r => r.GUID.ToUpper() == userGuid1);

                // An unknown user is ignored silently: nothing is saved and no cache entry is
                // removed.
                if (result == null)
                {
                    return;
                }

                // The channel GUIDs are matched against CHANNEL.GUID by exact string comparison
                // with the lowercase, hyphenated Guid.ToString() text, unlike the upper-cased
                // lookups elsewhere, and in one query without the 500-item batches of Update.
                var channelsGuids = user.Channels.Select(channel => channel.ToString()).ToList();
                // Clearing first and then assigning the loaded rows replaces the user's whole
                // channel set; channels absent from user.Channels are unlinked.
                result.CHANNEL.Clear();
                result.CHANNEL = context.CHANNEL.Where(ch => channelsGuids.Contains(ch.GUID)).ToList();

                context.SaveChanges();
                // Removing by the user's Guid evicts every entry whose key holds it, the FindChannels
                // list and this user's ExistChannel answers alike.
                _repositoryCache.Remove(user.Guid);
            }
        }

        /// <summary> Получить первого администратора </summary>
        /// <returns> Администратор </returns>
        public MarshalUser GetFirstAdmin()
        {
            const string cacheKey = "UserRepository_GetFirstAdmin";
            MarshalUser cacheResult;
            if (_repositoryCache.Get(cacheKey, out cacheResult, false))
            {
                return cacheResult;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                // The admin role Guid comes from the server node parameters and is matched
                // case-insensitively like the other role queries.
                var guid = ServerNodeParameters.Instance.CommonParameters.RoleAdmin.ToString().ToUpper();
                // With no ordering, which admin comes back when several users hold the role is
                // left to the database.
                USERS dbUser =
                    context.USERS.FirstOrDefault(
                        u => u.ROLES.Any(r => r.GUID.ToUpper() == guid));

                MarshalUser result = null;
                if (dbUser != null)
                {
                    var outUser = CreateMarshalEntity();
                    Update(outUser, dbUser, context);
                    result = outUser;
                }
                // A null result is cached too, so "no admin" is remembered just as an admin user
                // would be.
                _repositoryCache.Put(cacheKey, result, false);
                return result;
            }
        }

        /// <summary>Очистить таблицу</summary>
        public override void ClearTable()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var users = context.USERS.ToList();
                // Every user except the two whose GUID equals the configured UserAdmin and
                // StrazhGuid text is removed; the comparison is an exact string match against the
                // Guid.ToString() form.
                foreach (var u in users.Where(
                    u => u.GUID != ServerNodeParameters.Instance.CommonParameters.UserAdmin.ToString()
                        && u.GUID != ServerNodeParameters.Instance.CommonParameters.StrazhGuid.ToString()).ToList())
                {
                    // Links are cleared before the row is removed, and each removed GUID is
                    // evicted from the cache in turn.
                    BeforeRemove(u);
                    context.USERS.Remove(u);
                    _repositoryCache.Remove(u.GUID);
                }

                // One SaveChanges at the end commits all removals together.
                context.SaveChanges();
            }
        }

        /// <summary> Создать новую сущность </summary>
        protected override MarshalUser CreateMarshalEntity()
        {
            return new MarshalUser();
        }

        /// <summary> Получить ID записи </summary>
        /// <param name="dbEntity"> База данных </param>
        /// <returns> ID записи </returns>
        protected override int GetId(USERS dbEntity)
        {
            return dbEntity.ID;
        }

        /// <summary>Получить Guid записи </summary>
        /// <param name="dbEntity"> База данных </param>
        /// <returns> Guid записи </returns>
        protected override string GetGuid(USERS dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>Операции перед удалением</summary>
        protected override void BeforeRemove(USERS dbEntity)
        {
            // Empties the six relation collections of the user so that its link rows go with it
            // when the row itself is removed.
            dbEntity.AUTORUN_PREFERENCES.Clear();
            dbEntity.AUTORUN_PREFERENCES1.Clear();
            dbEntity.ROLES.Clear();
            dbEntity.CHANNEL.Clear();
            dbEntity.AUTOLOGIN_CLIENT.Clear();
            dbEntity.ALARM_TRIGGER_SOUND.Clear();
        }

        /// <summary> Обновить свойства сущности </summary>
        /// <param name="mEntity"> Сущность которую нужно обновить </param>
        /// <param name="dbEntity"> База данных с новыми данными </param>
        /// <param name="context"> Контекст </param>
        protected override void Update(MarshalUser mEntity, USERS dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID text is not a valid Guid.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Login = dbEntity.LOGIN;
            mEntity.Password = dbEntity.PASSWORD;
            mEntity.Date = dbEntity.DATETIME;
            mEntity.Comment = dbEntity.COMMENT;
        }

        /// <summary> Обновить запись в базе данных </summary>
        /// <param name="dbEntity"> База данных требующя обновления </param>
        /// <param name="mEntity"> Сущность с новыми свойствами </param>
        /// <param name="context"> Контекст </param>
        /// <param name="isCreating">Если создаем новый</param>
        protected override void Update(USERS dbEntity, MarshalUser mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // Copies the client values onto the row; the ID is obtained through GetDbId from the
            // Guid, not taken from the MarshalUser.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.LOGIN = mEntity.Login;
            dbEntity.PASSWORD = mEntity.Password;
            dbEntity.DATETIME = mEntity.Date;
            dbEntity.COMMENT = mEntity.Comment;

            var rolesGuids =
                mEntity.Roles.Select(g => g.ToString()).ToList();

            // Roles are replaced wholesale: every current link is dropped and the set is rebuilt
            // from the GUIDs in mEntity.Roles that exist in ROLES.
            dbEntity.ROLES.Clear();
            dbEntity.ROLES = context.ROLES.Where(r => rolesGuids.Contains(r.GUID)).ToList();

            var channelsGuids =
                mEntity.Channels.Select(g => g.ToString()).ToList();

            dbEntity.CHANNEL.Clear();
            var length = 0;
            // The number of 500-item batches is the channel count divided by 500 and rounded up,
            // for example 1201 channels give 1201 / 500 = 2 plus 1 for the remainder 201, so 3
            // batches of 500, 500 and 201; an empty list gives 0 batches and leaves the user with
            // no channels.
            if (channelsGuids.Count != 0)
            {
                length = (channelsGuids.Count % 500) > 0
                    ? (channelsGuids.Count / 500) + 1
                    : (channelsGuids.Count / 500);
            }
            // Splitting the GUID list keeps each database query to at most 500 GUIDs in its
            // Contains filter, however many channels the user has.
            var partsChannels = Enumerable.Range(0, length).Select(i => channelsGuids.Skip(i * 500).Take(500));
            var channels = new List<CHANNEL>();

            foreach (var partChannel in partsChannels)
            {
                var partChannels = context.CHANNEL.Where(
                            ch => partChannel.Contains(ch.GUID)).ToList();
                channels.AddRange(partChannels);
            }

            // Assigning the collected list replaces the channel set that was cleared above; GUIDs
            // with no matching CHANNEL row are dropped without error.
            dbEntity.CHANNEL = channels;
        }

        /// <summary> Обновить запись в базе данных </summary>
        /// <param name="mUser"> Пользователь клиента </param>
        /// <returns> Данные пользователя </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "context")]
        private USERS UpdateUser(MarshalUser mUser, USERS user)
        {

            user.ID = user.ID;
            user.GUID = mUser.Guid.ToString();
            user.LOGIN = mUser.Login;
            user.PASSWORD = mUser.Password;
            user.DATETIME = mUser.Date;
            user.COMMENT = mUser.Comment;
            user.CHANNEL.Clear();
            // The channels are loaded through a context of this method's own, which is disposed
            // before the row is returned.
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                var guids = mUser.Channels.Select(guid => guid.ToString()).ToList();
                user.CHANNEL = context.CHANNEL.Where(ch => guids.Contains(ch.GUID)).ToList();
            }
            return user;
        }
    }
}
