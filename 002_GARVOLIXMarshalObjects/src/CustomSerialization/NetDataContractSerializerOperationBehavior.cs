using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Takes the place of DataContractSerializerOperationBehavior on a WCF operation so that its
    /// parameters travel with full type information (NetDataContractSerializer): the same classes,
    /// including subclasses and ISerializable objects, arrive on the other side. DataSet and
    /// DataTable parameters go through <see cref="DataSetAndDataTableSerializer"/> as a compact
    /// byte block instead.
    /// </summary>
    public class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription _operation;

        public NetDataContractSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
            _operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            if (IsAdoNetType(type))
            {
                return new DataSetAndDataTableSerializer();
            }
            if (IsHeader(type))
            {
                return base.CreateSerializer(type, name, ns, knownTypes);
            }

            return new NetDataContractSerializer(name, ns);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            if (IsAdoNetType(type))
            {
                return new DataSetAndDataTableSerializer();
            }
            if (IsHeader(type))
            {
                return base.CreateSerializer(type, name, ns, knownTypes);
            }

            return new NetDataContractSerializer(name, ns);
        }

        /// <summary>
        /// Mono's WCF writes a message header without the type attributes NetDataContractSerializer reads back:
        /// a header goes as a plain data contract.
        /// </summary>
        bool IsHeader(Type type)
        {
            return _operation.Messages.Any(message => message.Headers.Any(header => header.Type == type));
        }

        static bool IsAdoNetType(Type type)
        {
            return typeof(DataSet).IsAssignableFrom(type) || typeof(DataTable).IsAssignableFrom(type);
        }
    }
}
