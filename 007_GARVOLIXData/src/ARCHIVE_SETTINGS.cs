/*
 * Holds archive settings for one server: a day limit for stored files and the record folders,
 * which the constructor starts as an empty set.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ARCHIVE_SETTINGS
    {
        public ARCHIVE_SETTINGS()
        {
            this.RECORD_FOLDER = new HashSet<RECORD_FOLDER>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SERVER_ID { get; set; }
        public int FILE_STORE_DAYS_LIMIT { get; set; }
    
        public virtual CONFIG_SERVER CONFIG_SERVER { get; set; }
        public virtual ICollection<RECORD_FOLDER> RECORD_FOLDER { get; set; }
    }
}
