/*
 * Attaches the caller's context (machine name, user name and login) to outgoing WCF requests as a
 * serialized byte-array header, through the BeforeSendRequestInternal override of the base request
 * hook.
 */
namespace GARVOLIX.TaskClient.Core.Wcf
{
    using GARVOLIX.Task.Core.Wcf;
    using GARVOLIX.MarshalObjects;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class CustomRequest : CustomRequestBase
    {
        #region "Constructors"
        public CustomRequest() : base() { }
        #endregion

        #region "Methods"
        protected override object BeforeSendRequestInternal(ref Message request, IClientChannel channel)
        {
            #region "Создание заголовка запросов"
            MessageHeader<byte[]> contractHeader = new MessageHeader<byte[]>();
            contractHeader.Actor = "ClientContextData";

            string machineName = "unknown";
            string userName = "unknown";
            string userLogin = "unknown";
            // With no user context, all three values stay "unknown", so the header is still added
            // rather than skipped.
            if (ClientParameters.UserContext != null)
            {
                machineName = ClientParameters.UserContext.MachineName;
                userName = ClientParameters.UserContext.UserName;
                userLogin = ClientParameters.UserContext.UserLogin;
            }

            ContextData contextData = new ContextData(machineName, userName, userLogin);
            contractHeader.Content = contextData.SerializeInternal();//сериализуем объект в массив байтов
            // Converting to an untyped header under the header name and namespace lets it be added
            // to request.Headers, and the "ClientContextData" actor set above goes with it.
            MessageHeader typedHeader = contractHeader.GetUntypedHeader(hName, hNameSpace);
            request.Headers.Add(typedHeader);//прикрепляем заголовок к запросу
            #endregion


            // The returned value is the correlation state for the reply side, and null is passed
            // on because no state is tied to the request.
            object correlationState = null;//по факту нигде не используем
            return correlationState;
        }
        #endregion

    }
}
