/*
 * Execute request carrying the rule Guid, the external event Guid and message, plus an integer
 * Timeout for the run.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleExecuteWithTimeoutIn : DocumentInBase
	{
		[DataMember]
		public Guid AlarmRuleGuid;

		[DataMember]
		public Guid ExternalEventGuid;

		[DataMember]
		public string ExternalEventMessage;

		[DataMember]
		public int Timeout;
	}
}
