using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.Helpers
{
	/// <summary>
	/// Applies a change the server announced for one object to the list a view model shows.
	/// </summary>
	public static class EventConsumerHelper
	{
		/// <summary>
		/// The entry with the item's Guid is removed when the item is deleted, replaced in place
		/// when it was changed, and the item is appended when the list does not hold it yet. When
		/// the selected entry is removed or replaced, the view drops the selection, so the caller
		/// reads its selection again afterwards.
		/// </summary>
		public static void EventConsumerExecute<T>(T item, ObservableCollection<T> list, T selected) where T : clObject
		{
			var old = list.FirstOrDefault(x => x.Guid == item.Guid);

			if (item.IsDeleted)
			{
				if (old != null)
				{
					list.Remove(old);
				}
				return;
			}

			if (old == null)
			{
				list.Add(item);
				return;
			}

			list[list.IndexOf(old)] = item;
		}
	}
}
