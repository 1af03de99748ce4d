/*
 * Request to stop a running alarm rule, identified by its Guid; no other payload is sent.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleStopExecutionIn : DocumentInBase
	{
		/// <summary>
		/// Идентификатор правила обработки тревн
		/// </summary>
		[DataMember]
		public Guid AlarmRuleGuid;
	}
}
