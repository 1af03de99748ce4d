/*
 * Export task result whose typed value is an ExportServerProgressData. The constructors build that
 * payload from a file list, an error flag and a message, or build it empty, and all serialization
 * is left to BpResultData<RT>.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks.Export
{
	[Serializable]
	public class ExportServerTaskResult : BpResultData<ExportServerProgressData>
	{
		#region Конструкторы
		public ExportServerTaskResult (List<string> files, bool isError = false, string errorMessage = null)
			: base (new ExportServerProgressData (files, isError, errorMessage))
		{
		}

		/// <summary>
		/// Yields an empty, non-null Files list with IsError false and ErrorMessage null.
		/// </summary>
		public ExportServerTaskResult ()
			: base (new ExportServerProgressData ())
		{
		}

		// Используется при сериализации
		public ExportServerTaskResult (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}
		#endregion
	}
}
