/*
 * Inspects each reply on the client after it arrives. When the reply is a fault whose detail
 * deserializes to an Exception, that exception is thrown instead of the usual fault handling. The
 * detail is read with NetDataContractSerializer, which the service's error handler also uses to
 * write it, and a binder limits the detail to exception, primitive and string types.
 */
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
                // A Message can be read only once, so it is buffered. One copy is consumed here,
                // and a fresh copy replaces reply so that later handling still sees an unread
                // message.
                MessageBuffer buffer = reply.CreateBufferedCopy(Int32.MaxValue);

                Message copy = buffer.CreateMessage();
                reply = buffer.CreateMessage();

                object detail = ReadFaultDetail(copy);

                Exception wcfEx = detail as Exception;

                if (wcfEx != null)
                {
                    // Keeps the server-side stack trace inside the exception, because the throw
                    // would otherwise reset it.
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
                    // Scans forward to the first element named detail in any letter case. The
                    // check is repeated after the loop because Read also stops at the end of the
                    // body without a match.
                    if (dicReader.NodeType == XmlNodeType.Element && dicReader.LocalName.ToLower() == "Detail".ToLower())
                        break;
                }

                if (dicReader.NodeType == XmlNodeType.Element && dicReader.LocalName.ToLower() == "Detail".ToLower())
                {
                    if (dicReader.Read())
                    {
                        var deserializer = new NetDataContractSerializer();
                        deserializer.Binder = new FaultDetailBinder();
                        try
                        {
                            return deserializer.ReadObject(dicReader);
                        }
                        catch (FileNotFoundException)
                        {
                            // A FileNotFoundException, raised when a named assembly cannot be
                            // loaded, makes the reply count as having no exception detail.
                            return null;
                        }
                    }
                }
            }

            return null;
        }

        private sealed class FaultDetailBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // "0" is the serializer's short name for mscorlib.
                Type type = Type.GetType(typeName + ", " + (assemblyName == "0" ? typeof(object).Assembly.FullName : assemblyName), true);
                // Arrays are judged by their element type, so a string array passes like a string.
                // ListDictionaryInternal is allowed because it backs Exception.Data.
                Type inner = type.IsArray ? type.GetElementType() : type;
                if (typeof(Exception).IsAssignableFrom(inner) || inner.IsPrimitive || inner == typeof(string)
                    || type.FullName.StartsWith("System.Collections.ListDictionaryInternal"))
                    return type;
                // ReadFaultDetail does not catch this exception, so it propagates out of
                // AfterReceiveReply.
                throw new SerializationException("Type not permitted in fault detail: " + type.FullName);
            }
        }
    }
}
