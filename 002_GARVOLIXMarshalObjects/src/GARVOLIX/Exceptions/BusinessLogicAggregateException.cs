/*
 * Serializable AggregateException subtype for business-logic failures. Its constructors forward a
 * message, an inner exception or a sequence of exceptions to AggregateException.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GARVOLIX.Exceptions
{
	[Serializable]
	public class BusinessLogicAggregateException : AggregateException
	{
		#region Constructors

		public BusinessLogicAggregateException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public BusinessLogicAggregateException(string message) : base(message)
		{
		}

		public BusinessLogicAggregateException(IEnumerable<Exception> message) : base (message)
		{
		}

		public BusinessLogicAggregateException()
		{
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Deserialization constructor used when the exception is rebuilt from serialized data; it
		/// only forwards to the base.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		protected BusinessLogicAggregateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion
	}
}
