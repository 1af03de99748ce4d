/*
 * Checks the WCF pieces. One test shows which serializer the operation behavior picks for each
 * parameter type, using round trips through text XML. The other shows how the client message
 * inspector turns a fault's detail back into the server's exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using Xunit;

namespace GARVOLIX.Tests.MarshalObjects
{
    public class WcfSerializationTests
    {
        /// <summary>
        /// Writes value into a UTF-8 text XML stream, rewinds it and reads it back. MoveToContent
        /// skips to the first content node before ReadObject, and Max quotas stop reader limits
        /// from cutting off large payloads.
        /// </summary>
        static object RoundTrip(XmlObjectSerializer serializer, object value)
        {
            var ms = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateTextWriter(ms, System.Text.Encoding.UTF8, false))
            {
                // Disposing the writer before rewinding flushes its buffered output into ms.
                serializer.WriteObject(writer, value);
            }

            ms.Position = 0;
            using (var reader = XmlDictionaryReader.CreateTextReader(ms, XmlDictionaryReaderQuotas.Max))
            {
                reader.MoveToContent();
                return serializer.ReadObject(reader);
            }
        }

        [Fact]
        public void OperationBehaviorSendsDataTablesCompactAndOtherTypesWithTheirType()
        {
            // The behavior is built over a bare operation description, and only CreateSerializer
            // is used from it.
            var behavior = new NetDataContractSerializerOperationBehavior(new OperationDescription("Op", new ContractDescription("Contract")));

            var tableSerializer = behavior.CreateSerializer(typeof(DataTable), "t", "urn:test", new List<Type>());
            Assert.IsType<DataSetAndDataTableSerializer>(tableSerializer);
            var table = new DataTable("T");
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("one");
            var tableCopy = (DataTable)RoundTrip(tableSerializer, table);
            Assert.Equal("one", tableCopy.Rows[0]["Name"]);

            // The declared type is object, so the output must carry the runtime type for the copy
            // to come back as SynchronizationTask.
            var taskSerializer = behavior.CreateSerializer(typeof(object), "task", "urn:test", new List<Type>());
            var task = new SynchronizationTask("server-1", new List<string> { "s2" });
            var taskCopy = Assert.IsType<SynchronizationTask>(RoundTrip(taskSerializer, task));
            Assert.Equal(task.Id, taskCopy.Id);
            Assert.Equal(new List<string> { "s2" }, taskCopy.ServerIds);
        }

        /// <summary>
        /// Builds a SOAP 1.2 fault whose detail is serialized with NetDataContractSerializer and
        /// hands it to AfterReceiveReply as a received reply. The tests expect the inspector to
        /// throw.
        /// </summary>
        static void ReceiveFault(object detail)
        {
            var fault = Message.CreateMessage(MessageVersion.Soap12WSAddressing10,
                MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason("fault"), detail, new NetDataContractSerializer()), null);
            ((IClientMessageInspector)new ExceptionMarshallingMessageInspector()).AfterReceiveReply(ref fault, null);
        }

        [Fact]
        public void FaultDetailComesBackAsTheServersExceptionAndOtherTypesAreRefused()
        {
            var error = Assert.Throws<BusinessLogicAggregateException>(() =>
                ReceiveFault(new BusinessLogicAggregateException(new List<Exception> { new BusinessLogicException("name is empty") })));
            // The inner exceptions come back with their messages.
            Assert.Equal("name is empty", Assert.Single(error.InnerExceptions).Message);

            // A detail that isn't an exception is refused with SerializationException.
            Assert.Throws<SerializationException>(() => ReceiveFault(new List<string> { "not an error" }));
        }
    }
}
