/*
 * Business-logic exception whose message is built from localized resource formats that describe a
 * type mismatch during deserialization.
 */
using System;
using GARVOLIX.Exceptions;

namespace GARVOLIX.Exceptions
{
    [Serializable]
    public class DeserializeVersionException : BusinessLogicException
    {
        #region Constructors

        private static string GenerateMessage(Type exactType, Type deserializingType, string versionMark)
        {
            // One of four formats is chosen by two tests: whether versionMark is null or empty,
            // and whether both types are the same. For example, equal types with a null
            // versionMark use DveSimpleMessageVersionNotSet with only exactType.FullName.
            // Different types with a mark use DveComplexMessage with both full names and the mark.
            if (string.IsNullOrEmpty(versionMark))
            {
                return (exactType == deserializingType)
                           ? string.Format(
                               MarshalObjects.Exceptions.ExceptionsResources.DveSimpleMessageVersionNotSet, 
                               exactType.FullName)
                           : string.Format(
                               MarshalObjects.Exceptions.ExceptionsResources.DveComplexMessageVersionNotSet, 
                               exactType.FullName, deserializingType.FullName);

            }

            return (exactType == deserializingType)
                       ? string.Format(MarshalObjects.Exceptions.ExceptionsResources.DveSimpleMessage, exactType.FullName, versionMark)
                       : string.Format(MarshalObjects.Exceptions.ExceptionsResources.DveComplexMessage, exactType.FullName, deserializingType.FullName, versionMark);
        }

        public DeserializeVersionException(Type exactType, Type deserializingType, string versionMark)
            : base(GenerateMessage(exactType, deserializingType, versionMark))
        {
        }
        #endregion
    }
}
