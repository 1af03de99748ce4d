/*
 * Converts a vendor-specific raw recording to AVI through the device vendor's SDK, which comes
 * from the IoC container, and emits every usable resulting file. The step checks that the input
 * file exists, builds exporter info from the source channel's device, and blocks on the vendor
 * repack task. Temp files reported by the vendor are added to TempFiles. Each output file is then
 * probed until it can be read, and tiny files are discarded. An ExportYieldCommand is appended
 * after the files when the output holds anything.
 */
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.PluginCore.Info.DeviceRecords;

using System.IO;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Converters
{
    /// <summary>
    /// Expects a single ExportFile whose SourceChannel has a CoupledDevice; both are dereferenced
    /// without checks.
    /// </summary>
    class VendorRawToAviConverterStep : ConverterStepBase
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VendorRawToAviConverterStep"/>. 
        /// </summary>
        public VendorRawToAviConverterStep()
            : base(".avi") { }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            var fileIn = CurrentInput[0] as ExportFile;
            string destFile = GetTempFileName();

            ExportLogger.Debug(Core.Resource.VendorRawToAviConverterStep_ConvertFileFromVendorFormatToAvi, fileIn.FileName);

            // A missing input file ends the step with a debug log only, leaving the output as it
            // was.
            if (!System.IO.File.Exists(fileIn.FileName))
            {
                ExportLogger.Debug(Core.Resource.VendorRawToAviConverterStep_FileDoesNotExist);
                return currentOutput;
            }
            else
            {
                // The linked source lets the step's token cancel the vendor call; the source is
                // disposed when the block ends.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    var factory = IoCServiceServer.Instance.Get<IVendorFactory>();

                    DeviceRecordExporterInfo info = fileIn.SourceChannel.CoupledDevice.ToDeviceRecordExporterInfo(fileIn.FileName, destFile);
                    var repackrTask = factory.DeviceRePackRecordAsync(
                        fileIn.SourceChannel.CoupledDevice.VendorId,
                        info,
                        cts);


                    // Reading Result blocks until the repack finishes; a faulted task surfaces
                    // here as an AggregateException.
                    var result = repackrTask.Result;

                    // Temp files are recorded before the success check, so they are added even
                    // when the repack fails.
                    if (result.TempFiles != null)
                        TempFiles.AddRange(result.TempFiles);


                    if (result.ExecuteResult.IsSuccess)
                    {
                        bool isfillok;
                        foreach (var item in result.Files)
                        {
                            isfillok = true;
                            // Retries every 100 ms for as long as the file cannot be accessed,
                            // until the step is cancelled; a missing file is left out of the output.
                            while (true)
                            {
                                // Cancellation ends the wait with OperationCanceledException
                                // instead of leaving the loop quietly.
                                token.ThrowIfCancellationRequested();
                                try
                                {
                                    Thread.Sleep(100);
                                    // Files under 10 * 1024 = 10240 bytes are deleted and left
                                    // out; for example, a 4 KB file is dropped while a 12 KB file
                                    // is kept.
                                    if (new FileInfo(item).Length < 10 * 1024)
                                    {
                                        File.Delete(item);
                                        isfillok = false;
                                    }
                                    break;
                                }
                                catch (FileNotFoundException)
                                {
                                    // FileNotFoundException and DirectoryNotFoundException derive
                                    // from IOException, so they must stay ahead of the general
                                    // catch that retries. Otherwise a missing file would keep the
                                    // loop spinning until cancellation.
                                    isfillok = false;
                                    break;
                                }
                                catch (DirectoryNotFoundException)
                                {
                                    isfillok = false;
                                    break;
                                }
                                catch (IOException)
                                {
                                }
                            }

                            if (isfillok)
                                currentOutput.OutputData.Add(
                                new ExportFile(
                                    fileIn,
                                    item,
                                    true));
                        }
                        // The yield command is added only when the output holds an element, so a
                        // run whose files were all discarded emits nothing.
                        if (currentOutput.OutputData.Count > 0)
                            currentOutput.OutputData.Add(new ExportYieldCommand());
                    }
                    else
                    {
                        // An SDK failure is logged and leaves the output unchanged.
                        ExportLogger.Error(Core.Resource.VendorRawToAviConverterStep_SDKConversionFailed);
                    }
                }

                return currentOutput;
            }
        }
    }
}
