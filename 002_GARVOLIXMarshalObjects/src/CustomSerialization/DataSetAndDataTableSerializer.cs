/*
 * Carries DataSet and DataTable objects through XML-based serialization as a single
 * "serializedobject" element. The element's "type" attribute names the kind, and its text is the
 * BinHex of bytes produced by AdoNetHelper. WriteObject writes the start element, then the
 * attribute and content, then the end element. ReadObject reads the attribute back, creates an
 * empty DataSet or DataTable and passes it with the decoded bytes to the matching AdoNetHelper
 * deserializer. The four type strings must match between the writing and reading sides.
 */
using System.Runtime.Serialization;
using System;
using System.Xml;
using System.Data;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    public class DataSetAndDataTableSerializer : XmlObjectSerializer
    {
        /// <summary>
        /// Typed variants also start from a plain DataSet or DataTable; any other name throws.
        /// </summary>
        private object CreateNewInstance(string type)
        {
            if (type == "DataSet" || type == "TypedDataSet")
                return new DataSet();
            else if (type == "DataTable" || type == "TypedDataTable")
                return new DataTable();
            else
                throw new InvalidOperationException("Not a supported Ado.Net object");
        }

        public override bool IsStartObject(XmlDictionaryReader reader)
        {
            // Returns true without inspecting the reader.
            return true;
        }

        public override object ReadObject(XmlDictionaryReader reader, bool verifyObjectName)
        {
            string type = reader.GetAttribute("type");

            // A null graph is written with no type attribute, so reading that element back returns
            // null here instead of throwing.
            if (string.IsNullOrEmpty(type)) return null;

            object input = CreateNewInstance(type);
            byte[] buffer;

            try
            {
                // Reads the element's whole content as BinHex and moves the reader past it.
                buffer = reader.ReadElementContentAsBinHex();
            }
            catch (XmlException)
            {
                // The ADO.NET object contained a null Stream PropertyValue, the object was
                // probably trying to serialize in Read mode but the DataTable or DataSet
                // wasn't filled with data
                throw new Exception("ADONETSerializationError");
            }

            if (type == "DataSet")
                return AdoNetHelper.DeserializeDataSet(input as DataSet, buffer);
            else if (type == "DataTable")
                return AdoNetHelper.DeserializeDataTable(input as DataTable, buffer);
            else if (type == "TypedDataSet")
                return AdoNetHelper.DeserializeTypedDataSet(input as DataSet, buffer);
            else if (type == "TypedDataTable")
                return AdoNetHelper.DeserializeTypedDataTable(input as DataTable, buffer);
            else
                throw new InvalidOperationException("Not a supported Ado.Net object");
        }

        public override void WriteStartObject(XmlDictionaryWriter writer, object graph)
        {
            writer.WriteStartElement("serializedobject");
        }

        public override void WriteObjectContent(XmlDictionaryWriter writer, object graph)
        {
            if (graph == null) return;

            byte[] buffer = null;

            // The exact type checks come first, so a plain DataSet or DataTable is tagged as
            // untyped and the later "is" tests catch only derived classes. Moving those "is" tests
            // earlier would send plain objects down the typed path. Graphs marked
            // IModifiedTypedDataSet are tagged "DataSet" and take the untyped path.
            if (graph.GetType() == typeof(DataSet) || graph is IModifiedTypedDataSet)
            {
                // The attribute has to be written before WriteBinHex below, while the writer is
                // still positioned on the start element.
                writer.WriteAttributeString("type", "DataSet");
                buffer = AdoNetHelper.SerializeDataSet(graph as DataSet);
            }
            else if (graph.GetType() == typeof(DataTable))
            {
                writer.WriteAttributeString("type", "DataTable");
                buffer = AdoNetHelper.SerializeDataTable(graph as DataTable);
            }
            else if (graph is DataSet)
            {
                writer.WriteAttributeString("type", "TypedDataSet");
                buffer = AdoNetHelper.SerializeTypedDataSet(graph as DataSet);
            }
            else if (graph is DataTable)
            {
                writer.WriteAttributeString("type", "TypedDataTable");
                buffer = AdoNetHelper.SerializeTypedDataTable(graph as DataTable);
            }
            else
            {
                throw new InvalidOperationException("Not a supported Ado.Net object");
            }

            // For example, a 3-byte buffer becomes six hex characters of element text.
            writer.WriteBinHex(buffer, 0, buffer.Length);
        }

        public override void WriteEndObject(XmlDictionaryWriter writer)
        {
            writer.WriteEndElement();
        }

        public override void WriteObject(XmlDictionaryWriter writer, object graph)
        {
            try
            {
                // These calls must run in this order to produce a balanced element; for a null
                // graph only an empty element is written.
                WriteStartObject(writer, graph);
                WriteObjectContent(writer, graph);
                WriteEndObject(writer);
            }
            catch (Exception)
            {
                // Disconnected channels return responses with a return value of null or throw an exception.
                // Null values are skipped in WriteObjectContent; exceptions are passed on to the caller.
                throw;
            }
        }
    }
}
