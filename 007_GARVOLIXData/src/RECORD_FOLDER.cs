/*
 * Folder with a PATH and a long MAX_SIZE, tied to ARCHIVE_SETTINGS1 through ARCHIVE_SETTING_ID and
 * collecting the CHANNEL rows linked to it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class RECORD_FOLDER
    {
        public RECORD_FOLDER()
        {
            this.CHANNEL = new HashSet<CHANNEL>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ARCHIVE_SETTING_ID { get; set; }
        public string PATH { get; set; }
        /// <summary>
        /// A long, so sizes above 2,147,483,647 fit.
        /// </summary>
        public long MAX_SIZE { get; set; }
        public short IS_DEFAULT { get; set; }
    
        public virtual ICollection<CHANNEL> CHANNEL { get; set; }
        public virtual ARCHIVE_SETTINGS ARCHIVE_SETTINGS1 { get; set; }
    }
}
