/*
 * Response listing alarm rules as Guid and name pairs; the list field stays null unless filled.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRulesOut : DocumentOutBase
	{
		[DataMember]
		public List<AlarmRule> AlarmRules;
	}
}
