/*
 * Singleton registry that maps request type ids to BpRequestData subclasses and creates an empty
 * payload object for a given id.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    #region Using directives

    using System;

    using GARVOLIX.MarshalObjects.Exceptions;

    #endregion

    public class BpRequestDataHolder : GenericSimpleHolder<String, Type>
    {
        private BpRequestDataHolder()
            : base(false, true)
        {
        }

        #region Properties: Public

        public static readonly BpRequestDataHolder Instance = new BpRequestDataHolder();

        #endregion

        #region Methods: Public

        public void RegisterData(String requestTypeId, Type requestDataType)
        {
            // An empty id, a null type, or a type that does not derive from BpRequestData is
            // refused with InvalidOperationException. BpRequestData itself is refused too, because
            // IsSubclassOf is false for the same type.
            if (String.IsNullOrEmpty(requestTypeId)
                || requestDataType == null
                || !requestDataType.IsSubclassOf(typeof(BpRequestData)))
            {
                throw new InvalidOperationException(String.Format(
                    ExceptionsResources.HolderCannotAddElement,
                    requestTypeId,
                    GetType()));
            }

            SetValue(requestTypeId, requestDataType);
        }

        public BpRequestData GetInstance(string requestTypeId)
        {
            Type requestType = GetValue(requestTypeId);

            if (requestType == null)
            {
                return null;
            }

            // Activator.CreateInstance needs a public parameterless constructor on the registered
            // type.
            return Activator.CreateInstance(requestType) as BpRequestData;
        }
        #endregion
    }
}
