using System;

namespace GARVOLIX.MarshalObjects.Marshal.Settings
{
    /// <summary>
    /// The fixed Guids under which the single settings records are kept in the settings table.
    /// </summary>
    public static class EnumSettings
    {
        /// <summary>
        /// The identity of this server node.
        /// </summary>
        public static readonly Guid ServerId = new Guid("5b0e8a8e-2f64-4a3c-9d1e-6f1c2b7d3a01");

        /// <summary>
        /// How long and how many system log records are kept.
        /// </summary>
        public static readonly Guid SystemLogSettings = new Guid("5b0e8a8e-2f64-4a3c-9d1e-6f1c2b7d3a02");
    }
}
