/*
 * Wraps a single integration call in a uniform envelope. It logs the incoming document and builds
 * a response of type V whose header echoes the request's session and request fields. It then
 * checks the session, sets the call context from that session, runs the supplied delegate and
 * fills the header message with a result code and text. Code 0 with the per-type success text
 * means success, an IntegrationBaseException maps to the text registered for its code, and any
 * other exception becomes code 1000 with the raw exception text. The response and the elapsed time
 * are logged before returning, but a failed session check returns early without logging the time.
 */
using System;
using System.Diagnostics;
using GARVOLIX.Integration.Holders;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationSupport;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.IntegrationSupport.Session;

namespace GARVOLIX.Integration.Helpers
{
    /// <summary>
    /// Содержит реализацию методов ActionHelper
    /// </summary>
    public class ActionHelper<T, V>
        where T : DocumentInBase, new()
        where V : DocumentOutBase, new()
    {
        private readonly LoggerHelper _loggerHelper = new LoggerHelper();

        /// <summary>
        /// Runs an action that only reads documentIn, so the response carries just the header.
        /// Passing isCheckSession as false skips the session lookup, but the context is still set
        /// from the session GUID; SetContextDataHelper leaves the context unchanged when no login
        /// comes back for it.
        /// </summary>
        public V Execute(T documentIn, Action<T> action, bool isCheckSession = true)
        {
            _loggerHelper.WriteLog(documentIn);
            var sw = new Stopwatch();
            sw.Start();

            var response = new V
            {
                Header = IntegrationHelper.CreateHeaderResponse(documentIn.Header)
            };

            // On failure CheckSession has already written ErrorSessionNotExist into the header, so
            // the response is returned as it is and the action never runs.
            if (isCheckSession == true && !IntegrationHelper.CheckSession(documentIn.Header.Session, response))
            {
                _loggerHelper.WriteLog(response);
                sw.Stop();

                return response;
            }

            try
            {
                // Stored before the action runs so that code it calls can read the caller's login
                // from CallContext.
                SetContextDataHelper.Set(documentIn.Header.Session);
                action.Invoke(documentIn);
                
                // Written after the action, replacing the code 0 message that CheckSession already
                // put there; the text is looked up by the response's runtime type.
                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                    Code = 0,
                    Information = MessageHolder.Instance.GetMessage(response.GetType()),
                };
            }
            catch (IntegrationBaseException exception)
            {
                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                   Code = exception.Code,
                   Information = MessageHolder.Instance.GetMessage(exception.Code)
                };
            }
            catch (Exception exception)
            {
                // Unexpected exceptions get the fixed code 1000, and only this path also logs the
                // stack trace.
                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                   Code = 1000,
                   Information = exception.Message
                };

                _loggerHelper.WriteLog(action.Method.Name, documentIn.Header.Session, exception.Message, exception.StackTrace);
            }

            _loggerHelper.WriteLog(response);
            _loggerHelper.WriteLog(action.Method.Name, documentIn.Header.Session, sw.Elapsed);
            sw.Stop();

            return response;
        }

        /// <summary>
        /// Same flow, except that func receives the prepared response and returns the one to send,
        /// so it may fill fields or hand back a new instance. The session is always checked in this
        /// overload.
        /// </summary>
        public V Execute(T documentIn, Func<T, V, V> func)
        {
            _loggerHelper.WriteLog(documentIn);
            var sw = new Stopwatch();
            sw.Start();

            var response = new V
            {
                Header = IntegrationHelper.CreateHeaderResponse(documentIn.Header)
            };

            if (!IntegrationHelper.CheckSession(documentIn.Header.Session, response))
            {
                _loggerHelper.WriteLog(response);
                sw.Stop();

                return response;
            }

            try
            {
                SetContextDataHelper.Set(documentIn.Header.Session);
                // The returned object replaces response, and the header message below is written
                // onto it.
                response = func.Invoke(documentIn, response);

                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                    Code = 0,
                    Information = MessageHolder.Instance.GetMessage(response.GetType()),
                };
            }
            catch (IntegrationBaseException exception)
            {
                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                    Code = exception.Code,
                    Information = MessageHolder.Instance.GetMessage(exception.Code)
                };
            }
            catch (Exception exception)
            {
                response.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                    Code = 1000,
                    Information = exception.Message
                };

                _loggerHelper.WriteLog(func.Method.Name, documentIn.Header.Session, exception.Message, exception.StackTrace);
            }

            _loggerHelper.WriteLog(response);
            _loggerHelper.WriteLog(func.Method.Name, documentIn.Header.Session, sw.Elapsed);
            sw.Stop();

            return response;
        }
    }
}
