using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal
{
    /// <summary>
    /// A data object that belongs to one server of the system.
    /// </summary>
    [Serializable]
    public abstract class MarshalServerObject : MarshalObject
    {
        private MarshalConfigServer _server;

        protected MarshalServerObject(MarshalConfigServer server)
        {
            _server = server;
        }

        public MarshalConfigServer Server
        {
            get { return _server; }
            set { _server = value; }
        }
    }
}
