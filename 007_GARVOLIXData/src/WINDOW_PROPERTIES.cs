/*
 * Entity for a user's saved window layout: a position and size given as floats, plus a window
 * state, a monitor number and a window type. The row belongs to a user and may belong to a
 * surveillance grid.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class WINDOW_PROPERTIES
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        /// <summary>
        /// Nullable key: when null, the window belongs to no grid and the SURV_GRID navigation
        /// stays null.
        /// </summary>
        public Nullable<int> SURV_GRID_ID { get; set; }
        public int WINDOW_TYPE_ID { get; set; }
        public int USER_ID { get; set; }
        public float LEFT_POSITION { get; set; }
        public float TOP_POSITION { get; set; }
        public float WIDTH_POSITION { get; set; }
        public float HEIGHT_POSITION { get; set; }
        public int WINDOW_STATE { get; set; }
        public int MONITOR_NUMBER { get; set; }

        #region <auto_generated> - Do not modify
    
        public virtual SURV_GRID SURV_GRID { get; set; }
        /// <summary>
        /// Required link to the user who owns this layout, matching USER_ID.
        /// </summary>
        public virtual USERS USERS { get; set; }

        #endregion
    }
}
