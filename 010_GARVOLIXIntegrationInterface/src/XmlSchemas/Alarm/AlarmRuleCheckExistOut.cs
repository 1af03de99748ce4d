/*
 * Empty response; the outcome travels in the inherited response header.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleCheckExistOut : DocumentOutBase
	{ }
}
