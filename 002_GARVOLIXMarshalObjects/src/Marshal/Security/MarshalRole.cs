using System;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// A role users are given; access rights are granted to roles.
    /// </summary>
    [Serializable]
    public class MarshalRole : MarshalObject
    {
        public string Name { get; set; }

        public string Comment { get; set; }
    }
}
