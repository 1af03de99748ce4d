/*
 * Serves video files and archive fragments as streamed responses, as a contract separate from the
 * document-based Integration service. All four operations follow the same order: log the request,
 * start a stopwatch, echo Request and Session, check the session, set the call context, let
 * _serviceIntegration fill the response with a stream, then log the response and elapsed time.
 * Exceptions from the service call do not escape as faults; they become ErrorCode and
 * ErrorInformation on a response whose FileContent is Stream.Null. A stream returned on success
 * goes to AddStreamSendingFinishedHandler, which disposes it, and deletes the file behind it, once
 * WCF completes the operation.
 */
using System;
using System.ServiceModel;
using System.Diagnostics;
using System.Net.Security;
using System.ServiceModel.Security;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel.Dispatcher;
using System.Reflection;
using System.IO;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.Integration.Helpers;
using GARVOLIX.Integration.WCF;

namespace GARVOLIX.Integration
{
    public class IntegrationVideoStreaming : IntegrationBase, IIntegrationVideoStreaming
    {
        /// <summary>
        /// Получить видео файл
        /// </summary>
        /// <param name="documentStreamingIn">идентификатор</param>
        /// <returns>Видео файл</returns> 
        public VideoFileStreamingOut GetVideoFile(VideoFileStreamingIn documentStreamingIn)
        {
            // The request is logged before the session check, so rejected calls also leave a
            // trace.
            _loggerHelper.WriteLog(documentStreamingIn);            
            var l_stopwatch = new Stopwatch();
            l_stopwatch.Start();
            VideoFileStreamingOut l_response = new VideoFileStreamingOut();
            // Request and Session are copied first so that every return path, including a failed
            // session check, echoes them back.
            l_response.Request = documentStreamingIn.Request;
            l_response.Session = documentStreamingIn.Session;

            // Проверка сессии
            if (!IntegrationHelper.CheckSession(documentStreamingIn.Session, l_response))
            {
                // A rejected session returns before the try block, so no elapsed time is logged
                // and FileContent stays as the constructor left it.
                _loggerHelper.WriteLog(l_response);
                l_stopwatch.Stop();
                return l_response;
            }

            try
            {
                // Here the call context is keyed by the session id.
                SetContextDataHelper.Set(documentStreamingIn.Session);

                // The object passed into the service already holds an empty stream as its default
                // content.
                l_response.FileContent = System.IO.Stream.Null;

                // The service returns the response object to use from here on. If the call throws,
                // l_response still refers to the original object, and the catch blocks fill that
                // one in.
                l_response = _serviceIntegration.GetVideoFileStreaming(documentStreamingIn, l_response);
                                            
                // Success is code 0, with the text registered in MessageHolder for this response
                // type.
                l_response.ErrorCode = 0;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(l_response.GetType());
                // Registered only on success, once the final stream is known. The error paths
                // substitute Stream.Null, which needs no file cleanup.
                AddStreamSendingFinishedHandler(l_response.FileContent);
            }
            catch (IntegrationBaseException ex)
            {
                // Domain errors carry their own code. The text is looked up by that code, which
                // MessageHolder.GetMessage(int) converts to MessageEnum.MessageError.
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = ex.Code;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(ex.Code);
            }
            catch (Exception ex)
            {
                // Any other exception is reported as code 1000 with the raw exception message, and
                // the method name, session, message and stack trace are logged.
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = 1000;
                l_response.ErrorInformation = ex.Message;
                
                _loggerHelper.WriteLog(MethodBase.GetCurrentMethod().Name, documentStreamingIn.Session, ex.Message, ex.StackTrace);                
            }
            _loggerHelper.WriteLog(l_response);
            // Elapsed is read while the stopwatch is still running, so the logged time runs from
            // just after the request was logged up to this point, including logging the response.
            _loggerHelper.WriteLog(System.Reflection.MethodBase.GetCurrentMethod().Name, documentStreamingIn.Session, l_stopwatch.Elapsed);
            l_stopwatch.Stop();
            return l_response;
        }

        /// <summary>
        /// Получить видео файл по событию
        /// </summary>
        /// <param name="documentStreamingIn">идентификатор</param>
        /// <returns>Видео файл</returns> 
        public VideoFileStreamingByEventOut GetVideoFileByEvent(VideoFileStreamingByEventIn documentStreamingIn)
        {
            _loggerHelper.WriteLog(documentStreamingIn);
            var l_stopwatch = new Stopwatch();
            l_stopwatch.Start();
            VideoFileStreamingByEventOut l_response = new VideoFileStreamingByEventOut();
            l_response.Request = documentStreamingIn.Request;
            l_response.Session = documentStreamingIn.Session;

            // Проверка сессии
            if (!IntegrationHelper.CheckSession(documentStreamingIn.Session, l_response))
            {
                _loggerHelper.WriteLog(l_response);
                l_stopwatch.Stop();
                // Only this operation sets FileContent to Stream.Null on a rejected session; the
                // other three leave it unset on that path.
                l_response.FileContent = System.IO.Stream.Null;
                return l_response;
            }

            try
            {
                SetContextDataHelper.Set(documentStreamingIn.Session);

                l_response.FileContent = System.IO.Stream.Null;

                // Uses the same GetVideoFileStreaming name as GetVideoFile, resolved to the
                // overload that takes the by-event request and response types.
                l_response = _serviceIntegration.GetVideoFileStreaming(documentStreamingIn, l_response);

                l_response.ErrorCode = 0;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(l_response.GetType());
                AddStreamSendingFinishedHandler(l_response.FileContent);
            }
            catch (IntegrationBaseException ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = ex.Code;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(ex.Code);
            }
            catch (Exception ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = 1000;
                l_response.ErrorInformation = ex.Message;

                _loggerHelper.WriteLog(MethodBase.GetCurrentMethod().Name, documentStreamingIn.Session, ex.Message, ex.StackTrace);
            }
            _loggerHelper.WriteLog(l_response);
            _loggerHelper.WriteLog(System.Reflection.MethodBase.GetCurrentMethod().Name, documentStreamingIn.Session, l_stopwatch.Elapsed);
            l_stopwatch.Stop();
            return l_response;
        }

        /// <summary>
        /// Получить фрагмент видео архива с локального архива видеосервера
        /// </summary>
        /// <param name="documentIn">идентификатор</param>
        /// <returns>Видеофайл</returns>         
        public ChannelVideoFragmentStreamingFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(ChannelVideoFragmentStreamingFromLocalArchiveIn documentIn)
        {
            // Follows the same sequence as GetVideoFile, with the content produced by
            // GetChannelVideoFragmentStreamingFromLocalArchive.
            _loggerHelper.WriteLog(documentIn);
            Stopwatch l_stopwatch = new Stopwatch();

            l_stopwatch.Start();
            ChannelVideoFragmentStreamingFromLocalArchiveOut l_response = new ChannelVideoFragmentStreamingFromLocalArchiveOut()
            {
                Request = documentIn.Request,
                Session = documentIn.Session
            };

            //Проверка сессии
            if (!IntegrationHelper.CheckSession(documentIn.Session, l_response))
            {
                _loggerHelper.WriteLog(l_response);
                l_stopwatch.Stop();
                return l_response;
            }
            try
            {
                SetContextDataHelper.Set(documentIn.Session);
                l_response.FileContent = System.IO.Stream.Null;
                l_response = _serviceIntegration.GetChannelVideoFragmentStreamingFromLocalArchive(documentIn, l_response);
                l_response.ErrorCode = 0;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(l_response.GetType());
                AddStreamSendingFinishedHandler(l_response.FileContent);
            }
            catch (IntegrationBaseException ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = ex.Code;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(ex.Code);
            }
            catch (Exception ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = 1000;
                l_response.ErrorInformation = ex.Message;
                _loggerHelper.WriteLog(MethodBase.GetCurrentMethod().Name, documentIn.Session, ex.Message, ex.StackTrace);
            }
            _loggerHelper.WriteLog(l_response);

            _loggerHelper.WriteLog(System.Reflection.MethodBase.GetCurrentMethod().Name, documentIn.Session, l_stopwatch.Elapsed);
            l_stopwatch.Stop();
            return l_response;

        }

        /// <summary>
        /// Получить фрагмент видео архива с архива устройства
        /// </summary>
        /// <param name="documentIn">идентификатор</param>
        /// <returns>Видеофайл</returns>    
        public ChannelVideoFragmentStreamingFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentStreamingFromDeviceArchiveIn documentIn)
        {
            // Follows the same sequence again, with the content produced by
            // GetChannelVideoFragmentStreamingFromDeviceArchive.
            _loggerHelper.WriteLog(documentIn);
            var l_stopwatch = new Stopwatch();

            l_stopwatch.Start();
            ChannelVideoFragmentStreamingFromDeviceArchiveOut l_response = new ChannelVideoFragmentStreamingFromDeviceArchiveOut()
            {
                Request = documentIn.Request,
                Session = documentIn.Session
            };


            // Проверка сессии
            if (!IntegrationHelper.CheckSession(documentIn.Session, l_response))
            {
                _loggerHelper.WriteLog(l_response);
                l_stopwatch.Stop();
                return l_response;
            }
            try
            {
                SetContextDataHelper.Set(documentIn.Session);
                l_response.FileContent = System.IO.Stream.Null;

                l_response = _serviceIntegration.GetChannelVideoFragmentStreamingFromDeviceArchive(documentIn, l_response);

                l_response.ErrorCode = 0;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(l_response.GetType());
                AddStreamSendingFinishedHandler(l_response.FileContent);
            }
            catch (IntegrationBaseException ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = ex.Code;
                l_response.ErrorInformation = MessageHolder.Instance.GetMessage(ex.Code);
            }
            catch (Exception ex)
            {
                l_response.FileContent = System.IO.Stream.Null;
                l_response.ErrorCode = 1000;
                l_response.ErrorInformation = ex.Message;
                _loggerHelper.WriteLog(MethodBase.GetCurrentMethod().Name, documentIn.Session, ex.Message, ex.StackTrace);
            }
            _loggerHelper.WriteLog(l_response);

            _loggerHelper.WriteLog(System.Reflection.MethodBase.GetCurrentMethod().Name, documentIn.Session, l_stopwatch.Elapsed);
            l_stopwatch.Stop();
            return l_response;
        }

        /// <summary>
        /// Defers cleanup to OperationCompleted on the current OperationContext, which WCF raises
        /// after the reply has been sent, so the stream stays open while it is read out. It must be
        /// called while an operation is executing, because OperationContext.Current is used
        /// directly.
        /// </summary>
        private static void AddStreamSendingFinishedHandler(System.IO.Stream stream)
        {
            // add finalizer for incoming stream
            OperationContext operationContext = OperationContext.Current;
            operationContext.OperationCompleted += delegate (object sender, EventArgs args)
            {
                // A null stream is skipped. Stream.Null and any other stream that is not a
                // FileStream is only disposed.
                if (stream != null)
                {
                    var streamImp = stream as FileStream;
                    // The file name is captured before Dispose because it is still needed after
                    // the stream is closed.
                    var fileName = string.Empty;
                    if (streamImp != null)
                    {
                        fileName = streamImp.Name;
                    }
                    // close stream
                    stream.Dispose();
                    // Deletion comes after Dispose because the stream's open handle could
                    // otherwise block it. Any FileStream the service returns is removed from disk
                    // once sent.
                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
            };
        }
    }
}
