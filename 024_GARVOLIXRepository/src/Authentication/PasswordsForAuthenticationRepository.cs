/*
 * Converts authentication password rows to MarshalDevicePassword objects and back for the
 * repository base, copying GUID, login and password each way and resolving the row ID from the
 * marshal object's GUID.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Authentication;
using GARVOLIX.Data;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Authentication
{
    public class PasswordsForAuthenticationRepository :
        RepositoryBase<PASSWORDS_FOR_AUTHENTICATION, MarshalDevicePassword>, IPasswordsForAuthenticationRepository
    {
        #region Overrides of RepositoryBase<PASSWORDS_FOR_AUTHENTICATION,MarshalDevicePassword>

        protected override MarshalDevicePassword CreateMarshalEntity()
        {
            // New marshal objects are tied to the server node held by the ServerNodeParameters
            // singleton.
            return new MarshalDevicePassword(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override int GetId(PASSWORDS_FOR_AUTHENTICATION dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(PASSWORDS_FOR_AUTHENTICATION dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalDevicePassword mEntity, PASSWORDS_FOR_AUTHENTICATION dbEntity,
            GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID text is not a valid GUID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Login = dbEntity.LOGIN;
            mEntity.Password = dbEntity.PASSWORD;
        }

        protected override void Update(PASSWORDS_FOR_AUTHENTICATION dbEntity, MarshalDevicePassword mEntity, GarvolixVmsManager context,
            bool isCreating = false)
        {
            // The marshal object carries no row ID, so the ID comes from GetDbId using its GUID.
            dbEntity.ID = GetDbId(mEntity.Guid);
            // ToString gives the hyphenated 36-character form.
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.LOGIN = mEntity.Login;
            dbEntity.PASSWORD = mEntity.Password;
        }

        /// <summary>
        /// No extra work is done before a row is removed.
        /// </summary>
        protected override void BeforeRemove(PASSWORDS_FOR_AUTHENTICATION dbEntity)
        {
        }

        #endregion
    }
}
