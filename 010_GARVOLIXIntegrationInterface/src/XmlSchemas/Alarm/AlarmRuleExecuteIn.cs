/*
 * Request to run one alarm rule, passing an external event's Guid and message along with the rule
 * Guid.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleExecuteIn : DocumentInBase
	{
		[DataMember]
		public Guid AlarmRuleGuid;

		[DataMember]
		public Guid ExternalEventGuid;

		[DataMember]
		public string ExternalEventMessage;

		public string Login;
	}
}
