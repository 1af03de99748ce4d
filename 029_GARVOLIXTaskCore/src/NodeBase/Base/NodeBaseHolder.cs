/*
 * Base store for nodes of one kind: a keyed collection inherited from the simple holder plus a
 * subset marked active, both guarded by the base's read-write lock. Readers get copies taken under
 * the read lock, so they can enumerate without holding it. The active set is either changed per
 * name or replaced in full by the poller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.NodeBase.Base {

	public abstract class NodeBaseHolder<T> : GenericSimpleHolder<string, T>
		where T : NodeBaseMetadata {
		/// <summary>
		/// Holds the same objects as _collection, so every key here must also be a key there.
		/// </summary>
		protected readonly Dictionary<string, T> _activeSatellites = new Dictionary<string, T>();

		protected NodeBaseHolder()
			: base(false, false) {
		}

		public virtual void Register(T sm) {
			SetValue(sm.ServerId, sm);

			if (sm.IsActive) {
				SetActive(sm.ServerId);
			}
		}

		public virtual bool RegisterOrUpdate(T sm) {
			T value = GetValue(sm.ServerId);
			// Stores the node only when its ServerId isn't present yet and returns true; an
			// existing entry is kept and false returned.
			if (null == value || value.ServerId != sm.ServerId) {
				SetValue(sm.ServerId, sm);

				if (sm.IsActive) {
					SetActive(sm.ServerId);
				}
				return true;
			}
			return false;
		}

		public Dictionary<string, T> GetAllSatellites() {
			Dictionary<string, T> satellites;
			using (ReaderWriterLockService.GetReader(_lock)) {
				satellites = new Dictionary<string, T>(_collection);
			}
			return satellites;
		}

		public List<T1> GetAllSatellites<T1>()
			where T1 : NodeBaseMetadata {
			List<T1> satellites;
			using (ReaderWriterLockService.GetReader(_lock)) {
				// OfType filters by runtime type, so nodes of other subclasses are left out
				// instead of causing a cast error.
				satellites = _collection.Values.OfType<T1>().ToList();
			}
			return satellites;
		}

		public Dictionary<string, T> GetActiveSatellites() {
			Dictionary<string, T> activeSatellites;
			using (ReaderWriterLockService.GetReader(_lock)) {
				activeSatellites = new Dictionary<string, T>(_activeSatellites);
			}
			return activeSatellites;
		}

		public bool TryGetValue(string name, out T sm) {
			sm = null;
			// Null, empty or whitespace names return false without taking the lock.
			if (string.IsNullOrWhiteSpace(name)) {
				return false;
			}
			bool isOk;
			using (ReaderWriterLockService.GetReader(_lock, true)) {
				isOk = _collection.TryGetValue(name, out sm);
			}
			return isOk;
		}

		public void UpdateStatusChanges(List<string> toMakeActive) {
			using (ReaderWriterLockService.GetWriter(_lock)) {
				// now fill proper ones as active
				_activeSatellites.Clear();
				foreach (string s in toMakeActive) {
					_activeSatellites.Add(s, _collection[s]);
				}
			}
		}

		/// <summary>
		/// Убрать узел из списка. Активность не трогает: вызывающий сначала делает SetInactive.
		/// </summary>
		public new void Remove(string name) {
			base.Remove(name);
		}

		public int GetCount() {
			return _collection.Count;
		}

		public int GetActiveCount() {
			int activeCount;
			using (ReaderWriterLockService.GetReader(_lock)) {
				activeCount = _activeSatellites.Count;
			}
			return activeCount;
		}

		public bool IsSatelliteActive(String name) {
			bool isActive;
			using (ReaderWriterLockService.GetReader(_lock)) {
				isActive = _activeSatellites.ContainsKey(name);
			}
			return isActive;
		}

		public void SetInactive(string name) {
			using (ReaderWriterLockService.GetWriter(_lock)) {
				_activeSatellites.Remove(name);
				T rem;
				if (TryGetValue(name, out rem)) {
					rem.SetExecutingTaskCount(0);
				}
			}
		}

		public void SetActive(string name) {
			using (ReaderWriterLockService.GetWriter(_lock)) {
				// Calling it twice for one name has no further effect; the name must already be in
				// _collection.
				if (!_activeSatellites.ContainsKey(name)) {
					_activeSatellites.Add(name, _collection[name]);
				}
			}
		}
	}
}
