using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;

using GARVOLIX.MarshalObjects.Wcf;

namespace GARVOLIX.MarshalObjects.WCF
{
    public class ExceptionMarshallingMessageInspector : IClientMessageInspector
    {
        void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply.IsFault)
            {
                MessageBuffer buffer = reply.CreateBufferedCopy(Int32.MaxValue);

                Message copy = buffer.CreateMessage();
                reply = buffer.CreateMessage();

                object detail = ReadFaultDetail(copy);

                Exception wcfEx = detail as Exception;

                if (wcfEx != null)
                {
                    ExceptionHelper.PreserveStackTrace(wcfEx);
                    throw wcfEx;
                }
            }
        }

        object IClientMessageInspector.BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        private static object ReadFaultDetail(Message reply)
        {
            using (XmlDictionaryReader dicReader = reply.GetReaderAtBodyContents())
            {
                while (dicReader.Read())
                {
                    if (dicReader.NodeType == XmlNodeType.Element && dicReader.LocalName.ToLower() == "Detail".ToLower())
                        break;
                }

                if (dicReader.NodeType == XmlNodeType.Element && dicReader.LocalName.ToLower() == "Detail".ToLower())
                {
                    if (dicReader.Read())
                    {
                        var deserializer = new NetDataContractSerializer();
                        try
                        {
                            return deserializer.ReadObject(dicReader);
                        }
                        catch (FileNotFoundException)
                        {
                            return null;
                        }
                    }
                }
            }

            return null;
        }
    }
}
