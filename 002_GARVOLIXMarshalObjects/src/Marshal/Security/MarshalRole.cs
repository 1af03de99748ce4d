using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// A role users are given; access rights are granted to roles.
    /// </summary>
    [Serializable]
    public class MarshalRole : MarshalObject
    {
        private List<MarshalSecurityOperation> _operations = new List<MarshalSecurityOperation>();

        public string Name { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The operations the role allows.
        /// </summary>
        public List<MarshalSecurityOperation> Operations
        {
            get { return _operations; }
            set { _operations = value; }
        }
    }
}
