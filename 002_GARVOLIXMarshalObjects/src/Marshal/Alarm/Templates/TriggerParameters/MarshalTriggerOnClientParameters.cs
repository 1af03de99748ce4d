using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Parameters of a trigger that acts on client workplaces: on which workplaces (by address)
    /// and for which users (by login, or all of them).
    /// </summary>
    [Serializable]
    public abstract class MarshalTriggerOnClientParameters : MarshalTriggerParametersBase
    {
        private List<string> _ips = new List<string>();
        private List<string> _logins = new List<string>();

        public List<string> Ips
        {
            get { return _ips; }
            set { _ips = value; }
        }

        public List<string> Logins
        {
            get { return _logins; }
            set { _logins = value; }
        }

        /// <summary>
        /// Set when the trigger acts for every user, whatever Logins holds.
        /// </summary>
        public bool IsAllLogin { get; set; }
    }
}
