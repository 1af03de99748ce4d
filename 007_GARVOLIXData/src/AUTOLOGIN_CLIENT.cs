/*
 * Links a required server and client configuration to an optional user; USER_ID is nullable, so
 * USERS may be null.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class AUTOLOGIN_CLIENT
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SERVER_ID { get; set; }
        public int CONFIG_CLIENT_ID { get; set; }
        public Nullable<int> USER_ID { get; set; }
    
        public virtual CONFIG_CLIENT CONFIG_CLIENT { get; set; }
        public virtual CONFIG_SERVER CONFIG_SERVER { get; set; }
        public virtual USERS USERS { get; set; }
    }
}
