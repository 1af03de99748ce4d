using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.ConfigWindows
{
    /// <summary>
    /// A named layout of the operator's monitors: which surveillance grid each monitor shows.
    /// </summary>
    [Serializable]
    public class MarshalConfigWindow : MarshalObject
    {
        private List<MarshalConfigWindowMonitor> _monitors = new List<MarshalConfigWindowMonitor>();

        public string Name { get; set; }

        public List<MarshalConfigWindowMonitor> Monitors
        {
            get { return _monitors; }
            set { _monitors = value; }
        }
    }
}
