/*
 * Process-wide registry of relocate consumers that moves selected channels between them. Relocate
 * takes every channel selected in each subscriber other than the destination, adds it to the
 * destination, then deletes it from its source.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Relocations
{
	public class RelocateProducer
	{
		public static readonly RelocateProducer Instance = new RelocateProducer();

		private readonly HashSet<IRelocateConsumer> _consumers = new HashSet<IRelocateConsumer>();

		private RelocateProducer()
		{
			
		}

		public void Subscribe(IRelocateConsumer consumer)
		{
			if (_consumers.Contains(consumer)) return;
			_consumers.Add(consumer);
		}

		public void UnSubscribe(IRelocateConsumer consumer)
		{
			if (!_consumers.Contains(consumer)) return;
			_consumers.Remove(consumer);
		}

		public void UnSubscribeAll()
		{
			_consumers.Clear();
		}

		public bool CanRelocate(IRelocateConsumer destionation)
		{
			// Needs at least two subscribers and a selected channel in one that is not the
			// destination.
			return _consumers.Count() > 1
			       && _consumers.Where(c => c != destionation).Any(r => r.SelectedChannels.Any());
		}

		public void Relocate(IRelocateConsumer destionation)
		{
			var relocateFrom = _consumers.Where(c => c != destionation);
			foreach (var source in relocateFrom)
			{
				// ToList takes a snapshot, so the loop does not enumerate the live selection while
				// Delete runs.
				foreach (var channel in source.SelectedChannels.ToList())
				{
					destionation.Add(channel);
					source.Delete(channel);
				}
			}
		}
	}
}
