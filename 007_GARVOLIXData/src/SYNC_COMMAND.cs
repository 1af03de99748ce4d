/*
 * Row naming a table, an object id and a server, with creation and execution times, executed and
 * delete flags, error text and a TRANS_ID.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class SYNC_COMMAND
    {
        public long ID { get; set; }
        public string GUID { get; set; }
        public string SERVER_ID { get; set; }
        public string TABLE_NAME { get; set; }
        public string OBJECT_ID { get; set; }
        public short ISDELETEINDB { get; set; }
        public string USER { get; set; }
        public System.DateTime DATE_CREATE { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance holds default(DateTime) here until it is set.
        /// </summary>
        public System.DateTime DATE_EXECUTED { get; set; }
        public short IS_EXECUTED { get; set; }
        public string ERROR { get; set; }
        public string TRANS_ID { get; set; }
    }
}
