using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Exporters.Base
{
    /// <summary>
    /// Base of the fragment exports: the requested fragments apply to every requested channel.
    /// </summary>
    internal abstract class FragmentExporterBase<TRecord> : ExporterBase<MarshalPackInfoFragments>
    {
        /// <summary>
        /// The channel's records that fall in the fragments, without repeats.
        /// </summary>
        protected abstract List<TRecord> GetRecordFiles(Guid guidChannel, List<MarshalPackFragment> fragments);

        /// <summary>
        /// Picks, per channel, its records in the requested fragments and the fragments in which
        /// the channel has a record. A channel with no record in any fragment is left out of both
        /// dictionaries; when no channel is left a PackingNotFoundException is thrown.
        /// </summary>
        protected void CheckFilesAndFragments(List<MarshalChannel> channels,
            out Dictionary<Guid, List<TRecord>> recordFiles,
            out Dictionary<Guid, List<MarshalPackFragment>> fragments)
        {
            recordFiles = new Dictionary<Guid, List<TRecord>>();
            fragments = new Dictionary<Guid, List<MarshalPackFragment>>();
            var requested = InputPack.PackFragments ?? new List<MarshalPackFragment>();

            foreach (var channel in channels)
            {
                if (channel == null || recordFiles.ContainsKey(channel.Guid))
                {
                    continue;
                }

                var channelFiles = GetRecordFiles(channel.Guid, requested);
                if (channelFiles.Count == 0)
                {
                    continue;
                }

                var channelFragments = requested
                    .Where(fr => GetRecordFiles(channel.Guid, new List<MarshalPackFragment> { fr }).Count > 0)
                    .ToList();
                if (channelFragments.Count == 0)
                {
                    continue;
                }

                recordFiles.Add(channel.Guid, channelFiles);
                fragments.Add(channel.Guid, channelFragments);
            }

            if (recordFiles.Count == 0)
            {
                throw new PackingNotFoundException();
            }
        }
    }
}
