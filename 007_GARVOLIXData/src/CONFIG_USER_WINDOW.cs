/*
 * Links one user to one window configuration under one client, storing the three foreign-key IDs
 * alongside the matching navigation properties.
 */
namespace GARVOLIX.Data
{
    public partial class CONFIG_USER_WINDOW
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int USER_ID { get; set; }
        public int CONFIG_CLIENT_ID { get; set; }
        public int CONFIG_WINDOW_ID { get; set; }
    
        public virtual CONFIG_CLIENT CONFIG_CLIENT { get; set; }
        public virtual CONFIG_WINDOW CONFIG_WINDOW { get; set; }
        public virtual USERS USERS { get; set; }
    }
}
