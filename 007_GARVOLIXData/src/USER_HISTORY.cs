/*
 * Entity for one login history row: a LAST_LOGGED timestamp tied to a user through USER_ID and the
 * USERS navigation.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class USER_HISTORY
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int USER_ID { get; set; }
        public System.DateTime LAST_LOGGED { get; set; }

        #region <auto_generated> - Do not modify
    
        /// <summary>
        /// Goes with USER_ID. If both are set, they should name the same user.
        /// </summary>
        public virtual USERS USERS { get; set; }

        #endregion
    }
}
