/*
 * Manages config windows and their monitor lists. The default window, identified by a server
 * parameter, is never created, updated or deleted here. When it is loaded without stored monitors,
 * it gets one in-memory monitor on the default surveillance grid. Create and update save each
 * monitor as well. Delete first moves user-window records to the default window and marks each
 * monitor deleted. AfterSave raises a ConfigWindowEvent for the saved window.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows
{
	class ConfigWindowImp : BusinessLogicBaseImp<
			MarshalConfigWindow,
			IConfigWindowRepository,
			IValidator<MarshalConfigWindow>>,
		IConfigWindowImp
	{
		private readonly IConfigWindowMonitorImp _configWindowMonitorImp = IoCServiceServer.Instance.Get<IConfigWindowMonitorImp>();
		/// <summary>
		/// Scratch list owned by UpdateEntityInternal and cleared at the start of each update.
		/// </summary>
		private System.Collections.Generic.List<GARVOLIX.MarshalObjects.Marshal.ConfigWindows.MarshalConfigWindowMonitor> _windowMonitors = new System.Collections.Generic.List<MarshalConfigWindowMonitor>();
		
		#region IConfigWindowImp implementation

		public MarshalConfigWindow GetByName(string name)
		{
			MarshalConfigWindow mConfigWindow = _repository.GetByName(name);
			
			if (mConfigWindow != null)
			{
				FillData(mConfigWindow);
			}
			
			return mConfigWindow;
		}

		public MarshalConfigWindow GetDefaultConfigWindow()
		{
			return GetByGuid(ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow);
		}
		
		protected override void AddEntityInternal(MarshalConfigWindow mEntity)
		{
			if (mEntity.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow)
			{
				return;
			}
			_repository.Create(mEntity);
			// Each monitor is marked created and tied to the new window's guid before it is saved.
			foreach (MarshalConfigWindowMonitor mMonitor in mEntity.Monitors)
			{
				mMonitor.SetCreated();
				mMonitor.ConfigWindowGuid = mEntity.Guid;
				_configWindowMonitorImp.Save(mMonitor);
			}
		}

		protected override void UpdateEntityInternal(MarshalConfigWindow mEntity)
		{
			if (mEntity.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow)
			{
				return;
			}
			_windowMonitors.Clear();

			// Every monitor is saved, including ones flagged deleted. Those are collected here and
			// then removed from the entity's list, so the window passed to the repository no
			// longer carries them.
			foreach (MarshalConfigWindowMonitor mMonitor in mEntity.Monitors)
			{
				mMonitor.ConfigWindowGuid = mEntity.Guid;
				_configWindowMonitorImp.Save(mMonitor);
				if (mMonitor.IsDeleted)
				{
					_windowMonitors.Add(mMonitor);
				}
			}
			if (_windowMonitors.Count > 0)
			{
				foreach (MarshalConfigWindowMonitor windowMonitor in _windowMonitors)
				{
					mEntity.Monitors.Remove(windowMonitor);
				}
			}
			_repository.Update(mEntity);
		}
		
		protected override void RemoveEntityInternal(MarshalConfigWindow mEntity)
		{
			if (mEntity.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow)
			{
				return;
			}
			// Records that used this window are repointed to the default window before its row is
			// deleted.
			Guid defaultConfigWindowGuid = ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow;
			IoCServiceServer.Instance.Get<IConfigUserWindowImp>().SetConfigWindow(mEntity.Guid, defaultConfigWindowGuid);
			foreach (var monitor in mEntity.Monitors)
			{
				// Clears the edited and created flags, leaving deleted as the only state set
				// before the monitor is saved.
				monitor.ResetEdited();
				monitor.ResetCreated();
				monitor.SetDeleted();
				_configWindowMonitorImp.Save(monitor);
			}
			
			_repository.Delete(mEntity);
		}

		protected override void AfterSave(MarshalConfigWindow mEntity)
		{
			EventHolder.Instance.RaiseEvent(new ConfigWindowEvent(mEntity));
		}
		
		protected override void FillData(MarshalConfigWindow mEntity, bool isLoadChild = true)
		{
			if (mEntity != null)	
			{
				if (isLoadChild)
				{
					// A default window with no monitors gets one unsaved monitor numbered 1 on the
					// default grid, whose name is replaced with a resource string. Any other
					// window, or a default window that already has monitors, loads its monitors
					// from storage by window guid.
					if (mEntity.Guid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigWindow &&
						mEntity.Monitors.Count == 0)
					{
						var monitor = new MarshalConfigWindowMonitor
						{
							Number = 1,
							SurvGrid = IoCServiceServer.Instance.Get<ISurvGridImp>().GetDefaultSurvGrid()
						};
						monitor.SurvGrid.Name = TaskServerResources.ConfigWindowImp_DefaultSurvGrid;
						mEntity.Monitors.Add(monitor);
					}
					else
					{
						mEntity.Monitors = _configWindowMonitorImp.GetByConfigWindow(mEntity.Guid);
					}
				}
			}
		}

		#endregion
		
		
	}
}
