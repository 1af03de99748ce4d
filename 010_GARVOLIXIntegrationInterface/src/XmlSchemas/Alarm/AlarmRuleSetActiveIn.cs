/*
 * Request carrying one alarm rule Guid and the IsActive flag to set on that rule.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleSetActiveIn : DocumentInBase
	{
		[DataMember]
		public Guid AlarmRuleGuid;

		[DataMember]
		public bool IsActive;
	}
}
