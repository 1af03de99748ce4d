/*
 * Reads the current caller's identity from the call context for code that needs the client name,
 * login or web-call flag. Every accessor goes through GetCallContextData, and each supplies its
 * own fallback when no data is available.
 */
using System;
using System.Runtime.Remoting.Messaging;
using GARVOLIX.MarshalObjects.Tasks;
namespace GARVOLIX.MarshalObjects.Utils

{
    public class ContextDataHelper
    {
        public const string ContextDataKey = "CallContextData";

        public static void GetClientContext(out string clientName, out string clientLogin)
        {
            var cc = GetCallContextData();
            if(cc != null)
            {
                clientLogin = cc.UserLogin;
                clientName = cc.UserName;
            }else
            {
                clientLogin = "";
                clientName = "";
            }
        }

        /// <summary>
        /// On the server side, or when no TaskDispatcher instance exists, the data comes from the
        /// CallContext slot. On the client side it is built from the dispatcher's ContextData. Any
        /// exception is swallowed and yields null.
        /// </summary>
        public static CallContextData GetCallContextData()
        {
            CallContextData callContext = null;

            try
            {
                if (TaskDispatcher.Instance == null || TaskDispatcher.Instance.IsServerSide)
                    callContext = CallContext.GetData(ContextDataKey) as CallContextData;
                else
                    callContext = new CallContextData(TaskDispatcher.Instance.GetContextData());

            }
            catch{}

            return callContext;
        }

        public static String GetClientName()
        {
            string result;

            var cc = GetCallContextData();
            if (cc != null)
            {
                result = cc.UserName;
            }
            else
            {
                result = "";
            }

            return result;
        }

        public static String GetClientLogin()
        {
            string result;
            var cc = GetCallContextData();
            if (cc != null)
            {
                result = cc.UserLogin;
            }
            else
            {
                // Without context data the login falls back to "admin", unlike GetClientName,
                // which falls back to an empty string.
                result = "admin";
            }

            return result;
        }

        public static bool IsWebCall
        {
            get
            {
                var contextData = GetCallContextData();

                return contextData != null && contextData.IsWebCall;
            }
        }
    }
}
