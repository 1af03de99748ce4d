using System;
using System.Collections.Generic;
using System.Data;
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
        public NetDataContractSerializerOperationBehavior(OperationDescription operation)
            : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            if (IsAdoNetType(type))
            {
                return new DataSetAndDataTableSerializer();
            }

            return new NetDataContractSerializer(name, ns);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            if (IsAdoNetType(type))
            {
                return new DataSetAndDataTableSerializer();
            }

            return new NetDataContractSerializer(name, ns);
        }

        static bool IsAdoNetType(Type type)
        {
            return typeof(DataSet).IsAssignableFrom(type) || typeof(DataTable).IsAssignableFrom(type);
        }
    }
}
