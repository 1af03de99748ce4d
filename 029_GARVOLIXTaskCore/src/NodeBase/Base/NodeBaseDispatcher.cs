/*
 * Polls every registered node on a recurring task and keeps the holder's active set in step with
 * the results. Start registers nodes through the subclass and starts the poller only when nodes
 * exist or a subclass asks for it. Each pass polls a snapshot, records process ids for nodes that
 * just came up, and replaces the active set only when some node's state changed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.NodeBase.Base {
	public abstract class NodeBaseDispatcher<T>
		where T : NodeBaseMetadata {
		protected abstract int GetIdProccess(T satelliteMetadata);
		protected abstract bool PollSatellite(T satellite, int interval, int count);
		protected abstract void RegisterSatellites();

		private RecurrentTask _pollSatellites;
		protected bool _isStartSatellitesPoller;
		private readonly NodeBaseHolder<T> _holder;
		private bool _isStarted;
		private bool _isExecutePoll;


		protected NodeBaseDispatcher(NodeBaseHolder<T> holder) {
			_holder = holder;
		}

		public void Start() {
			if (_isStarted) return;
			RegisterSatellites();
			StartSatellitesPollerAsync();
			// Stays false when no poller was created, so a later Start registers again and
			// retries.
			_isStarted = _pollSatellites != null;
		}

		public void Stop() {
			if (_isStarted) {
				_pollSatellites.Stop();
				_isStarted = false;
			}
		}

		private void StartSatellitesPollerAsync() {
			// SatellitesPoller should keep running otherwise satellites setting update would not be updated ...
			if (_isStartSatellitesPoller || _holder.GetCount() > 0) {
				_pollSatellites = new RecurrentTask(1000, StartSatellitePollerInternal, "Poll nodes", true);
				_pollSatellites.Start();
			}
		}

		private void StartSatellitePollerInternal() {
			// Skips a pass while the previous one is still running; the finally block clears the
			// flag even when a poll throws.
			if (_isExecutePoll) {
				return;
			}
			_isExecutePoll = true;
			try {
				var toMakeActive = new List<string>();
				bool hasActiveChanged = false;
				var all = _holder.GetAllSatellites().Values.ToList();
				foreach (T s in all) {
					bool isBecameYes = PollSatellite(s, 1000, 1);

					bool isCurrentlyActive = _holder.IsSatelliteActive(s.Address);
					if (isBecameYes && !isCurrentlyActive) {
						try {
							s.IdProccess = GetIdProccess(s);
							s.IsActive = true;
						} catch {
							RemoveDynamicSatellite(s);
							s.IsActive = false;
							s.IdProccess = 0;
							continue;
						}
					}

					if (isBecameYes) {
						toMakeActive.Add(s.Address);
					} else {
						RemoveDynamicSatellite(s);
						s.IdProccess = 0;
					}

					if (isBecameYes != isCurrentlyActive) {
						hasActiveChanged = true;
					}
				}
				if (hasActiveChanged) {
					_holder.UpdateStatusChanges(toMakeActive);
				}
			} finally {
				_isExecutePoll = false;
			}
		}

		private void RemoveDynamicSatellite(T satelliteMetadata) {
			var dynamicMetadata = satelliteMetadata as ISatelliteDynamicMetadata;
			if (dynamicMetadata == null) return;
			if (dynamicMetadata.IsWaitRun) return;
			if (satelliteMetadata.IdProccess != 0) {
				// Removal stops only for a negative id or a positive id with a running process;
				// because the caller resets IdProccess after this call, the old id is the one
				// checked.
				if (satelliteMetadata.IdProccess <= 0 || !Process.GetProcesses().All(p => p.Id != satelliteMetadata.IdProccess)) {
					return;
				}
			}
			_holder.SetInactive(satelliteMetadata.Address);
			_holder.Remove(satelliteMetadata.Address);
		}
	}
}
