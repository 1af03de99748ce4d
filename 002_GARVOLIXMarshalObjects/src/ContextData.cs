using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// Клас, който съдържа допълнителна информация за контекста
    /// </summary>
    [Serializable]
    public class ContextData : ISerializable {
		/// <summary>
		/// User and session context that travels with each call; it is serialized by hand as one
		/// versioned byte array.
		/// </summary>
		private string machineName;
		private string userName;
		private string userLogin;
		private string messageCulture;
		private bool isWebCall;

		/// <summary>
		/// Бива наследено при клониране на BpContext
		/// </summary>
		public string MachineName
		{
			get { return machineName; }
			set { machineName = value; }
		}

		/// <summary>
		/// Бива наследено при клониране на BpContext
		/// </summary>
		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>
		/// Бива наследено при клониране на BpContext
		/// </summary>
		public string UserLogin
		{
			get { return userLogin; }
			set { userLogin = value; }
		}

		/// <summary>
		/// Не бива наследено при клониране на BpContext
		/// </summary>
		public string MessageCulture
		{
			get { return messageCulture; }
			set { messageCulture = value; }
		}

		/// <summary>
		/// Не бива наследено при клониране на BpContext
		/// </summary>
		public bool IsWebCall
		{
			get { return isWebCall; }
			set { isWebCall = value; }
		}

		private const string VersionMark_V0 = "V0";

		/// <summary>
		/// Конструктор
		/// </summary>
		public ContextData() {
		}

		/// <summary>
		/// Конструктор 
		/// </summary>
		/// <param name="machineName">Име на машината</param>
		/// <param name="userName">Потебителско име</param>
		/// <param name="userLogin">Потребителски лоигн</param>
		public ContextData(string machineName, string userName, string userLogin) {
			MachineName = machineName;
			UserName = userName;
			UserLogin = userLogin;
			// The culture is taken from the UI culture of the thread that builds the object.
			MessageCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
		}

		/// <summary>
		/// Конструктор 
		/// </summary>
		/// <param name="machineName">Име на машината</param>
		/// <param name="userName">Потебителско име</param>
		/// <param name="userLogin">Потребителски лоигн</param>
		/// <param name="isWebCall">Дали е заявка от WEB</param>
		public ContextData(string machineName, string userName, string userLogin, bool isWebCall) {
			MachineName = machineName;
			UserName = userName;
			UserLogin = userLogin;
			MessageCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
			IsWebCall = isWebCall;
		}

		/// <summary>
		/// Конструктор за копиране
		/// </summary>
		/// <param name="that">Обекта, от който копира</param>
		public ContextData(ContextData that) {
			IsWebCall = that.IsWebCall;
			MachineName = that.MachineName;
			MessageCulture = that.MessageCulture;
			UserLogin = that.UserLogin;
			UserName = that.UserName;
		}

		/// <summary>
		/// Serializes the object
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">Context</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			// All state goes into one "_" entry; the serialization constructor reads only this
			// entry back.
			info.AddValue("_", SerializeInternal());
		}

		/// <summary>
		/// Field order here must match DeserializeInternal exactly; change the version mark when it
		/// changes.
		/// </summary>
		public void SerializeInternal(CustomSerialization.CustomBinaryWriter bw) {
			bw.Write(VersionMark_V0);
			((BinaryWriter)bw).Write(IsWebCall);
			bw.Write(MachineName);
			bw.Write(MessageCulture);
			bw.Write(UserLogin);
			bw.Write(UserName);
		}

		/// <summary>
		/// The writer is disposed before ToArray so all buffered data reaches the stream.
		/// </summary>
		public byte[] SerializeInternal() {
			using (MemoryStream ms = new MemoryStream()) {
				using (var bw = new CustomSerialization.CustomBinaryWriter(ms)) {
					SerializeInternal(bw);
				}
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Десериализира обекта
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected ContextData(SerializationInfo info, StreamingContext context) {
			DeserializeInternal((Byte[])info.GetValue("_", typeof(Byte[])));
		}

		public void DeserializeInternal(CustomSerialization.CustomBinaryReader br) {
			String versionMark = br.ReadString();
			if (versionMark == VersionMark_V0) {
				IsWebCall = br.ReadBoolean();
				MachineName = br.ReadString();
				MessageCulture = br.ReadString();
				UserLogin = br.ReadString();
				UserName = br.ReadString();
			} else {
				// Any version mark other than V0 is rejected.
				throw new InvalidOperationException();
			}
		}

		public void DeserializeInternal(byte[] ba) {
			using (MemoryStream ms = new MemoryStream(ba)) {
				using (var br = new CustomSerialization.CustomBinaryReader(ms)) {
					DeserializeInternal(br);
				}
			}
		}
	}
}
