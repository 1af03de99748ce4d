/*
 * Client-side model of a channel's record settings (RecordStreamType, RecordingPacketSize,
 * RecordMode), tied to its channel by ChannelGuid. The marshal constructor copies values in
 * through Update, and CreateMarshal copies the same fields back out, so the two lists of fields
 * must stay in step. Equality and hashing use Guid only.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Client.Device
{
    public class clChannelRecordSettings : clObject
    {
        #region Public properties

        public Guid ChannelGuid { get; set; }
        public Int32 RecordStreamType { get; set; }
        public long RecordingPacketSize { get; set; }
        public RecordMode RecordMode { get; set; }
        #endregion

        #region Constructors

        public clChannelRecordSettings()
        {
            
        }

        public clChannelRecordSettings(MarshalChannelRecordSettings mChannelRecordSettings)
        {
            // Update is handed this, so the base Guid and state flags are taken from the marshal
            // together with the settings.
            Update(this, mChannelRecordSettings);
        }

        
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            //Check for null.
            clChannelRecordSettings cp = obj as clChannelRecordSettings;
            if (cp == null)
            {
                return false;
            }
            // Only Guid is compared; objects with different settings but the same Guid are equal.
            return Guid == cp.Guid;
        }

        public override int GetHashCode()
        {
            // Equal Guids give equal hashes for two objects of this type, which matches Equals;
            // the type's hash keeps other types with that Guid apart.
            return Guid.GetHashCode() ^ this.GetType().GetHashCode();
        }
        #endregion

        #region Private properties and methods

        /// <summary>
        /// Fills the object passed in, base Guid and IsCreated, IsEdited and IsDeleted flags first,
        /// then the settings; a null marshal would throw on the first read.
        /// </summary>
        private void Update(clChannelRecordSettings channelRecordSettings, MarshalChannelRecordSettings mChannelRecordSettings)
        {

            channelRecordSettings.Guid = mChannelRecordSettings.Guid;
            channelRecordSettings.IsCreated = mChannelRecordSettings.IsCreated;
            channelRecordSettings.IsEdited = mChannelRecordSettings.IsEdited;
            channelRecordSettings.IsDeleted = mChannelRecordSettings.IsDeleted;

            channelRecordSettings.ChannelGuid = mChannelRecordSettings.ChannelGuid;
            channelRecordSettings.RecordStreamType = mChannelRecordSettings.RecordStreamType;
            channelRecordSettings.RecordingPacketSize = mChannelRecordSettings.RecordingPacketSize;
            channelRecordSettings.RecordMode = mChannelRecordSettings.RecordMode;
        }

        
        #endregion

        #region IDatabaseConvert Members
        public MarshalChannelRecordSettings CreateMarshal()
        {
            MarshalChannelRecordSettings mChannelRecordSettings;
            // Mirrors Update field for field, so converting to the marshal and back leaves every
            // value unchanged.
            mChannelRecordSettings = new MarshalChannelRecordSettings{IsCreated = IsCreated,IsEdited = IsEdited,IsDeleted = IsDeleted,Guid = Guid,ChannelGuid = ChannelGuid,RecordStreamType = RecordStreamType,RecordingPacketSize = RecordingPacketSize,RecordMode = RecordMode};

            return mChannelRecordSettings;
        }

        #endregion

    }
}
