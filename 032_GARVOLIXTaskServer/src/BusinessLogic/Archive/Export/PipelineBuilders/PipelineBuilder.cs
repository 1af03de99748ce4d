/*
 * Assembles an ordered export pipeline for one channel and time range. The generic argument
 * supplies the first step, and the constructor flag decides whether a cut step is added. The
 * device's RTSP setting and vendor then choose between two chains. Without RTSP, pieces are
 * converted to MPEG, joined in stages and written in the final output format under a name built
 * from device, channel and both times. With RTSP, pieces are joined into one MKV and moved to that
 * name.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Concatenators;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Converters;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Cutters;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.PipelineService;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders
{
    /// <summary>
    /// TTransportStep needs a parameterless constructor so BuildPipeline can create it directly as
    /// the first step.
    /// </summary>
    internal abstract class PipelineBuilder<TTransportStep> : IPipelineBuilder where TTransportStep : ITransportStep, new()
    {
        /// <summary>
        /// Uses only dots, underscores and hyphens, so the timestamp stays usable inside a file
        /// name, in the form day.month.year_hour-minute-second.
        /// </summary>
        private const string DateTimePattern = "dd.MM.yyyy_HH-mm-ss";

        /// <summary>
        /// Read once when each closed generic type is initialized, so later changes to the
        /// parameter are not seen by builders of that type.
        /// </summary>
        private static readonly int AviConcatNumber = ServerNodeParameters.Instance.Export_AviConcatNumber;

        /// <summary>
        /// Fixed per subclass through the constructor; the local copy builders pass true and the
        /// device builders pass false.
        /// </summary>
        private readonly bool _pipelineNeedCutStep;

        protected PipelineBuilder(bool pipelineNeedCutStep = false)
        {
            _pipelineNeedCutStep = pipelineNeedCutStep;
        }

        public virtual IPipeline BuildPipeline(MarshalChannel channel, DateTime eventStart, DateTime eventEnd)
        {
            var pipeline = new ExportPipeline();

            var vendorId = channel.CoupledDevice.Vendor.Id;
            var rtsfEnabled = channel.CoupledDevice.RtspEnabled;
            // Chosen per channel; every concatenation step in this pipeline creates its own
            // concatenator from this provider.
            var concatProvider = ConcatenatorProviderFactory.GetConcatenatorProvider(channel);
            var fileName = GetFileName(channel, eventStart, eventEnd);

            // The transport step is always first, so every later step works on what it produces.
            pipeline.AddStep(new TTransportStep());

            // Conversion and staged merging apply only to non-RTSP channels; RTSP pieces go
            // straight on to the optional cut and the final join.
            if (!rtsfEnabled)
            {
                // Only the Xm vendor gets the output parser, placed before conversion.
                if (vendorId == MarshalVendor.Xm.Id)
                {
                    pipeline.AddStep(new XmDownloadOutputParser());
                }

                if (vendorId == MarshalVendor.Dahua.Id || vendorId == MarshalVendor.Xm.Id)
                {
                    pipeline.AddStep(new VendorRawToAviConverterStep());
                    pipeline.AddStep(new ToMpegConverterStep("mp2"));
                    // Pieces are first joined in groups limited by AviConcatNumber, then
                    // everything left is merged into one MPEG, with int.MaxValue used as the
                    // limit.
                    pipeline.AddStep(new NonReentrantConcatStep(concatProvider, AviConcatNumber));
                    pipeline.AddStep(new ConcatenateNStep(concatProvider, int.MaxValue, ".mpeg"));
                    pipeline.AddStep(new FilterYieldCommandStep());
                }
                else
                {
                    // Vendors other than Dahua and Xm only get the MPEG conversion and skip the
                    // staged merge.
                    pipeline.AddStep(new ToMpegConverterStep("mp2"));
                }
            }

            // The cut step sits after conversion and before the final join, so it receives MPEG or
            // MKV pieces to match the chain.
            if(_pipelineNeedCutStep)
            {
                pipeline.AddStep(CreateCutStep(rtsfEnabled));
            }

            if(!rtsfEnabled)
            {
                // The final non-RTSP join uses a limit of 10, and its result is converted to the
                // output format named by fileName and ExportFileMask.
                pipeline.AddStep(new ConcatenateNStep(concatProvider, 10, ".mpeg"));
                pipeline.AddStep(new ConvertToOutputFormatStep(fileName, ApplicationSettings.ExportFileMask));
            }
            else
            {
                // For RTSP, everything is joined into one MKV, and MoveStep gives it the final
                // name with the .mkv extension.
                pipeline.AddStep(new ConcatenateNStep(concatProvider, int.MaxValue, ".mkv"));
                pipeline.AddStep(new MoveStep(fileName + ".mkv"));
            }
            
            return pipeline;
        }

        private string GetFileName(MarshalChannel channel, DateTime start, DateTime end)
        {
            var fileName = $"{channel.CoupledDevice.Name}_{channel.Name}_{start.ToString(DateTimePattern)}_{end.ToString(DateTimePattern)}";
            // Device and channel names can hold characters that are not allowed in file names, so
            // the helper replaces them.
            return ReplaceInvalidCharacterHelper.ReplaceInvalidsCharacters(fileName);
        }

        /// <summary>
        /// The cutter and extension must match the chain in BuildPipeline: RtspUtil for MKV pieces,
        /// FFmpeg for MPEG pieces.
        /// </summary>
        private ICutStep CreateCutStep(bool rtspEnabled)
        {
            if (rtspEnabled)
            {
                return new CutStep(new RtspUtilCutterProvider(), ".mkv");
            }

            return new CutStep(new FFmpegCutterProvider(), ".mpeg");
        }
    }
}
