/*
 * Keeps one process-wide list of services to host, each pairing a service type with a contract
 * interface, a name and a WCF transfer mode. A caller registers either a Type or a type name; the
 * name is resolved to a Type first, and both overloads then pass through the same validation
 * before the entry is appended. GetEnumerator lets callers walk the registrations with foreach, in
 * the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.IntegrationInterface;

namespace GARVOLIX.Integration
{
    public class ServiceHolder
    {
        /// <summary>
        /// The constructor is private, so this field is the only instance, and every caller
        /// registers into and reads from the same list.
        /// </summary>
        public static readonly ServiceHolder Instance = new ServiceHolder();

        /// <summary>
        /// Entries are appended and never removed, and duplicate names or types are accepted
        /// without any check.
        /// </summary>
        private List<Item> _collection = new List<Item>();

        private ServiceHolder()
        {
        }

        public void Add(Type service, Type contract, string name,
                                                    TransferMode transferMode = TransferMode.Buffered)
        {
            Validate(service, contract);
            _collection.Add(new Item(service, contract, name, transferMode));
        }

        public void Add(string serviceTypeName, Type contract, string name, TransferMode transferMode = TransferMode.Buffered)
        {
            // The single-argument Type.GetType returns null rather than throwing when the type is
            // not found, and a name that is not assembly-qualified is looked up only in the
            // calling assembly and mscorlib.
            Type type = Type.GetType(serviceTypeName);
            if(type == null)
            {
                throw new ApplicationException(
                    string.Format(Resource.WCFRegisterTypeLoadingFailedFormat, serviceTypeName));
            }
            Add(type, contract, name, transferMode);
        }

        /// <summary>
        /// Only null arguments and a non-interface contract are rejected; it does not check that
        /// the service type implements the contract.
        /// </summary>
        private static void Validate(Type service, Type contract)
        {
            if (service == null || contract == null)
            {
                throw new ArgumentException(Resource.WCFParamsNotExist);
            }

            if (!contract.IsInterface)
            {
                throw new ArgumentException(string.Format(Resource.ContractNotInterfaceFormat, contract.FullName));
            }
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach to work, even though the class does not
        /// implement IEnumerable.
        /// </summary>
        public IEnumerator<Item> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        #region Nested type: Item

        /// <summary>
        /// This is an immutable record of one registration, read by the host starter.
        /// </summary>
        public class Item
        {
            public readonly Type ContractType;
            public readonly TransferMode DataTransferMode;
            public readonly string ServiceName;
            public readonly Type ServiceType;

            public Item(Type serviceType, Type contractType, string serviceName, TransferMode dataTransferMode)
            {
                ServiceType = serviceType;
                ContractType = contractType;
                ServiceName = serviceName;
                DataTransferMode = dataTransferMode;
            }
        }

        #endregion
    }
}
