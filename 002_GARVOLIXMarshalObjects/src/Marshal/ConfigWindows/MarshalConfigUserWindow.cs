/*
 * Ties a user, a client workplace and a window layout together, each held both as a Guid and as an
 * object; the class does not keep the two in step.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.MarshalObjects.Marshal.ConfigWindows
{
    /// <summary>
    /// Which window layout a user gets on a client workplace.
    /// </summary>
    [Serializable]
    public class MarshalConfigUserWindow : MarshalObject
    {
        public Guid UserGuid { get; set; }

        public MarshalUser User { get; set; }

        public Guid ConfigClientGuid { get; set; }

        public MarshalConfigClient ConfigClient { get; set; }

        /// <summary>
        /// Setting ConfigWindow leaves this Guid unchanged, so both must be set.
        /// </summary>
        public Guid ConfigWindowGuid { get; set; }

        public MarshalConfigWindow ConfigWindow { get; set; }
    }
}
