/*
 * Holds the archive storage settings: the record folders, a limit in days on stored files, a list
 * of detached channels and the Guid of the config server they belong to. The base object gets a
 * null server, and the server is named only through ConfigServerGuid. DefaultRecordFolder is not
 * stored but is looked up in RecordFolders on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
    [Serializable]
    public class MarshalArchiveSettings : MarshalServerObject
    {
        #region constructors

        public MarshalArchiveSettings() : base(null) { }

        #endregion

        #region fields
        
        private List<MarshalRecordFolder> _recordFolders = new List<MarshalRecordFolder>();
        /// <summary>
        /// No range is enforced, so zero or negative values are stored as given.
        /// </summary>
        private int _fileStoreDaysLimit;       
        private List<MarshalChannel> _detachedChannels = new List<MarshalChannel>();
        private Guid _configServerGuid;

        #endregion

        #region properties

        public Guid ConfigServerGuid
        {
            get { return _configServerGuid; }
            set { _configServerGuid = value; }
        }

        public int FileStoreDaysLimit
        {
            get { return _fileStoreDaysLimit; }
            set { _fileStoreDaysLimit = value; }
        }      
        
        public MarshalRecordFolder DefaultRecordFolder
        {
            // Returns the first folder in list order whose IsDefault is set, or null when none is;
            // if several are flagged, the rest are ignored.
            get { return _recordFolders.FirstOrDefault(rf => rf.IsDefault); }
        }

        /// <summary>
        /// Загрузит из таблицы _recordsFolder
        /// </summary>
        public List<MarshalRecordFolder> RecordFolders
        {
            get { return _recordFolders; }
            set { _recordFolders = value; }
        }

        public List<MarshalChannel> DetachedChannels
        {
            get { return _detachedChannels; }
            set { _detachedChannels = value;}
        }

        #endregion
    }
}
