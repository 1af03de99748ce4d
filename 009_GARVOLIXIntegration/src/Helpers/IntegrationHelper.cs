/*
 * Supplies the session checks and response header setup used by ActionHelper. CreateHeaderResponse
 * copies the session and request identifiers from the request header into a new response header
 * with an empty message. Each CheckSession overload asks the shared session client whether the
 * GUID names a live session. It then writes either the ErrorSessionNotExist code and text, or code
 * 0 with the success text for the result's runtime type, and returns the same outcome as a bool.
 * The DocumentOutBase overload writes into the header, while the streaming overloads write into
 * ErrorCode and ErrorInformation on the result itself.
 */
using System;
using GARVOLIX.Integration.Holders;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationSupport.Session;

namespace GARVOLIX.Integration.Helpers
{
    /// <summary>
    /// Содержит реализацию методов поддержки интеграционной службы
    /// </summary>
    public class IntegrationHelper
    {
        /// <summary>
        /// Read once when the type is initialized and shared by all CheckSession overloads.
        /// </summary>
        private static readonly ISessionClient _sessionClient = SessionClient.Instance;

        /// <summary>
        /// Создает структуру заголовка ответного сообщения
        /// </summary>
        /// <param name="headerRequest"></param>
        /// <returns></returns>
        public static HeaderResponse CreateHeaderResponse(HeaderRequest headerRequest)
        {
            // The empty message keeps HeaderResponseMessage non-null until a session check or the
            // call outcome replaces it.
            return new HeaderResponse
            {
                Session = headerRequest.Session,
                Request = headerRequest.Request,
                HeaderResponseMessage = new HeaderResponseMessage()
            };
        }

        /// <summary>
        /// Проверяет сессию
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="result"></param>
        public static Boolean CheckSession(Guid guid, DocumentOutBase result)
        {
            // A missing header is replaced with an empty one so the message can be written; in
            // that case Session and Request stay unset.
            if (result.Header == null)
            {
                result.Header = new HeaderResponse();
            }

            if (!_sessionClient.HasSession(guid))
            {
                result.Header.HeaderResponseMessage = new HeaderResponseMessage
                {
                    Code = (int)MessageEnum.MessageError.ErrorSessionNotExist,
                    Information = MessageHolder.Instance.GetMessage((MessageEnum.MessageError.ErrorSessionNotExist))
                };

                return false;
            }

            // The success text is looked up by the result's concrete type, so each subclass of
            // DocumentOutBase gets its own registered text.
            result.Header.HeaderResponseMessage = new HeaderResponseMessage
            {
                Code = 0,
                Information = MessageHolder.Instance.GetMessage(result.GetType())
            };

            return true;
        }

        /// <summary>
        /// Проверяет сессию
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="result"></param>
        public static Boolean CheckSession(Guid guid, VideoFileStreamingOut result)
        {
            // Streaming outputs report their status through their own ErrorCode and
            // ErrorInformation fields rather than through a header.
            if (!_sessionClient.HasSession(guid))
            {
                result.ErrorCode = (int)MessageEnum.MessageError.ErrorSessionNotExist;
                result.ErrorInformation = MessageHolder.Instance.GetMessage((MessageEnum.MessageError.ErrorSessionNotExist));
                return false;
            }

            result.ErrorCode = 0;
            result.ErrorInformation = MessageHolder.Instance.GetMessage(result.GetType());

            return true;
        }

        /// <summary>
        /// Проверяет сессию
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="result"></param>
        public static Boolean CheckSession(Guid guid, VideoFileStreamingByEventOut result)
        {
            if (!_sessionClient.HasSession(guid))
            {
                result.ErrorCode = (int)MessageEnum.MessageError.ErrorSessionNotExist;
                result.ErrorInformation = MessageHolder.Instance.GetMessage((MessageEnum.MessageError.ErrorSessionNotExist));
                return false;
            }

            result.ErrorCode = 0;
            result.ErrorInformation = MessageHolder.Instance.GetMessage(result.GetType());

            return true;
        }

        /// <summary>
        /// Проверяет сессию
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="result"></param>
        public static Boolean CheckSession(Guid guid, ChannelVideoFragmentStreamingFromArchiveBaseOut result)
        {
            if (!_sessionClient.HasSession(guid))
            {
                result.ErrorCode = (int)MessageEnum.MessageError.ErrorSessionNotExist;
                result.ErrorInformation = MessageHolder.Instance.GetMessage((MessageEnum.MessageError.ErrorSessionNotExist));
                return false;
            }

            result.ErrorCode = 0;
            result.ErrorInformation = MessageHolder.Instance.GetMessage(result.GetType());

            return true;
        }
    }
}
