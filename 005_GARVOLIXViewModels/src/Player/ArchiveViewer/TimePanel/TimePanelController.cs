/*
 * Coordinates the archive time panel: four chart controllers keyed by cell labels with mutable
 * layout positions, a timeline and a scroll bar, all showing one current window inside an initial
 * working interval. Cells reported by the playlist holder are mapped to charts by layout position,
 * and each playlist's detach event removes them again. Mouse-wheel zoom and mouse-move panning
 * from any chart, the timeline or the scroll bar change _currentWorkingInterval, which is then
 * pushed to every chart, the timeline and the scroll bar. SetControllerView must run before layout
 * and button state reach the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
	public class TimePanelController : ITimePanelController
	{
		// Минимально допустимая длина для интервала в таймчарте
		private const double MinimumMinutesInTimeChart = 5.0;
		
		/// <summary>
		/// Resolved from the IoC container when the controller is created, so the holder must
		/// already be registered.
		/// </summary>
		private readonly IPlaylistHolder _playlistHolder = IoCServiceViewModels.Instance.Get<IPlaylistHolder>();

		// View
		private ITimePanelView _timePanelView;

		private int _cellCount = 0;
		/// <summary>
		/// Keys are looked up by scanning their LayoutPosition, not by key equality, because the
		/// moves and resets renumber the labels in place.
		/// </summary>
		private readonly Dictionary<CellNumberLabel, IChartController> _timeChartControllers;
		/// <summary>
		/// Zoom factor for the next rescale. 0.8 shrinks the window, 1.2 widens it, and 1.0 returns
		/// it to the initial interval.
		/// </summary>
		private double _timeChartScaleValue = 1.0;
		/// <summary>
		/// Fraction of the window, from 0 at the start to 1 at the end, that stays fixed during a
		/// zoom. 0.5 zooms around the centre.
		/// </summary>
		private double _timeChartMouseLocation = 0.5;
		private ITimelineChartController _timelineChartController;
		private ITimeInterval _initialWorkingInterval;
		private ITimeInterval _currentWorkingInterval;
		private IScrollBarController _scrollBarController;

		public TimePanelController()
		{
			// Запоминаем плейлисты, прицепившиеся к ячейкам
			_playlistHolder.OnPlaylistAttachedToCell += PlaylistHolderOnPlaylistAttachedToCell;

			// Начальная настройка TimeCharts, изначально должно быть 4
			TimeChartMaxCount = 4;
			// Labels 1 to 4 map each chart to a cell layout position at the start.
			_timeChartControllers = new Dictionary<CellNumberLabel, IChartController>(TimeChartMaxCount);
			for (int i = 1; i <= TimeChartMaxCount; i++)
			{
				var chartController = new ChartController();
				chartController.OnMouseMove += TimeChartControllerOnMouseMove;
				_timeChartControllers.Add(new CellNumberLabel(i), chartController);
			}

			// Временные диапазоны для таймчарта
			AttachedCellControllers = new List<ICellController>();

			// Для временной линии
			_timelineChartController = new TimelineChartController(_currentWorkingInterval);
			// The charts, the timeline and the scroll bar share one handler, so dragging any of
			// them pans the whole panel.
			_timelineChartController.OnMouseMove += TimeChartControllerOnMouseMove;

			// Полоса прокрутки
			_scrollBarController = new ScrollBarController(_currentWorkingInterval);
			_scrollBarController.OnMouseMove += TimeChartControllerOnMouseMove;
		}

		/// <summary>
		/// Zooms the current window while keeping it inside the initial interval. Example with a 60
		/// minute window, scale 0.8 and location 0.25: rescale is 48 and minutesToRescale is 12.
		/// The start moves +3 and the end moves −9, which leaves a 48 minute window. The point 15
		/// minutes in stays 15 minutes in. Both intervals must already be set.
		/// </summary>
		private void RescaledShowedInterval()
		{
			DateTime initialWorkingIntervalStart = _initialWorkingInterval.Start;
			DateTime initialWorkingIntervalEnd = _initialWorkingInterval.End;

			double initialWorkingDifferenceInMinutes =
				(initialWorkingIntervalEnd - initialWorkingIntervalStart).TotalMinutes;
				
			DateTime currentWorkingIntervalStart = _currentWorkingInterval.Start;
			DateTime currentWorkingIntervalEnd = _currentWorkingInterval.End;

			double currentWorkingDifferenceInMinutes =
				(currentWorkingIntervalEnd - currentWorkingIntervalStart).TotalMinutes;

			double rescale = currentWorkingDifferenceInMinutes * _timeChartScaleValue;

			// A zoom that would drop below five minutes is ignored entirely. For example, a 6
			// minute window at 0.8 would become 4.8 minutes.
			if (rescale < MinimumMinutesInTimeChart)
				return;

			double minutesToRescale = currentWorkingDifferenceInMinutes - rescale;

			// The left side of this comparison equals rescale, so the check means the widened
			// window would be longer than the initial one. In that case the view falls back to the
			// full initial interval.
			if (currentWorkingDifferenceInMinutes - minutesToRescale > initialWorkingDifferenceInMinutes)
			{
				minutesToRescale = 0;
			}

			// Если разница равна нулю - делаем рабочий интервал таким же, как начальный
			if (minutesToRescale.Equals(0))
			{
				_currentWorkingInterval = _initialWorkingInterval;
			}
			else
			{
				// When zooming out, minutesToRescale is negative, so the start moves earlier and
				// the end moves later in the same proportions.
				currentWorkingIntervalStart = currentWorkingIntervalStart.AddMinutes(minutesToRescale*_timeChartMouseLocation);
				currentWorkingIntervalEnd = currentWorkingIntervalEnd.AddMinutes(minutesToRescale*(_timeChartMouseLocation - 1.0));

				// Overshoot past the initial start is moved onto the end, which keeps the window
				// length. The next check does the same for the end.
				if (currentWorkingIntervalStart < initialWorkingIntervalStart)
				{
					double addMinutes = (initialWorkingIntervalStart - currentWorkingIntervalStart).TotalMinutes;
					currentWorkingIntervalStart = initialWorkingIntervalStart;
					currentWorkingIntervalEnd = currentWorkingIntervalEnd.AddMinutes(addMinutes);
				}

				if (currentWorkingIntervalEnd > initialWorkingIntervalEnd)
				{
					double addMinutes = (initialWorkingIntervalEnd - currentWorkingIntervalEnd).TotalMinutes;
					currentWorkingIntervalEnd = initialWorkingIntervalEnd;
					currentWorkingIntervalStart = currentWorkingIntervalStart.AddMinutes(addMinutes);
				}

				_currentWorkingInterval = new TimeInterval(currentWorkingIntervalStart, currentWorkingIntervalEnd);
			}
		}

		private void EnableNavigationButtons()
		{
			// Двигать нельзя только в том случае, если интервалы равны
			bool enableMoveLeftRightButton = _currentWorkingInterval != _initialWorkingInterval;
			if (_timePanelView != null)
			{
				_timePanelView.EnableMoveLeftButton(enableMoveLeftRightButton);
				_timePanelView.EnableMoveRightButton(enableMoveLeftRightButton);
			}
		}

		/// <summary>
		/// Renumbers the labels 1, 2, 3… in enumeration order. Each chart is then re-bound to the
		/// attached cell in that slot, or left empty. A null controller stops the whole pass.
		/// </summary>
		private void ResetToDefaultTimechartControllers()
		{
			// Начинаем с первого пункта всегда
			int layoutPosition = 1;

			// Возвращаем контроллерам добавленных в них плейлистов значения по умолчанию
			if (_timeChartControllers != null)
			{
				foreach (KeyValuePair<CellNumberLabel, IChartController> keyValuePair in _timeChartControllers)
				{
					CellNumberLabel cellNumberLabel = keyValuePair.Key;

					if (cellNumberLabel != null)
					{
						cellNumberLabel.LayoutPosition = layoutPosition;
					}

					IChartController timeChartController = keyValuePair.Value;
					if (timeChartController == null)
						return;

					timeChartController.DetachCell();

					var cellController = AttachedCellControllers
						.FirstOrDefault(controller => controller.LayoutPosition == layoutPosition);

					if (cellController != null)
					{
						timeChartController.AttachCell(cellController);
						timeChartController.UpdateShowedInterval(_currentWorkingInterval);
					}

					layoutPosition++;
				}
			}
		}

		/// <summary>
		/// The count is also the upper bound for MoveTimeChartsDown.
		/// </summary>
		public void SetCellCount(int cellCount)
		{
			_cellCount = cellCount;

			if (_timePanelView != null)
			{
				ResetToDefaultTimechartControllers();
				_timePanelView.AddTimeChartsToPanel(_timeChartControllers, _cellCount);
			}
		}

		public int TimeChartMaxCount { get; private set; }

		public List<ICellController> AttachedCellControllers { get; private set; }
		
		/// <summary>
		/// A cell already in the list is ignored. The chart lookup yields null when no label shows
		/// this cell's position, and the cell is still tracked in that case.
		/// </summary>
		public void AttachCell(ICellController cellController)
		{
			// Смотрим элемент из таймчарта по layoutPosition - 
			// место, в которое нужно будет вывести данные
			int layoutPosition = cellController.LayoutPosition;
			IChartController timeChartController = _timeChartControllers
				.FirstOrDefault(pair => pair.Key.LayoutPosition == layoutPosition)
				.Value;
			if (AttachedCellControllers.Contains(cellController))
				return;

			AttachedCellControllers.Add(cellController);
			IPlaylist playlist = cellController.AttachedPlaylist;

			if (timeChartController != null)
			{
				// Задаем необходимые вещи и рисуем таймчарт
				timeChartController.AttachCell(cellController);
				timeChartController.UpdateShowedInterval(_currentWorkingInterval);
				
			}

			// Проверяем, не detach-нулся ли плейлист
			playlist.DetachedFromCell += PlaylistOnDetachedFromCell;

			// При присоединении плейлиста проверяем
			// интересующий интервал с присоединением
			if (playlist.WorkingInterval != null
				&& (_initialWorkingInterval == null
					|| _initialWorkingInterval.Start != playlist.WorkingInterval.Start
					|| _initialWorkingInterval.End != playlist.WorkingInterval.End))
			{
				// The working interval is reset when none is set yet or when its start or end
				// differs from the current one.
				SetWorkingInterval(playlist.WorkingInterval);
			}
		}

		/// <summary>
		/// The playlist handler is removed before the cell is dropped, so that a later detach event
		/// from the same playlist does not come back here.
		/// </summary>
		public void DetachCell(ICellController cellController)
		{
			// Удаляем ICellController из таймчартов
			if (AttachedCellControllers.Contains(cellController))
			{
				cellController.AttachedPlaylist.DetachedFromCell -= PlaylistOnDetachedFromCell;
				AttachedCellControllers.Remove(cellController);
				IChartController timeChartController = _timeChartControllers
					.FirstOrDefault(pair => pair.Key.LayoutPosition == cellController.LayoutPosition).Value;
				if (timeChartController != null)
				{
					timeChartController.DetachCell();
				}
			}

			// При Detach'е сбрасываем zoom
			if (AttachedCellControllers.Count == 0)
			{
				_timeChartScaleValue = 1.0;
				_timeChartMouseLocation = 0.5;
				RescaledShowedInterval();

				foreach (var keyValuePair in _timeChartControllers)
				{
					var controller = keyValuePair.Value;
					controller.UpdateShowedInterval(_currentWorkingInterval);
				}
				_timelineChartController.UpdateShowedInterval(_currentWorkingInterval);
				_scrollBarController.UpdateShowedInterval(_currentWorkingInterval);
			}
		}

		private void TimeChartControllerOnMouseMove(object sender, TimeChartMouseMoveEventsArgs timeChartMouseMoveEventsArgs)
		{
			double increment = timeChartMouseMoveEventsArgs.Increment;
			MoveTimeChart(increment);
		}

		/// <summary>
		/// Shifts every label one slot lower in enumeration order, so labels 2–5 become 1–4. The
		/// pass stops at the first label that would reach 0, which means nothing moves while the
		/// first label is at 1.
		/// </summary>
		public void MoveTimeChartsUp()
		{
			foreach (KeyValuePair<CellNumberLabel, IChartController> keyValuePair in _timeChartControllers)
			{
				var cellNumberLabel = keyValuePair.Key;

				int layoutPosition = cellNumberLabel.LayoutPosition;
				layoutPosition--;

				// Если выходим за левую грань - ничего не отображаем
				if (layoutPosition <= 0)
					return;

				cellNumberLabel.LayoutPosition = layoutPosition;

				IChartController timeChartController = keyValuePair.Value;
				if (timeChartController == null)
					return;

				timeChartController.DetachCell();

				var cellController = AttachedCellControllers
					.FirstOrDefault(controller => controller.LayoutPosition == layoutPosition);

				if (cellController != null)
				{
					timeChartController.AttachCell(cellController);
					timeChartController.UpdateShowedInterval(_currentWorkingInterval);
				}
			}
		}

		public void MoveTimeChartsDown()
		{
			// Walks the charts in reverse, so that the label nearest the bound is checked first.
			// With 9 cells, labels 1–4 become 2–5. Nothing moves once the last label equals
			// _cellCount.
			foreach (KeyValuePair<CellNumberLabel, IChartController> keyValuePair in _timeChartControllers.Reverse())
			{
				CellNumberLabel cellNumberLabel = keyValuePair.Key;

				int layoutPosition = cellNumberLabel.LayoutPosition;
				layoutPosition++;

				// Если выходим за правую грань - ничего не отображаем
				if (layoutPosition > _cellCount)
				{		
					return;
				}

				cellNumberLabel.LayoutPosition = layoutPosition;

				IChartController timeChartController = keyValuePair.Value;
				if (timeChartController == null)
					return;

				timeChartController.DetachCell();

				var cellController = AttachedCellControllers
					.FirstOrDefault(controller => controller.LayoutPosition == layoutPosition);

				if (cellController != null)
				{
					timeChartController.AttachCell(cellController);
					timeChartController.UpdateShowedInterval(_currentWorkingInterval);
				}
			}
		}

		/// <summary>
		/// Shifts the window by the given minutes and keeps the shift only if both ends stay inside
		/// the initial interval. Example: initial 10:00–12:00, current 10:30–11:30, +20 gives
		/// 10:50–11:50, which is accepted.
		/// </summary>
		private ITimeInterval MoveTimeCharts(double minutes)
		{
			DateTime initialWorkingIntervalStart = _initialWorkingInterval.Start;
			DateTime initialWorkingIntervalEnd = _initialWorkingInterval.End;

			DateTime currentWorkingIntervalStart = _currentWorkingInterval.Start;
			DateTime currentWorkingIntervalEnd = _currentWorkingInterval.End;

			currentWorkingIntervalStart = currentWorkingIntervalStart.AddMinutes(minutes);
			currentWorkingIntervalEnd = currentWorkingIntervalEnd.AddMinutes(minutes);

			if (currentWorkingIntervalStart >= initialWorkingIntervalStart
				&& currentWorkingIntervalStart <= initialWorkingIntervalEnd
				&& currentWorkingIntervalEnd >= initialWorkingIntervalStart
				&& currentWorkingIntervalEnd <= initialWorkingIntervalEnd)
			{
				_currentWorkingInterval = new TimeInterval(currentWorkingIntervalStart, currentWorkingIntervalEnd);
			}

			if (_timePanelView != null)
			{
				// Button state follows the shifted candidate, even when that candidate was
				// rejected and the stored window did not change.
				_timePanelView.EnableMoveLeftButton(currentWorkingIntervalStart > initialWorkingIntervalStart);
				_timePanelView.EnableMoveRightButton(currentWorkingIntervalEnd < initialWorkingIntervalEnd);
			}

			return _currentWorkingInterval;
		}

		public void MoveTimeChart(double minutes)
		{
			// The returned interval is _currentWorkingInterval, so every chart, the timeline and
			// the scroll bar get the same window.
			ITimeInterval timeInterval = MoveTimeCharts(minutes);

			// Перерисовываем таймчарты
			IChartController timeChartController;
			foreach (KeyValuePair<CellNumberLabel, IChartController> keyValuePair in _timeChartControllers)
			{
				timeChartController = keyValuePair.Value;
				timeChartController.UpdateShowedInterval(timeInterval);
			}
			_timelineChartController.UpdateShowedInterval(timeInterval);
			_scrollBarController.UpdateShowedInterval(_currentWorkingInterval);
		}

		public void SetWorkingInterval(ITimeInterval workInterval)
		{
			// The current window shares the initial object. That makes EnableNavigationButtons
			// disable panning until the window is zoomed.
			_initialWorkingInterval = workInterval;
			_currentWorkingInterval = _initialWorkingInterval;

			if (_timelineChartController != null)
			{
				_timelineChartController.UpdateShowedInterval(_currentWorkingInterval);
			}
			if (_scrollBarController != null)
			{
				_scrollBarController.InitialTimeInterval = _initialWorkingInterval;
				_scrollBarController.UpdateShowedInterval(_currentWorkingInterval);
			}

			EnableNavigationButtons();
		}

		public void SetControllerView(IView view)
		{
			// Only the first view is wired. Later calls are ignored, so a replacement view never
			// receives the charts.
			if (_timePanelView == null)
			{
				_timePanelView = (ITimePanelView)view;

				// −1 is passed as the cell count before any layout is known.
				_timePanelView.AddTimeChartsToPanel(_timeChartControllers, -1);
				_timePanelView.AddTimeLine(_timelineChartController);
				_timePanelView.AddScrollBar(_scrollBarController);

				// This re-sends the interval now that a view exists. It also resets any zoom made
				// before the view was set.
				SetWorkingInterval(_initialWorkingInterval);
			}
		}

		public void MouseWheel(int increment, double location)
		{
			_timeChartMouseLocation = location;
			// Any non-positive increment, zero included, zooms out.
			_timeChartScaleValue = increment > 0 ? 0.8 : 1.2;

			RescaledShowedInterval();

			// Перерисовываем таймчарты
			IChartController timeChartController;
			foreach (KeyValuePair<CellNumberLabel, IChartController> keyValuePair in _timeChartControllers)
			{
				timeChartController = keyValuePair.Value;
				timeChartController.UpdateShowedInterval(_currentWorkingInterval);
			}
			_timelineChartController.UpdateShowedInterval(_currentWorkingInterval);
			_scrollBarController.UpdateShowedInterval(_currentWorkingInterval);

			EnableNavigationButtons();
		}

		private void PlaylistHolderOnPlaylistAttachedToCell(
			object sender, PlaylistAttachmentEventArgs eventArgs)
		{
			// Присоединяем плейлист к контроллеру таймчарта
			AttachCell(eventArgs.Cell);
		}

		private void PlaylistOnDetachedFromCell(object sender, PlaylistAttachmentEventArgs e)
		{
			// Отсоединяем плейлист к контроллеру таймчарта
			DetachCell(e.Cell);
		}
	}
}
