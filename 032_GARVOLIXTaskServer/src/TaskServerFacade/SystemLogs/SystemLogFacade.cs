/*
 * Fronts the system log: reading filter types and entries within a time window, clearing old
 * entries, adding records and loading or saving log settings, all delegated to an ISystemLogImp
 * resolved in the constructor.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.TaskServerFacade.SystemLogs
{
	public class SystemLogFacade:ISystemLogFacade
	{
		private readonly ISystemLogImp _systemLogImp;
		
		public SystemLogFacade()
		{
            _systemLogImp = IoCServiceServer.Instance.Get<ISystemLogImp>();
		}

		public List<MarshalEventGeneralType> GetFilter()
		{
			return _systemLogImp.GetFilter();
		}

		/// <summary>
		/// count, types and the start and end bounds are forwarded untouched; no ordering or range
		/// check between start and end happens here.
		/// </summary>
		public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types,int count)
		{
			return _systemLogImp.GetAll(start,end,types,count);
		}

        public bool Clear(int day)
        {
            return _systemLogImp.Clear(day);
        }   
	
		/// <summary>
		/// Omitted optional arguments reach the implementation as null; the facade fills in
		/// nothing.
		/// </summary>
		public void AddLogRecord(DateTime dateTime, SystemLogEventTypes eventType, string userName = null, string[] messageParameters = null, MarshalDevice device = null, MarshalChannel channel = null)
		{
			_systemLogImp.AddLogRecord(dateTime, eventType, userName, messageParameters, device, channel);
		}

		public MarshalSystemLogSettings LoadSettings()
		{
			return _systemLogImp.LoadSettings();
		}

		public Guid SaveSettings(MarshalSystemLogSettings settings)
		{
			return _systemLogImp.SaveSettings(settings);
		}
	}
}
