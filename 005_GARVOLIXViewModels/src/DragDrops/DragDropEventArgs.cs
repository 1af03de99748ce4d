/*
 * Carries one drag-and-drop move between surveillance views: the source and target view, the
 * source and target cell controller, and the source and target positions. All six are set once in
 * the constructor and are read-only afterwards.
 */
using System;
using GARVOLIX.ViewModels.Surveillance.Online;

namespace GARVOLIX.ViewModels.DragDrops
{
	public class DragDropEventArgs : EventArgs
	{
		public ISurveillanceOnlineVm FromSurveillance { get; private set; }
		public ISurveillanceOnlineCellController FromCell { get; private set; }
		public ISurveillanceOnlineVm ToSurveillance { get; private set; }
		public ISurveillanceOnlineCellController ToCell { get; private set; }
		public int FromPosition { get; private set; }
		public int ToPosition { get; private set; }

		public DragDropEventArgs(
				ISurveillanceOnlineVm fromSurveillance,
				ISurveillanceOnlineCellController fromCell,
				ISurveillanceOnlineVm toSurveillance,
				ISurveillanceOnlineCellController toCell,
				int fromPosition,
				int toPosition)
		{
			FromSurveillance = fromSurveillance;
			FromCell = fromCell;
			ToSurveillance = toSurveillance;
			ToCell = toCell;
			FromPosition = fromPosition;
			ToPosition = toPosition;
		}
	}
}
