/*
 * Keeps per-user, per-client window configuration records in step with users and config clients.
 * Adding a client or a user creates a record for every counterpart, each pointing at the default
 * config window. Deleting one removes its records through the repository and records the removed
 * ids for sync. GetAll returns a full grid for users without the external role, filling every
 * missing user-client pair with an unsaved placeholder that points at the "last window" default.
 * Saving a record that selects that default is skipped on add and becomes a delete on update, so
 * only explicit choices are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows
{
	class ConfigUserWindowImp : BusinessLogicBaseImp<
			MarshalConfigUserWindow,
			IConfigUserWindowRepository,
			IValidator<MarshalConfigUserWindow>>,
		IConfigUserWindowImp
	{
		private readonly IUserImp _userImp = IoCServiceServer.Instance.Get<IUserImp>();
		private readonly IConfigWindowImp _configWindowImp = IoCServiceServer.Instance.Get<IConfigWindowImp>();
		private readonly IConfigClientImp _configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();
		/// <summary>
		/// Users whose roles contain this guid are left out of GetAll, both their stored records
		/// and any placeholders.
		/// </summary>
		private readonly Guid _externalRoleGuid = ServerNodeParameters.Instance.CommonParameters.ExternalRoleGuid;
			
		#region IConfigUserWindowImp implementation

		/// <summary>
		/// Creates and saves one record per existing user for the given client; with no users
		/// nothing is saved.
		/// </summary>
		public void AddForConfigClient(MarshalConfigClient mConfigClient)
		{
			MarshalConfigWindow	configWindow = _configWindowImp.GetDefaultConfigWindow();										
			List<MarshalUser> users = _userImp.GetAll();
			foreach (MarshalUser user in users)
			{
				MarshalConfigUserWindow mConfigUserWindow = CreateConfigUserWindow(
					mConfigClient, 
					user,
					configWindow);
				
				Save(mConfigUserWindow);
			}
		}

		public void DeleteForConfigClient(MarshalConfigClient mConfigClient)
		{
			// The repository returns the ids it removed, and SaveSyncAsDelete records them as
			// deletions for sync.
			var deletedIds = _repository.DeleteForConfigClient(mConfigClient.Guid);
			SaveSyncAsDelete(deletedIds);
		}

		public void AddForUser(MarshalUser mUser)
		{
			MarshalConfigWindow	configWindow = _configWindowImp.GetDefaultConfigWindow();										
			List<MarshalConfigClient> configClients = _configClientImp.GetAll();
			foreach (MarshalConfigClient configClient in configClients)
			{
				MarshalConfigUserWindow mConfigUserWindow = CreateConfigUserWindow(
					configClient, 
					mUser,
					configWindow);
				
				Save(mConfigUserWindow);
			}
		}

		public void DeleteForUser(MarshalUser mUser)
		{
			var deletedIds = _repository.DeleteForUser(mUser.Guid);
			SaveSyncAsDelete(deletedIds);
		}

		/// <summary>
		/// Returns null when no record matches the user, client IP and workplace; otherwise User,
		/// ConfigClient and ConfigWindow are loaded. GetByUserGuidLight skips that loading.
		/// </summary>
		public MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName)
		{
			MarshalConfigUserWindow mConfigUserWindow = _repository.GetByUserGuid(userGuid, clientIp, workplaceName);
			if (mConfigUserWindow != null)
			{
				FillData(mConfigUserWindow);
			}
			
			return mConfigUserWindow;
		}
		
		public MarshalConfigUserWindow GetByUserGuidLight(Guid userGuid, string clientIp, string workplaceName)
		{
			return _repository.GetByUserGuid(userGuid, clientIp, workplaceName);
		}

		/// <summary>
		/// Writes straight to the repository without going through Save; ConfigWindowImp calls this
		/// to move records off a window before deleting it.
		/// </summary>
		public void SetConfigWindow(Guid oldConfigWindowGuid, Guid newConfigWindowGuid)
		{
			List<MarshalConfigUserWindow> mConfigUserWindows = _repository.GetByConfigWindow(oldConfigWindowGuid);
			foreach (MarshalConfigUserWindow mConfigUserWindow in mConfigUserWindows)
			{
				mConfigUserWindow.ConfigWindowGuid = newConfigWindowGuid;
				_repository.Update(mConfigUserWindow);
			}
		}

		public override List<MarshalConfigUserWindow> GetAll()
		{
			List<MarshalConfigUserWindow> configUserWindows = base.GetAll().Where(cuw => !cuw.User.Roles.Contains(_externalRoleGuid)).ToList();
			List<MarshalConfigClient> configClients = _configClientImp.GetAll();
			List<MarshalUser> users = _userImp.GetAll().Where(u=>!u.Roles.Contains(_externalRoleGuid)).ToList();
			// Groups the stored records by user so each user's already covered clients can be
			// found.
			Dictionary<Guid, List<MarshalConfigUserWindow>> dictionaryPairs =
				configUserWindows.GroupBy(cuw => cuw.UserGuid).ToDictionary(cuw => cuw.Key, cuw => cuw.ToList());

			// Placeholder window carrying only the "last window" guid; AddEntityInternal skips
			// records with this guid, so saving a placeholder unchanged stores nothing.
			MarshalConfigWindow configWindow = new MarshalConfigWindow
			{
				Guid = ServerNodeParameters.Instance.CommonParameters.DefaultConfigLastWindow
			};
			
			foreach(KeyValuePair<Guid, List<MarshalConfigUserWindow>> pair in dictionaryPairs)
			{
				MarshalUser user = users.First(u => u.Guid == pair.Key);
				IEnumerable<Guid> configUserClientGuids = pair.Value.Select(cuw => cuw.ConfigClientGuid);
				// Example: with clients A, B and C and a user who has a stored record only for A,
				// placeholders are added for B and C.
				List<MarshalConfigClient> configOtherClients = configClients.Where(cc => !configUserClientGuids.Contains(cc.Guid)).ToList();
				foreach (MarshalConfigClient configClient in configOtherClients)
				{
					MarshalConfigUserWindow otherConfigUserWindow = CreateConfigUserWindow(
						configClient,
						user,
						configWindow);
					configUserWindows.Add(otherConfigUserWindow);
				}
			}

			foreach (MarshalUser user in users)
			{
				// A user with no stored record at all gets a placeholder for every client.
				if (configUserWindows.All(cuw => cuw.UserGuid != user.Guid))
				{
					foreach (MarshalConfigClient configClient in configClients)
					{
						MarshalConfigUserWindow otherConfigUserWindow = CreateConfigUserWindow(
							configClient,
							user,
							configWindow);
						configUserWindows.Add(otherConfigUserWindow);
					}
				}
			}
			
			// The result is ordered by user login, then by client IP.
			var sorted = configUserWindows.OrderBy(cuw => cuw.User.Login).ThenBy(cuw => cuw.ConfigClient.IP).ToList();

			return sorted;
		}
				
		protected override void AddEntityInternal(MarshalConfigUserWindow mEntity)
		{
			if (mEntity.ConfigWindowGuid ==
					ServerNodeParameters.Instance.CommonParameters.DefaultConfigLastWindow)
			{
				return;
			}
			// Looks up an existing row for the same user and client. If one exists, the incoming
			// entity takes its guid and overwrites it, so this path keeps at most one row per
			// pair.
			MarshalConfigUserWindow mConfigUserWindow = _repository.GetByUserGuid (mEntity.UserGuid, mEntity.ConfigClientGuid);
			if (mConfigUserWindow != null) 
			{
				mEntity.Guid = mConfigUserWindow.Guid;
				_repository.Update(mEntity);
			} 
			else
			{
				_repository.Create(mEntity);	
			}

		}

		protected override void UpdateEntityInternal(MarshalConfigUserWindow mEntity)
		{
			// Switching a record to the "last window" default marks it deleted, removes its row
			// and syncs the deletion instead of updating it.
			if (mEntity.ConfigWindowGuid ==
					ServerNodeParameters.Instance.CommonParameters.DefaultConfigLastWindow)
			{
				mEntity.SetDeleted();
				_repository.Delete(mEntity);
				SaveSync(mEntity);
				return;
			}
			
			_repository.Update(mEntity);
		}
		
		protected override void FillData(MarshalConfigUserWindow mEntity, bool isLoadChild = true)
		{
			if (mEntity == null)
			{
				return;
			}
			if (isLoadChild)
			{
				mEntity.User = _userImp.GetByGuid(mEntity.UserGuid);
				mEntity.ConfigClient = _configClientImp.GetByGuid(mEntity.ConfigClientGuid);
				mEntity.ConfigWindow = _configWindowImp.GetByGuid(mEntity.ConfigWindowGuid);
			}
		}

		#endregion
		
		#region Fabrics
		
		/// <summary>
		/// Builds an unsaved record flagged as created with a fresh guid, setting both the related
		/// objects and their guids.
		/// </summary>
		private MarshalConfigUserWindow CreateConfigUserWindow(MarshalConfigClient mConfigClient, MarshalUser mUser, MarshalConfigWindow configWindow)
		{
			MarshalConfigUserWindow mConfigUserWindow = new MarshalConfigUserWindow();
			mConfigUserWindow.IsCreated = true;
			mConfigUserWindow.Guid = Guid.NewGuid();
			mConfigUserWindow.User = mUser;
			mConfigUserWindow.UserGuid = mUser.Guid;
			mConfigUserWindow.ConfigClient = mConfigClient;
			mConfigUserWindow.ConfigClientGuid = mConfigClient.Guid;
			mConfigUserWindow.ConfigWindow = configWindow;
			mConfigUserWindow.ConfigWindowGuid = configWindow.Guid;

			return mConfigUserWindow;
		}
		
		#endregion

	}
}
