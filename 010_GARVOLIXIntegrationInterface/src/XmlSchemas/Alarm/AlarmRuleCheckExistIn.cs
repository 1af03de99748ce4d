/*
 * Request about one alarm rule, identified only by its Guid; the inherited header carries session
 * and request ids.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
	[DataContract]
	public class AlarmRuleCheckExistIn : DocumentInBase
	{
		/// <summary>
		/// Идентификатор правила обработки тревн
		/// </summary>
		[DataMember]
		public Guid AlarmRuleGuid;
	}
}
