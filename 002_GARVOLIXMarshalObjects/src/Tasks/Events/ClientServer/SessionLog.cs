/*
 * Event carrying a server, a login name and a system log entry. SerializeInternal writes the
 * server, login and log entry before the EventDataBase data, and DeserializeInternal reads them
 * back in that order before calling the base.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

    [Serializable]
    public class SessionLog : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "SessionLog";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalConfigServer Server;
        public string Login;
        public MarshalSystemLog SystemLog;

        #endregion

        #region Constructors: Public

        public SessionLog(
            MarshalConfigServer server,
            string login,
            MarshalSystemLog systemLog)
            : base(ID)
        {
            Server = server;
            Login = login;
            SystemLog = systemLog;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            // The login sits between the two objects in the stream, so the reader must take it
            // second.
            bw.Write(Login);
            bw.WriteObject(SystemLog);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected SessionLog(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            Login = br.ReadString();
            SystemLog = br.ReadObject<MarshalSystemLog>();

            // The base data is read last, matching the write order.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
