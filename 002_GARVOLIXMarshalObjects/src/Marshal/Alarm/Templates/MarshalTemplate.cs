/*
 * Serializable alarm template with a name and a list of triggers. The list starts empty and can
 * hold any MarshalTriggerBase subtype, such as the alarm, record and open-window triggers.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates
{
    [Serializable]
    public class MarshalTemplate : MarshalObject
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private List<MarshalTriggerBase> _triggers = new List<MarshalTriggerBase>();
        
        public List<MarshalTriggerBase> Triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }
    }
}
