/*
 * Extends the user facade with fetching the first administrator user and attaching a set of
 * channels to a given user.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces
{
    internal interface IUserImp : IUserFacade
    {
        MarshalUser GetFirstAdmin();

        void AddChannelsToUser(MarshalUser user, IEnumerable<MarshalChannel> channels);
    }
}
