/*
 * Carries the caller's machine name, user name, login, web-call flag and UI culture name inside
 * the remoting call context. The public constructors pass values on to ContextData. The
 * serialization constructor rebuilds them from the keys that GetObjectData writes and tolerates
 * any missing key. Rebuilding has a side effect: a transmitted culture is applied to the
 * deserializing thread's CurrentUICulture, so the receiving side runs under the caller's UI
 * language.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Xml.Serialization;
using System.Runtime.Remoting.Messaging;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// Implementing ILogicalThreadAffinative makes remoting carry an instance stored in CallContext
    /// along with outgoing remote calls, which is why the type must be serializable.
    /// </summary>
    [Serializable]
    public class CallContextData :ContextData, ILogicalThreadAffinative
	{
        /// <summary>
		/// Создает объект <see cref="ContextData"/>
        /// </summary>
        public CallContextData()
            :base()
        {

        }

		/// <summary>
		/// Создает объект <see cref="ContextData"/> со следующими значениями полей:
		/// <para>
		/// значение имени <see cref="UserName"/> <paramref>userName</paramref> ,
		/// значение логина <see cref="UserLogin"/> <paramref>userLogin</paramref> ,
		/// значение значние имени компьютера <see cref="MachineName"/> <paramref>machineName</paramref>
		/// </para>
		/// </summary>
		public CallContextData(string machineName, string userName, string userLogin)
			: base(machineName, userName, userLogin)
		{
		}

        public CallContextData(string machineName, string userName, string userLogin, bool webCall)
            : base(machineName, userName, userLogin, webCall)
        {
        }

        /// <summary>
        /// Создает объект <see cref="ContextData"/> копированием значений полей объекта <paramref name="that"/>
        /// </summary>
        public CallContextData(ContextData that)
            : base(that)
        {

        }

        /// <summary>
        /// It does not chain to any ContextData serialization logic. Each value is read through
        /// TryGetValue, so a stream lacking a key yields null (false for IsWebCall) instead of
        /// failing. The key strings must match those written in GetObjectData.
        /// </summary>
        protected CallContextData(SerializationInfo info, StreamingContext context)
        {
            object temp = null;
            temp = TryGetValue("MachineName", typeof(string), info);
            MachineName = (temp != null) ? temp.ToString() : null;
            temp = TryGetValue("UserName", typeof(string), info);
            UserName = (temp != null) ? temp.ToString() : null;
            temp = TryGetValue("UserLogin", typeof(string), info);
            UserLogin = (temp != null) ? temp.ToString() : null;
            temp = TryGetValue("IsWebCall", typeof(bool), info);
            IsWebCall = ((temp != null) && (temp is bool)) ? (bool)temp : false;
            temp = TryGetValue("MessageCulture", typeof(string), info);
            var messageCulture = (temp != null) ? temp.ToString() : null;
            // устанавливаем новую культуру только если она была передана
            if (messageCulture != null)
            {
                // Example: a stream carrying "ru-RU" switches this thread's UI culture to ru-RU. A
                // culture name the CultureInfo constructor does not recognise makes it throw out
                // of deserialization.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(messageCulture);
                MessageCulture = messageCulture;
            }
            else
                MessageCulture = Thread.CurrentThread.CurrentUICulture.Name;
        }

        /// <summary>
        /// Any exception from GetValue, including the one for an absent key, becomes null, so
        /// callers cannot tell a missing key from a stored null.
        /// </summary>
        protected object TryGetValue(string keyName, Type fieldType, SerializationInfo info)
        {
            try
            {
                return info.GetValue(keyName, fieldType);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MachineName", MachineName);
            info.AddValue("UserName", UserName);
            info.AddValue("UserLogin", UserLogin);
            info.AddValue("IsWebCall", IsWebCall);
            info.AddValue("MessageCulture", MessageCulture);
        }
	}
}
