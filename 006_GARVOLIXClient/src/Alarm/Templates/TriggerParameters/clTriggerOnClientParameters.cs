/*
 * Holds the client targeting shared by triggers that run on client machines: an address list, a
 * login list and an all-logins flag. Subclasses run these base versions of Update and FillMarshal
 * first and then copy their own field, so the shared part always travels with them.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;

namespace GARVOLIX.Client.Alarm.Templates.TriggerParameters
{
    /// <summary>
    /// Parameters of a trigger run on clients (MarshalTriggerOnClientParameters): the client
    /// addresses and the logins (or all logins) it runs for.
    /// </summary>
    public abstract class clTriggerOnClientParameters : clTriggerParametersBase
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

        public bool IsAllLogin { get; set; }

        internal override void Update(MarshalTriggerParametersBase mParameters)
        {
            var mOnClient = (MarshalTriggerOnClientParameters)mParameters;
            // Copies into new lists so later edits on either side don't reach the other; a null
            // list from the marshal becomes an empty one.
            Ips = mOnClient.Ips != null ? mOnClient.Ips.ToList() : new List<string>();
            Logins = mOnClient.Logins != null ? mOnClient.Logins.ToList() : new List<string>();
            IsAllLogin = mOnClient.IsAllLogin;
        }

        internal override void FillMarshal(MarshalTriggerParametersBase mParameters)
        {
            var mOnClient = (MarshalTriggerOnClientParameters)mParameters;
            // Ips and Logins must not be null here, since ToList is called on them, even though
            // their setters accept null.
            mOnClient.Ips = Ips.ToList();
            mOnClient.Logins = Logins.ToList();
            mOnClient.IsAllLogin = IsAllLogin;
        }
    }
}
