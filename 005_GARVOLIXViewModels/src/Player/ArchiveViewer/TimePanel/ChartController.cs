/*
 * Keeps one time chart in step with the cell that sits in its layout slot. AttachCell subscribes
 * to the cell's playlist position changes, draws the working interval, and turns the playlist's
 * archive events into segments. Position updates reach the view on the UI thread through
 * PlaylistOnPositionChanged. DetachCell undoes all of this. SetCurrentPosition only acts between
 * an attach and a detach.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Archive;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
	public class ChartController : BaseChartController<IChartView>, IChartController
	{
		/// <summary>
		/// Set by AttachCell and still used by DetachCell to unsubscribe. It is kept after detach.
		/// </summary>
		private ICellController _cellController;
		private List<ITimeInterval> _eventSegments;
		/// <summary>
		/// Guards SetCurrentPosition, so that a chart click on an empty slot does nothing.
		/// </summary>
		private bool _isAttachedToCell;

		/// <summary>
		/// Runs on the playlist's thread. The new position is captured in the lambda and drawn
		/// later on the UI dispatcher.
		/// </summary>
		private void PlaylistOnPositionChanged(object sender, PositionChangedEventArgs positionChangedEventArgs)
		{
			var position = positionChangedEventArgs.NewPosition;
			Action action = () => View.SetCurrentPosition(position);

			// Без этой проверки при вызове выделения отрезка происходит
			// A first chance exception of type 'System.NullReferenceException' occurred in GARVOLIX.Utils.dll
			// System.NullReferenceException was unhandled
			if (View != null)
			{
				DispatcherHelper.CheckBeginInvokeOnUI(
					action,
					false);
			}
		}

		/// <summary>
		/// The playlist subscription happens even when no view is set yet. Segments and the
		/// interval are drawn only when a view exists.
		/// </summary>
		public void AttachCell(ICellController cellController)
		{
			_cellController = cellController;
			IPlaylist playlist = cellController.AttachedPlaylist;
			playlist.PositionChanged += PlaylistOnPositionChanged;

			ITimeInterval workingInterval = _cellController.AttachedPlaylist.WorkingInterval;
			if (View != null)
			{
				View.SetShowedInterval(workingInterval);

				_eventSegments = new List<ITimeInterval>();
				foreach (clArchiveEvent archiveEvent in playlist.EventsList)
				{
					// An event with no stop time is still running, so it is drawn up to the end of
					// the working interval. For example, an event starting at 11:40 in a
					// 10:00–12:00 interval becomes 11:40–12:00.
					DateTime stopTime = workingInterval.End;
					if (archiveEvent.StopTime.HasValue)
					{
						stopTime = archiveEvent.StopTime.Value;
					}
					_eventSegments.Add(new TimeInterval(archiveEvent.StartTime, stopTime));
				}
				View.SetSegmentsAndPosition(_eventSegments, playlist.PlaybackPosition);
			}
			_isAttachedToCell = true;
		}

		public void DetachCell()
		{
			_isAttachedToCell = false;
			// The handler is removed only while the cell still reports itself attached to a
			// playlist.
			if (_cellController != null && _cellController.IsAttached)
			{
				_cellController.AttachedPlaylist.PositionChanged -= PlaylistOnPositionChanged;
			}
			if (View != null)
			{
				View.Clear();
			}
			if (_eventSegments != null)
			{
				_eventSegments.Clear();
			}
		}

		public void SetCurrentPosition(DateTime currentPosition)
		{
			if (!_isAttachedToCell)
				return;

			// The cell is selected before the jump, so that the archive viewer's GoToPosition
			// targets this chart's cell.
			_cellController.SelectCell();
			IArchiveViewer player = IoCServiceViewModels.Instance.Get<IArchiveViewer>();
			player.GoToPosition(currentPosition);
		}
	}
}
