/*
 * Forwards group template requests to the IGroupTemplatesImp taken from the server's IoC
 * container. It lists template types, saves and reads templates, and tracks how templates are
 * applied through status records. StatusStart returns a status Guid, and later StatusUpdate calls
 * take that Guid. So a caller first starts a status for a target and a template, then updates it
 * by that Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Devices.GroupConfig
{
	/// <summary>
	/// Group templates entry point; every call is passed to the group template business logic.
	/// </summary>
	public class GroupTemplatesFacade : IGroupTemplatesFacade
	{
		/// <summary>
		/// Resolved once, at construction.
		/// </summary>
		private readonly IGroupTemplatesImp _groupTemplatesImp = IoCServiceServer.Instance.Get<IGroupTemplatesImp>();

		public IEnumerable<MarshalGroupTemplateType> GetGroupTemplateTypes()
		{
			return _groupTemplatesImp.GetGroupTemplateTypes();
		}

		public MarshalGroupTemplate SaveTemplate(MarshalGroupTemplate newTemplate)
		{
			return _groupTemplatesImp.SaveTemplate(newTemplate);
		}

		public MarshalGroupTemplate GetTemplate(Guid templateGuid)
		{
			return _groupTemplatesImp.GetTemplate(templateGuid);
		}

		public IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets)
		{
			return _groupTemplatesImp.GetStatuses(templateTypeGuid, targets);
		}

		/// <summary>
		/// When description is left out it defaults to null and is passed on as null.
		/// </summary>
		public Guid StatusStart(Guid targetGuid, Guid templateGuid, string description = null)
		{
			return _groupTemplatesImp.StatusStart(targetGuid, templateGuid, description);
		}

		/// <summary>
		/// statusGuid is meant to be the value an earlier StatusStart returned; description again
		/// defaults to null.
		/// </summary>
		public void StatusUpdate(Guid statusGuid, ApplicationStatus newStatus, string description = null)
		{
			_groupTemplatesImp.StatusUpdate(statusGuid, newStatus, description);
		}
	}
}
