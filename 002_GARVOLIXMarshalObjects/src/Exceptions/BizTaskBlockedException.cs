/*
 * Business-logic exception that carries only a message, for a task reported as blocked.
 */
using System;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Exceptions
{
    [Serializable]
    public class BizTaskBlockedException : BusinessLogicException
    {
        #region Constructors

        public BizTaskBlockedException(string message)
            : base(message)
        {
        }
        #endregion
    }
}
