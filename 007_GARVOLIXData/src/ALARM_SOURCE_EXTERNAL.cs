/*
 * Links an alarm rule to an external source row; USER_ID is nullable, so the USERS reference may
 * be absent.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class ALARM_SOURCE_EXTERNAL
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_RULE_ID { get; set; }
        public Nullable<int> USER_ID { get; set; }
    
        public virtual ALARM_RULE ALARM_RULE { get; set; }
        public virtual USERS USERS { get; set; }
    }
}
