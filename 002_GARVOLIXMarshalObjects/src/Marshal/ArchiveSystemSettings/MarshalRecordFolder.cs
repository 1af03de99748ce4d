/*
 * Describes one storage folder for recordings: its path, maximum size, accessibility, default flag
 * and IsDeleteOnDisk flag. Assigned channels are kept twice, as ChannelGuids and as Channel
 * objects, and nothing here keeps the two lists in step. The folder points back to its
 * MarshalArchiveSettings both by ArchiveSettingGuid and by reference, and those settings choose
 * their default folder through IsDefault.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
    [Serializable]
    public class MarshalRecordFolder : MarshalServerObject
    {
        #region constructors

        public MarshalRecordFolder(MarshalConfigServer server) : base(server) { }
        /// <summary>
        /// Passes a null server to the base, the same way MarshalArchiveSettings does.
        /// </summary>
        public MarshalRecordFolder() : base(null) { }

        #endregion

        #region fields

        private bool _isAccessible;
        /// <summary>
        /// The setter accepts any long, including zero or negative values.
        /// </summary>
        private long _maxSize;
        private string _path;
        private bool _isDefault;
        private List<Guid> _channelGuids = new List<Guid>();
        private List<MarshalChannel> _channels = new List<MarshalChannel>();
        private bool _isDeleteOnDisk;
        private Guid _archiveSettingGuid;
        /// <summary>
        /// When this is set and the settings also list this folder in RecordFolders, the two
        /// objects refer to each other, so any code walking the graph must not loop.
        /// </summary>
        private MarshalArchiveSettings _archiveSettings;

        #endregion

        #region properties

        /// <summary>
        /// If folder is no accessible - then all records that have
        /// folder link should be saved on another folder that has
        /// accessible = true
        /// </summary>
        public bool IsAccessible
        {
            get { return _isAccessible; }
            set { _isAccessible = value; }
        }

        public long MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public bool IsDefault
        {
            // Several folders may have this set; MarshalArchiveSettings.DefaultRecordFolder
            // returns only the first one in its list.
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        /// <summary>
        /// Загрузит из таблицы _recordFolderReferences
        /// </summary>
        public List<Guid> ChannelGuids
        {
            get { return _channelGuids; }
            set { _channelGuids = value; }
        }

        /// <summary>
        /// Загрузит из таблицы _recordFolderReferences
        /// </summary>
        public List<MarshalChannel> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        public bool IsDeleteOnDisk
        {
            get { return _isDeleteOnDisk; }
            set { _isDeleteOnDisk = value; }
        }

        public Guid ArchiveSettingGuid
        {
            get { return _archiveSettingGuid; }
            set { _archiveSettingGuid = value; }
        }

        public MarshalArchiveSettings ArchiveSettings
        {
            get { return _archiveSettings; }
            set { _archiveSettings = value; }
        }

        #endregion
    }
}
