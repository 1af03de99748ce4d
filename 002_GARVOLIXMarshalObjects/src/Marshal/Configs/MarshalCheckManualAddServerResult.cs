using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// Answer to a check of a server to be added by hand: whether it may be added, the server as
    /// it answered, and why not when it may not.
    /// </summary>
    [Serializable]
    public class MarshalCheckManualAddServerResult
    {
        public MarshalCheckManualAddServerResult(bool isSuccess, MarshalConfigServer server, string message)
        {
            IsSuccess = isSuccess;
            Server = server;
            Message = message;
        }

        public bool IsSuccess { get; private set; }

        public MarshalConfigServer Server { get; private set; }

        public string Message { get; private set; }
    }
}
