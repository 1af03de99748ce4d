using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
	/// <summary>
	/// Предоставляет доступ к архиву с устройств.
	/// </summary>
	public class ArchiveController : IArchiveController
	{
		#region Constants

		public const string TempFolder = @"ArchiveTemp";

		#endregion

		private readonly IRepositoryManager _repositoryManager;

		/// <summary>
		/// Конструктов класса <see cref="ArchiveController"/>.
		/// </summary>
		/// <param name="repositoryManager">Хранилище данных.</param>
		public ArchiveController(IRepositoryManager repositoryManager)
		{
			_repositoryManager = repositoryManager;
		}

		#region Implementation of IArchiveController

		/// <summary>
		/// Запросить события канала за 1 день.
		/// </summary>
		/// <param name="channelId">Id канала.</param>
		/// <param name="date">Дата, за которую нужно вернуть события.</param>
		/// <returns>Список событий за одну дату.</returns>
		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime date)
		{
			return _repositoryManager.ArchiveEventRepository.GetByChannelAndDate(channelId, date, DateTime.Now).ToList();
		}

		/// <summary>
		/// Запросить события канала за указанный интервал.
		/// </summary>
		/// <param name="channelId">Id канала.</param>
		/// <param name="fromDt">Начало интервала.</param>
		/// <param name="toDt">Конец интервала.</param>
		/// <param name="recordEventType">Тип записи(null - любой тип).</param>
		/// <returns>Список событий за интервал.</returns>
		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
		{
			return _repositoryManager.ArchiveEventRepository.GetByChannelAndDateInterval(channelId, fromDt, toDt, DateTime.Now, recordEventType).ToList();
		}

		/// <summary>
		/// Запросить объединенные по времени событий с контрольными фрагментами.
		/// </summary>
		/// <param name="minGap">Время, в начале и в конце события</param>
		public IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
		{
			var result = new List<MarshalArchiveEvent>();

			var events = _repositoryManager.ArchiveEventRepository.GetByChannelAndDateInterval(channelGuid, fromDt, toDt, DateTime.Now, recordEventType);
			foreach (var e in events)
			{
				// Only files with a finished stop time that still exist on disk are kept. An event
				// left with no files produces no group and is dropped from the result.
				e.RecordFiles = e.RecordFiles.WhereFileRecordDone().WhereFileExist().ToList();
				if (e.RecordFiles.Any())
				{
					// One event may yield several groups when gaps between its files exceed
					// minGap.
					var filesGroup = GetFilesGroupByEvents(e, fromDt, toDt, minGap);
					result.AddRange(filesGroup);
				}
			}

			return result;
		}

		/// <summary>
		/// Запросить события канала с указанными фрагментами.
		/// </summary>
		/// <param name="channelId">Id канала.</param>
		/// <param name="fragments">Список фрагментов для выборки событий.</param>
		/// <returns>Список событий с указанными фрагментами.</returns>
		public IEnumerable<MarshalArchiveEvent> GetArchiveEvents(Guid channelId, List<MarshalPackFragment> fragments)
		{
			return _repositoryManager.ArchiveEventRepository.GetByChannelAndDateInterval(channelId, fragments).ToList();
		}

		/// <summary>
		/// Проверить наличие событий для канала за период времени.
		/// </summary>
		/// <param name="channelId">Id канала.</param>
		/// <param name="fromDt">Начало периода времени.</param>
		/// <param name="toDt">Конец периода времени.</param>
		/// <returns>True - события найдены.</returns>
		public bool HasEvents(Guid channelId, DateTime fromDt, DateTime toDt)
		{
			return _repositoryManager.ArchiveEventRepository.HasEvents(channelId, fromDt, toDt);
		}

		/// <summary>
		/// Посчитать количество событий.
		/// </summary>
		public int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType)
		{
			return _repositoryManager.ArchiveEventRepository.CountEvents(channelGuid, fromDt, toDt, recordEventType);
		}

		/// <summary>
		/// Посчитать количество событий, по склеенным событиям.
		/// </summary>
		public int CountEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
		{
			IList<MarshalArchiveEvent> records = GetArchiveEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGap);
			// This counts merged groups, not stored events, so it runs the full grouping including
			// the disk checks.
			return records.Count();
		}

		/// <summary>
		/// Возвращает список дат, за который есть события.
		/// </summary>
		/// <param name="channels">Список необходимых идентификаторов каналов для выборки.</param>
		/// <param name="fromDt">С даты.</param>
		/// <param name="toDt">По дату.</param>
		/// <returns>Список дат.</returns>
		public List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt)
		{
			return _repositoryManager.ArchiveEventRepository.GetEventsByDay(channels, fromDt, toDt);
		}

		/// <summary>
		/// Получить значение <see cref="MarshalArchiveEvent"/> по его внешнему идентификатору.
		/// </summary>
		public MarshalArchiveEvent GetArchiveEventByExtGuid(Guid extGuid)
		{
			return _repositoryManager.ArchiveEventRepository.GetByExtGuid(extGuid);
		}

		#endregion

		/// <summary>
		/// Получить список объединенных по времени записей.
		/// </summary>
		public IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			IEnumerable<MarshalRecordFile> records = _repositoryManager.RecordFileRepository.GetRecordFilesInInterval(channelGuid, fromDt, toDt);

			// Sorting by start here makes First below the earliest-starting file of the synthetic
			// event.
			records = records.
				WhereFileRecordDone().
				OrderBy(x => x.StartRecord).
				ToList();

			records = records.WhereFileExist().ToList();

			// All files of the interval are wrapped in one synthetic event with empty ids, so the
			// same grouping used for real events splits them.
			return records.Any() ?
				GetFilesGroupByEvents(
					new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer)
					{
						Guid = Guid.Empty,
						ChannelGuid = channelGuid,
						EventType = (MarshalRecordEventType)100,
						ExternalEvent = Guid.Empty,
						RecordFiles = records.ToList(),
						StartTime = records.First().StartRecord,
						StopTime = records.Last().StopRecord ?? DateTime.Now
					},
					fromDt,
					toDt,
					minGap) :
				 new List<MarshalArchiveEvent>();
		}

		/// <summary>
		/// Посчитать количество групп.
		/// </summary>
		public int CountRecordFilesGroupNumber(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			IList<MarshalArchiveEvent> group = GetGroupedRecordFilesFromInterval(channelGuid, fromDt, toDt, minGap);
			return group.Count();
		}

		/// <summary>
		/// Repeatedly takes the earliest remaining file and chains the files that follow it within
		/// the gap. For example, with minGap 5, files 10:00-10:05, 10:05:02-10:10 and 10:20-10:25
		/// give two groups: 10:00-10:10 and 10:20-10:25.
		/// </summary>
		private static IList<MarshalArchiveEvent> GetFilesGroupByEvents(MarshalArchiveEvent av, DateTime filterStartTime, DateTime filterStopTime, int minimumGapInSeconds)
		{
			var result = new List<MarshalArchiveEvent>();

			var files = av.RecordFiles.OrderBy(f => f.StartRecord).ToList();

			MarshalRecordFile file;
			// Each pass removes at least the head file, so the loop ends once every file belongs
			// to a group.
			while ((file = files.FirstOrDefault()) != null)
			{
				var concatenatedFiles = new List<MarshalRecordFile> { file };
				concatenatedFiles.AddRange(GetNextFiles(files, file, minimumGapInSeconds));
				foreach (MarshalRecordFile concatenatedFile in concatenatedFiles)
				{
					files.Remove(concatenatedFile);
				}

				var avNew = (MarshalArchiveEvent)av.Clone();
				avNew.RecordFiles = concatenatedFiles;
				DateTime minFileTime = concatenatedFiles.Select(rf => rf.StartRecord).Min();
				// The group start is the later of the earliest file start and the event start,
				// then raised to the filter start.
				avNew.StartTime = minFileTime > av.StartTime ? minFileTime : av.StartTime;
				if (avNew.StartTime < filterStartTime)
				{
					avNew.StartTime = filterStartTime;
				}
				// Max throws on an empty sequence, so at least one file in the group must have
				// StopRecord; the callers pass only finished files.
				DateTime maxFileTime = concatenatedFiles.Where(rf => rf.StopRecord.HasValue).Select(rf => rf.StopRecord.Value).Max();
				// An event without StopTime takes the latest file stop; otherwise the earlier of
				// the two is used, then capped at the filter stop.
				avNew.StopTime = !av.StopTime.HasValue || maxFileTime < av.StopTime.Value ? maxFileTime : av.StopTime;
				if (avNew.StopTime > filterStopTime)
				{
					avNew.StopTime = filterStopTime;
				}

				result.Add(avNew);
			}

			return result;
		}

		private static IEnumerable<MarshalRecordFile> GetNextFiles(IList<MarshalRecordFile> files, MarshalRecordFile file, int minimumGapInSeconds = 1)
		{
			// A negative gap is treated as zero, so only files starting at or before the current
			// chain end are chained.
			if (minimumGapInSeconds < 0) minimumGapInSeconds = 0;

			var result = new List<MarshalRecordFile>();
			if (!file.StopRecord.HasValue)
			{
				return result;
			}
			DateTime stop = file.StopRecord.Value;
			MarshalRecordFile next = null;

			MarshalRecordFile lastResult = null;
			// This works on a copy; the caller removes the returned files from its own list.
			var filesClone = files.ToList();
			// Candidates must start no earlier than the first file's stop, while the gap is
			// measured from the last chained stop; an overlap gives a negative gap and passes.
			while ((next = filesClone.FirstOrDefault(rf => rf != next && rf.StartRecord >= file.StopRecord.Value && (rf.StartRecord - stop).TotalSeconds <= minimumGapInSeconds)) != null)
			{
				if (lastResult == next) break;
				if (!next.StopRecord.HasValue) continue;
				stop = next.StopRecord.Value;
				lastResult = next;
				result.Add(next);

				filesClone.Remove(next);
			}

			return result;
		}
	}

	/// <summary>
	/// События пересечения.
	/// </summary>
	internal static class EventIntersectionExtension
	{
		/// <summary>
		/// Получить все записи, в которых существует файл.
		/// </summary>
		public static IEnumerable<MarshalRecordFile> WhereFileExist(this IEnumerable<MarshalRecordFile> source)
		{
			// File.Exists is evaluated per record and returns false rather than throwing for
			// missing or inaccessible paths.
			return source.Where(rf => File.Exists(rf.FilePath));
		}

		/// <summary>
		/// Получить все записи, с корректным временем окончания записи, т.к. запись еще могла быть не окончена.
		/// </summary>
		public static IEnumerable<MarshalRecordFile> WhereFileRecordDone(this IEnumerable<MarshalRecordFile> source)
		{
			// A stop time at exactly 00:00:00 is treated like a missing one, as an unfinished
			// record.
			return source.Where(rf => rf.StopRecord.HasValue && rf.StopRecord.Value.TimeOfDay != TimeSpan.Zero);
		}
	}
}
