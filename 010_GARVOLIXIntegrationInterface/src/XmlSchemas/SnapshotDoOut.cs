/*
 * Response to a snapshot request, with a Guid field beside the header.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class SnapshotDoOut : DocumentOutBase
	{
		public Guid Guid;
	}
}
