/*
 * Holds a user's three short flags for autorun and login choices; it declares two USERS references
 * but only one USER_ID key.
 */
namespace GARVOLIX.Data
{
    public partial class AUTORUN_PREFERENCES
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public short IS_AUTORUN_CHECKED { get; set; }
        public short IS_AUTOLOGIN_CHECKED { get; set; }
        public short IS_AUT_STREAMTOPRIMARY { get; set; }
        public int USER_ID { get; set; }
    
        public virtual USERS USERS { get; set; }
        public virtual USERS USERS1 { get; set; }
    }
}
