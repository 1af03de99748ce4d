/*
 * Tests the base fragment exporter's selection step through a subclass. The subclass serves
 * records from a dictionary and keeps only records that overlap a requested fragment.
 * CheckFilesAndFragments must then keep channels and fragments that have records and throw
 * PackingNotFoundException when none do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // A fragment export keeps, per channel, only the requested fragments in which the channel has a
    // record; a channel without records is left out, and no records at all fails the export.
    public class ExportFragmentSelectionTests
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Puts the requested fragments into InputPack and answers GetRecordFiles from a
        /// per-channel dictionary instead of storage.
        /// </summary>
        private class Exporter : FragmentExporterBase<MarshalDeviceRecord>
        {
            private readonly Dictionary<Guid, List<MarshalDeviceRecord>> _records;

            public Exporter(List<MarshalPackFragment> fragments, Dictionary<Guid, List<MarshalDeviceRecord>> records)
            {
                InputPack = new MarshalDevicePackInfoFragments { PackFragments = fragments };
                _records = records;
            }

            public void Select(List<MarshalChannel> channels, out Dictionary<Guid, List<MarshalDeviceRecord>> files,
                out Dictionary<Guid, List<MarshalPackFragment>> fragments)
            {
                CheckFilesAndFragments(channels, out files, out fragments);
            }

            protected override List<MarshalDeviceRecord> GetRecordFiles(Guid guidChannel, List<MarshalPackFragment> fragments)
            {
                List<MarshalDeviceRecord> records;
                // A channel missing from the dictionary gets an empty list rather than an
                // exception.
                if (!_records.TryGetValue(guidChannel, out records)) return new List<MarshalDeviceRecord>();
                // Strict overlap test. Record 07–10 against fragment 08–09 gives 7 < 9 and 10 > 8,
                // so they overlap. A record ending exactly when a fragment starts does not count.
                return records.Where(r => fragments.Any(f => r.StartTime < f.DateEnd && r.EndTime > f.DateStart)).ToList();
            }

            protected override List<Task<IExportStepOutput>> CreateExportTasks(CancellationToken cancellationToken, out int inputLength)
            {
                // The selection tests never reach this step.
                throw new InvalidOperationException();
            }
        }

        private static MarshalPackFragment Fragment(int fromHour, int toHour)
        {
            // Fragments are the fixed Day plus hour offsets.
            return new MarshalPackFragment(Day, TimeSpan.FromHours(fromHour), TimeSpan.FromHours(toHour));
        }

        private static MarshalDeviceRecord Record(int fromHour, int toHour)
        {
            return new MarshalDeviceRecord { StartTime = Day.AddHours(fromHour), EndTime = Day.AddHours(toHour) };
        }

        [Fact]
        public void CheckFilesAndFragments_KeepsOnlyChannelsAndFragmentsWithRecords()
        {
            var withRecords = new MarshalChannel { Guid = Guid.NewGuid() };
            var withoutRecords = new MarshalChannel { Guid = Guid.NewGuid() };
            var morning = Fragment(8, 9);
            var evening = Fragment(20, 21);
            // Record 07–10 overlaps the 08–09 fragment, but not 20–21 because 10 > 20 is false.
            var exporter = new Exporter(new List<MarshalPackFragment> { morning, evening },
                new Dictionary<Guid, List<MarshalDeviceRecord>> { { withRecords.Guid, new List<MarshalDeviceRecord> { Record(7, 10) } } });

            Dictionary<Guid, List<MarshalDeviceRecord>> files;
            Dictionary<Guid, List<MarshalPackFragment>> fragments;
            exporter.Select(new List<MarshalChannel> { withRecords, withoutRecords }, out files, out fragments);

            // The channel with no records is left out of the result.
            Assert.Equal(new[] { withRecords.Guid }, files.Keys);
            // Only the morning fragment is kept for the channel.
            Assert.Equal(new[] { morning }, fragments[withRecords.Guid]);
        }

        [Fact]
        public void CheckFilesAndFragments_NoRecordInAnyFragment_Throws()
        {
            var channel = new MarshalChannel { Guid = Guid.NewGuid() };
            // Record 12–13 against fragment 08–09 fails 12 < 9, so nothing overlaps and selection
            // throws.
            var exporter = new Exporter(new List<MarshalPackFragment> { Fragment(8, 9) },
                new Dictionary<Guid, List<MarshalDeviceRecord>> { { channel.Guid, new List<MarshalDeviceRecord> { Record(12, 13) } } });

            Dictionary<Guid, List<MarshalDeviceRecord>> files;
            Dictionary<Guid, List<MarshalPackFragment>> fragments;
            Assert.Throws<PackingNotFoundException>(() => exporter.Select(new List<MarshalChannel> { channel }, out files, out fragments));
        }
    }
}
