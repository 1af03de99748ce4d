/*
 * Temporarily replaces the current thread's CallContext data and UI culture with those taken from
 * a given ContextData, and puts the previous ones back afterwards. Get constructs and starts in
 * one call. Start saves the old values before overwriting them, and Finish restores them only if
 * Start ran.
 */
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Globalization;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.MarshalObjects.Utils
{
    /// <summary>
    /// Сервис Юзернейм, Логин и ComputerName
    /// окружение CallContext нужно только для вызова удаленного HOST!!!
    /// </summary>
    public class CallContextService : MethodCallServiceBase
    {
        private CallContextData _oldContextData;
        private readonly ContextData _newContext;
        private CultureInfo _oldCultureInfo;

        public static CallContextService Get(ContextData context)
        {
            var cc = new CallContextService(context);
            cc.Start();
            return cc;
        }

        private CallContextService(ContextData context)
        {
            _newContext = context;
        }

        #region IMethodCallService<CallContext> Members

        public override void Start()
        {
            _oldCultureInfo = Thread.CurrentThread.CurrentUICulture;
            // Saved before the slot is overwritten. It may be null, in which case Finish writes
            // null back into the slot.
            _oldContextData = ContextDataHelper.GetCallContextData();
            var newContextData = new CallContextData(_newContext);
            // The slot name must stay equal to ContextDataHelper.ContextDataKey, the key
            // GetCallContextData reads.
            CallContext.SetData("CallContextData", newContextData);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(newContextData.MessageCulture);
            _isStarted = true;
        }

        public override void Finish()
        {
            if (_isStarted)
            {
                Thread.CurrentThread.CurrentUICulture = _oldCultureInfo;
                CallContext.SetData("CallContextData", _oldContextData);
            }
            _isFinished = true;
        }

        #endregion
    }
}
