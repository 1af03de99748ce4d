/*
 * WCF contract for loading and saving alarm template triggers, which travel as the base type
 * MarshalTriggerBase.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Alarm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IAlarmTemplateTriggerFacade

	[ServiceContract]
	public interface IAlarmTemplateTriggerFacade
	{
		[OperationContract]
		MarshalTriggerBase GetByGuid(Guid guid);

        [OperationContract]
        Guid Save(MarshalTriggerBase mTrigger);

        /// <summary>
        /// Returns a list for one Guid, whereas GetByGuid returns a single trigger.
        /// </summary>
        [OperationContract]
        List<MarshalTriggerBase> GetTriggers(Guid guid);
	}

	#endregion
}
