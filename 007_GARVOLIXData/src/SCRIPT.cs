/*
 * Named script entry belonging to one MARKER through MARKER_ID, with an optional timestamp.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class SCRIPT
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int MARKER_ID { get; set; }
        public string NAME { get; set; }
        public Nullable<System.DateTime> DATETIME { get; set; }
    
        public virtual MARKER MARKER { get; set; }
    }
}
