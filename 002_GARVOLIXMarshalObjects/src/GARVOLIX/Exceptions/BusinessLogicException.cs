/*
 * Serializable base exception for business-logic errors; its constructors only forward the message
 * and the inner exception to Exception.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GARVOLIX.Exceptions
{
	[Serializable]
	public class BusinessLogicException : Exception
	{
		#region Constructors

		public BusinessLogicException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public BusinessLogicException(string message)
			: base(message)
		{
        }

        public BusinessLogicException()
		{
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Lets a serialization formatter rebuild the exception; the base restores its stored
		/// state.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		protected BusinessLogicException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
