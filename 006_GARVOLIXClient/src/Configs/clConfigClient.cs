/*
 * Maps a workplace between its marshal form and the client object. The constructor copies the
 * guid, the created, edited and deleted flags, the system guid and the address, and CreateMarshal
 * builds a new marshal object from the same fields. The address stays a string and is not checked.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// A workplace (client computer) of the configuration system, known by its address.
    /// </summary>
    public class clConfigClient : clObject
    {
        public Guid ConfigSystemGuid { get; set; }
        public string IP { get; set; }

        public clConfigClient(MarshalConfigClient mConfigClient)
        {
            Guid = mConfigClient.Guid;
            IsCreated = mConfigClient.IsCreated;
            IsEdited = mConfigClient.IsEdited;
            IsDeleted = mConfigClient.IsDeleted;
            ConfigSystemGuid = mConfigClient.ConfigSystemGuid;
            IP = mConfigClient.IP;
        }

        public MarshalConfigClient CreateMarshal()
        {
            return new MarshalConfigClient
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           ConfigSystemGuid = ConfigSystemGuid,
                           IP = IP
                       };
        }
    }
}
