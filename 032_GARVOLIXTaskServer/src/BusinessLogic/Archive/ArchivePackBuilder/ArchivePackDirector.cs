/*
 * Drives one archive export. ExportInternal checks write access to the builder's output directory,
 * then walks the FFmpegArgument items the builder generates. It sets aside items flagged HasError
 * and passes the rest to StartExport, which runs each item's children and then the item itself
 * through PackProcess. Progress and outcome reach callers only through the public event-handler
 * fields. ExportAsync, RetryExportAsync and ExportStopAsync share _cancellationTokenSource, and
 * RetryExportAsync reuses the builder remembered in _notLoadedBuilder. Temporary files are removed
 * after each argument and again for the whole builder when the run ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.ArhiveEventArgs;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    ///     Director of ArchivePackBuilder. Control process of exporting.
    /// </summary>
    public class ArchivePackDirector
    {
        /// <summary>
        /// Executable path given to every PackProcess that StartExport creates, for child arguments
        /// and main arguments alike.
        /// </summary>
        private const string ProcessName = @"Vendors\ffmpeg.exe";
        /// <summary>
        /// Arguments that came out of generation with HasError set; in this class entries are only
        /// added. A non-empty list is what makes ExportInternal keep the builder for
        /// RetryExportAsync.
        /// </summary>
        private readonly List<FFmpegArgument> _notLoaded = new List<FFmpegArgument>();
        /// <summary>
        /// Builder of the most recent run that produced HasError arguments. It stays null until
        /// such a run happens, and a later run without failures does not reset it.
        /// </summary>
        private ArchivePackBuilderBase _notLoadedBuilder;
        /// <summary>
        /// Created by ExportAsync or RetryExportAsync and cancelled by ExportStopAsync; each new
        /// async call replaces the field.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Обработчик события, вызываемого перед запуском упаковщика.
        /// </summary>
        public EventHandler<ArchivePackStartEventArgs> OnStart;
        /// <summary>
        /// Обработчик события, вызываемого во время выполнения работы упаковщика каждый раз, когда завершается очередная операция.
        /// </summary>
        public EventHandler<ArchivePackNextEventArgs> OnNext;
        /// <summary>
        /// Обработчик события вызывается, когда обработка архива завершилась, мы получили экспортированный файл.
        /// </summary>
        public EventHandler<ArchivePackFinishEventArgs> OnFinish;
        /// <summary>
        /// Обработчик события, вызываемого при возникновении ошибки при обработке архива.
        /// </summary>
        public EventHandler<ArchivePackErrorEventArgs> OnError;
        /// <summary>
        /// Окончание загрузки очередного фрагмента.
        /// </summary>
        public EventHandler<DownloadProgressUpdatedEventArgs> OnDownloadedProgress;
        /// <summary>
        /// Изменены стадии выполнения экспорта архива.
        /// </summary>
        public EventHandler<ArchivePackOnNextStage> OnNextStage;

        /// <summary>
        /// Relays the builder's download progress with this director as sender; ExportInternal
        /// subscribes it only for the length of one run.
        /// </summary>
        private void downloading_OnDownloadProgress(object sender, DownloadProgressUpdatedEventArgs e)
        {
            if (OnDownloadedProgress != null)
                OnDownloadedProgress(this, e);
        }

        /// <summary>
        /// Выполнить экспорт фрагментов видеозаписи.
        /// </summary>
        /// <param name="builder">Тип построителя, который определяет набор действий, необходимых для выполнения определенного типа экспорта видеозаписи.</param>
        /// <param name="cancellationTokenSource">Объект, позволяющий выполнить прерывание выполнения экспорта изнутри.</param>
        public List<string> Export(ArchivePackBuilderBase builder, CancellationTokenSource cancellationTokenSource = null)
        {
            // Runs on the caller's thread. Failures handled inside ExportInternal arrive through
            // OnError while the collected file list is still returned. Cancellation and unexpected
            // exceptions propagate to the caller.
            return ExportInternal(builder, cancellationTokenSource);
        }

        /// <summary>
        /// Выполнить экспорт фрагментов видеозаписи в отдельном потоке.
        /// </summary>
        /// <param name="builder">Тип построителя, который определяет набор действий, необходимых для выполнения определенного типа экспорта видеозаписи.</param>
        public void ExportAsync(ArchivePackBuilderBase builder)
        {
            // A fresh source per call, so ExportStopAsync acts on the most recent run only.
            _cancellationTokenSource = new CancellationTokenSource();

            // The token given to StartNew only keeps the task from starting if it is already
            // cancelled. A running export sees cancellation through the source handed to
            // ExportInternal. The returned file list is discarded, so results arrive only through
            // events.
            System.Threading.Tasks.Task.Factory.StartNew(
                () =>
                    {
                        // Names the pool thread so the export can be told apart in a debugger.
                        Thread.CurrentThread.Name = "ArchivePackDirector.ExportInternal";

                        // Reads the field when the task body runs, not when the task was
                        // scheduled.
                        ExportInternal(builder, _cancellationTokenSource);
                    },
                _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Повторить экспорт фрагментов, которые ранее не были загружены, в отдельном потоке.
        /// </summary>
        public void RetryExportAsync()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // Reruns the remembered builder with retry set. _notLoadedBuilder is null if no
            // earlier run had HasError arguments.
            System.Threading.Tasks.Task.Factory.StartNew(() => ExportInternal(_notLoadedBuilder, _cancellationTokenSource, true), _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Прервать экспорт видеозаписи. Для варианта экспорта, выполняемого на отдельном потоке.
        /// </summary>
        public void ExportStopAsync()
        {
            // After the first call the field is null, so a second call does nothing.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                // Clearing the field lets the next async export create its own source; a running
                // ExportInternal keeps the reference it was given.
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Returns the output paths in the order they were produced. OnFinish fires from finally
        /// whether the run succeeds, reports through OnError or rethrows.
        /// </summary>
        private List<string> ExportInternal(ArchivePackBuilderBase builder,
            CancellationTokenSource cancellationTokenSource = null,
            bool retry = false)
        {
            var files = new List<string>();
            // Last argument seen with IsNeedExports false while a token source exists. Its temp
            // files are removed in finally, which covers a cancellation thrown right after it.
            FFmpegArgument lastCheckedArgument = null;
            // Stays false through the failures reported by OnError. It becomes true only from a
            // StartExport result or an unexpected exception.
            bool hasErrors = false;

            try
            {
                // Проверка на права записи в папку
                if (!CheckFolderPermissions(builder.OutputDirectory))
                    throw new UnauthorizedAccessException();

                // Taken once before the loop and passed unchanged to every OnNext, so progress
                // reads as an index out of this total.
                int countFiles = builder.GetCountFragments();

                if (OnStart != null)
                    OnStart(this, new ArchivePackStartEventArgs(countFiles));

                // Runs after the permission check. For a directory that does not exist yet,
                // CheckFolderPermissions ends in its catch and returns true.
                builder.CreateDirectoryIfNotExist();

                // Unsubscribed in finally. If an exception comes before this line, the -= there
                // has no effect.
                builder.OnDownloadedProgress += downloading_OnDownloadProgress;

                int downloadedFileIndex = 0;

                RaiseOnNextStage(ArchivePackStage.Prepare);

                // downloadedFileIndex advances only inside StartExport, once per main file it
                // processes.
                foreach (FFmpegArgument fFmpegArgument in builder.GenerateArguments(cancellationTokenSource))
                {
                    // Arguments that need no export act as cancellation checkpoints. When a source
                    // exists, the argument is remembered and ExceptionHelper throws if
                    // cancellation was requested. Otherwise the argument is still processed below.
                    if (!fFmpegArgument.IsNeedExports)
                    {
                        if (cancellationTokenSource != null)
                        {
                            lastCheckedArgument = fFmpegArgument;
                            ExceptionHelper.ThrowIfCancellationRequested(cancellationTokenSource);
                        }
                    }

                    FFmpegArgument args = fFmpegArgument;

                    // A failed argument is reported with the error flag and the unchanged index,
                    // then skipped and kept for a retry.
                    if (args.HasError)
                    {
                        _notLoaded.Add(args);

                        if (OnNext != null)
                            OnNext(this,
                                   new ArchivePackNextEventArgs(downloadedFileIndex, countFiles, true));

                        continue;
                    }

                    // The result accumulates into hasErrors, so OnFinish reflects every exported
                    // argument, including earlier ones.
                    hasErrors |= StartExport(args, files, hasErrors, countFiles, cancellationTokenSource,
                                            ref downloadedFileIndex);
                }

                if (_notLoaded.Count != 0)
                    _notLoadedBuilder = builder;

                // Also done in finally; the second pass finds only files that still exist, and
                // DeleteFile skips missing paths.
                ClearTempFiles(builder);
            }
            catch (DownloadedLostConnectionException e)
            {
                if (OnError != null)
                    OnError(this, new ArchivePackErrorEventArgs(e.Message));
            }
            catch (PackingNotFoundException e)
            {
                if (OnError != null)
                    OnError(this, new ArchivePackErrorEventArgs(e.Message));
            }
            catch (UnauthorizedAccessException)
            {
                if (OnError != null)
                    OnError(this, new ArchivePackErrorEventArgs(TaskServerResources.ArchivePackDirector_UnauthorizedAccessException));
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is not turned into OnError; it leaves the method, and OnFinish
                // still fires with hasErrors as it stood.
                throw e;
            }
            catch (IOException)
            {
                // Reported with a fixed resource message rather than the exception text.
                if (OnError != null)
                    OnError(this, new ArchivePackErrorEventArgs(TaskServerResources.ArchivePackDirector_IOException));
            }
            catch(Exception e)
            {
                // Set before the rethrow so that OnFinish, raised in finally, reports the failure.
                hasErrors = true;

                throw e;
            }
            finally
            {
                // Cleanup order: detach the progress relay, remove builder temp files, remove the
                // checkpoint argument's temp files, then report the finish.
                builder.OnDownloadedProgress -= downloading_OnDownloadProgress;

                ClearTempFiles(builder);

                if (lastCheckedArgument != null)
                    ClearTempFiles(lastCheckedArgument);

                if (OnFinish != null)
                    OnFinish(this, new ArchivePackFinishEventArgs(hasErrors));
            }
            return files;
        }

        /// <summary>
        /// Goes through DeleteFile, so a file that cannot be deleted is logged rather than thrown.
        /// </summary>
        private void ClearTempFiles(ArchivePackBuilderBase builder)
        {
            List<string> tempDownloaded = builder.GetTempFiles();

            foreach (string tempFile in tempDownloaded)
            {
                DeleteFile(tempFile);
            }
        }

        /// <summary>
        /// Uses File.Delete directly, unlike DeleteFile, so a failed delete here throws to the
        /// caller.
        /// </summary>
        private void ClearTempFiles(FFmpegArgument fFmpegArgument)
        {
            // сначала из чайлда
            foreach (var arg in fFmpegArgument.Child)
            {
                foreach (string tempFile in arg.TempFiles)
                {
                    string tempPath = tempFile;
                    if (File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                }
            }
            foreach (string tempFile in fFmpegArgument.TempFiles)
            {
                string tempPath = tempFile;
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
        }

        /// <summary>
        /// Runs the child arguments first, removing each from Child once run, then the main
        /// argument if it names an output File not already in files. It returns true only when an
        /// exception other than IOException or UnauthorizedAccessException was caught. Those two
        /// propagate to ExportInternal's handlers.
        /// </summary>
        private bool StartExport(FFmpegArgument fFmpegArgument,
            List<string> files,
            bool hasError,
            int countFiles,
            CancellationTokenSource cancellationTokenSource,
            ref int downloadedFileIndex)
        {
            try
            {
                hasError = false;
                int idx = 1;
                // One step per child plus one for the main argument. With 3 children and no
                // failures, stages report 1/4, 2/4 and 3/4, then 4/4. idx is not reset when the
                // pass restarts.
                int count = fFmpegArgument.Child.Count + 1;
                bool needRemove = false;
                bool exportResult;
                // After a child fails, the chain is rewritten and the pass restarts on a fresh
                // snapshot of Child, because later children may have been removed. The loop ends
                // after a full pass with no failure.
                do
                {
                    needRemove = false;
                    foreach (FFmpegArgument fFmpegArgumentChild in fFmpegArgument.Child.ToList())
                    {
                        RaiseOnNextStage(ArchivePackStage.ExecuteArgumentChild, idx, count);

                        exportResult = new PackProcess(ProcessName, 
                            fFmpegArgumentChild.Args,
                            cancellationTokenSource,
                            fFmpegArgument.IsNeedExports).Start();

                        // Removed before its result is checked, so a failed child is not run again
                        // when the pass restarts.
                        fFmpegArgument.Child.Remove(fFmpegArgumentChild);

                        if (!exportResult)
                        {
                            // The failed child's output path; later children that consume it are
                            // patched or dropped.
                            string brokenFile = fFmpegArgumentChild.File;

                            // Исключить сломанный файл из цепочки
                            RemoveBrokenFileFromChain(fFmpegArgument, brokenFile);
                            needRemove = true;
                        }

                        // Deletes only those of the child's temp files whose name no remaining
                        // argument mentions in its Args. Intermediate files still needed by later
                        // steps are kept.
                        DeleteFile(fFmpegArgument, fFmpegArgument.Child, fFmpegArgumentChild.TempFiles);
                        idx++;
                        if (needRemove)
                            break;
                    }
                }
                while (needRemove);

                // An argument with no File only runs its children. A File already in files skips
                // the whole main step, including the downloadedFileIndex increment.
                if (!string.IsNullOrEmpty(fFmpegArgument.File))
                {
                    if (!files.Contains(fFmpegArgument.File))
                    {
                        RaiseOnNextStage(ArchivePackStage.ExecuteArgument, idx, count);

                        PackProcess process = new PackProcess(ProcessName, fFmpegArgument.Args, cancellationTokenSource, fFmpegArgument.IsNeedExports);

                        // Empty or whitespace Args means there is nothing to run, so the step
                        // counts as a success.
                        exportResult = true;

                        // если нет действии с цепочкой
                        // нам нужно только последние данные сохранит в файл
                        if (!string.IsNullOrWhiteSpace(fFmpegArgument.Args))
                            exportResult = process.Start();

                        if (exportResult)
                        {
                            // если экспорт был выполнен для одного файла, то это экспорт из тоннеля
                            // результат будет в .tmp, который нужно будет перевести в итоговый формат
                            if (string.IsNullOrEmpty(fFmpegArgument.Args))
                            {
                                // For an argument with no command, the first temp file is renamed
                                // to the final path. File.Move throws IOException if the target
                                // already exists, and that exception propagates.
                                string tempPath = fFmpegArgument.TempFiles.FirstOrDefault();
                                if (!string.IsNullOrEmpty(tempPath) && File.Exists(tempPath))
                                {
                                    File.Move(tempPath, fFmpegArgument.File);
                                    DeleteFile(tempPath);
                                }
                            }
                            else
                            {
                                // After a successful command, every temp file is deleted and the
                                // list emptied, so ClearTempFiles in finally has nothing left from
                                // it.
                                foreach (string tempFile in fFmpegArgument.TempFiles)
                                {
                                    string tempPath = tempFile;
                                    if (!string.IsNullOrEmpty(tempPath) &&
                                        File.Exists(tempPath))
                                        DeleteFile(tempPath);
                                }

                                fFmpegArgument.TempFiles.Clear();
                            }

                            // Success is confirmed by the file existing. A missing file throws a
                            // plain Exception, which the catch-all below turns into a true result
                            // instead of rethrowing.
                            if (!File.Exists(fFmpegArgument.File))
                            {
                                Logger.Warn(Resource.ArchivePackDirector_FileMissing, fFmpegArgument.File);

                                throw new Exception(Resource.ArchivePackDirector_ErrorExportingFile + fFmpegArgument.File);
                            }

                            files.Add(fFmpegArgument.File);
                        }
                        else
                        {
                            // On a failed command, a zero-length output is deleted. A non-empty
                            // one is kept as a partial result, for example 1 KB of a clip.
                            Logger.Warn(Resource.ArchivePackDirector_ExportCommandFailedWithError, fFmpegArgument.File);

                            // Skip 0 bytes file from ffmpeg.
                            FileInfo fileInfo = new FileInfo(fFmpegArgument.File);

                            if (fileInfo.Exists)
                            {
                                if (fileInfo.Length == 0)
                                    DeleteFile(fFmpegArgument.File);
                                else
                                    files.Add(fFmpegArgument.File);
                            }
                        }

                        // Counts each main file attempted, whether it succeeded or not, unless an
                        // exception was thrown earlier in the step.
                        downloadedFileIndex++;
                    }
                }

            }
            catch (IOException e)
            {
                // The rethrown exception reaches ExportInternal's IOException handler. OnNext in
                // finally still reports hasError as false, the value set at the start.
                throw e;
            }
            catch (UnauthorizedAccessException e)
            {
                throw e;
            }
            catch
            {
                // Swallowed; the caller learns of it only through the returned flag and OnNext.
                hasError = true;
            }
            finally
            {
                try
                {
                    ClearTempFiles(fFmpegArgument);

                    if (OnNext != null)
                        OnNext(this, new ArchivePackNextEventArgs(downloadedFileIndex, countFiles, hasError));
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return hasError;
        }

        /// <summary>
        /// После цепочки склеек ссылаемс только на последний элемент и рекурсивно смотрим кончились ли ссылки и удаляем файл
        /// </summary>
        private static void RemoveBrokenFileFromChain(FFmpegArgument fFmpegArgument,
                                                      string brokenFile)
        {
            // Walks a snapshot of Child, because matching children are removed during the loop.
            // For a concat child, the broken path is cut out and the separators tidied:
            // concat:"a|b|c" without b becomes concat:"a||c" and then concat:"a|c". Without a as
            // well it becomes concat:"b|c".
            foreach (FFmpegArgument child in fFmpegArgument.Child.ToList())
            {
                if (child.Args.Contains(brokenFile))
                {
                    if (child.Args.Contains("concat"))
                    {
                        child.Args = child.Args.Replace(brokenFile, "")
                            .Replace("\"|", "\"")
                            .Replace("||", "|")
                            .Replace("|\"", "\"");

                        // A concat left with nothing, such as concat:"a" without a, becomes
                        // concat:"" and its child is dropped.
                        if (child.Args.Contains("concat:\"\""))
                        {
                            fFmpegArgument.Child.Remove(child);

                            // The dropped child's own output will never exist, so children that
                            // consume it are handled the same way, one level deeper at a time.
                            RemoveBrokenFileFromChain(fFmpegArgument, child.File);
                        }

                    }
                    else
                    {
                        fFmpegArgument.Child.Remove(child);

                        RemoveBrokenFileFromChain(fFmpegArgument, child.File);
                    }
                }
            }
        }

        /// <summary>
        /// The checks run against the parent and its remaining children, not against the child that
        /// owned the paths.
        /// </summary>
        private void DeleteFile(FFmpegArgument fFmpegArgument, List<FFmpegArgument> copyChild, List<string> paths)
        {
            foreach (string tempFile in paths)
            {
                if (FileIsNeedDeleteAsTemp(fFmpegArgument, copyChild, tempFile))
                    DeleteFile(tempFile);
            }
        }

        /// <summary>
        /// Удалить ненужные временные файлы
        /// </summary>
        private void DeleteFile(string path)
        {
            // Empty or missing paths are skipped, and a failed delete is logged instead of thrown.
            if (!string.IsNullOrEmpty(path) &&
                File.Exists(path))
            {
                try
                {

                    File.Delete(path);
                }
                catch (Exception)
                {
                    Logger.Error(Resource.ArchivePackDirector_FailedDeleteFile, path);
                }
            }
        }

        /// <summary>
        /// Проверяет можно ли удалять файл как временный
        /// </summary>
        private bool FileIsNeedDeleteAsTemp(FFmpegArgument mainFmpegArgument,
                                            List<FFmpegArgument> copyChild,
                                            string path)
        {
            // An empty path is never deleted. Only the file name is compared, by substring:
            // C:\t\part1.ts is kept while any remaining Args contains part1.ts.
            if (string.IsNullOrEmpty(path))
                return false;

            string fileName = Path.GetFileName(path);

            return !mainFmpegArgument.Args.Contains(fileName) &&
            copyChild.All(child => !child.Args.Contains(fileName));
        }

        /// <summary>
        /// Проверяем права на запись в папку
        /// </summary>
        /// <param name="directoryPath">папка для проверки</param>
        /// <returns>true если права есть</returns>
        public bool CheckFolderPermissions(string directoryPath)
        {
            // разрешаем по умолчанию
            bool result = true;

            // Only a matching explicit Deny rule for a write-type right makes this return false.
            // Allow rules leave the result true, and an exception ends in the catch with true as
            // well, for example on a missing directory.
            try
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();

                if (current == null || current.User == null || current.Groups == null)
                    return true;

                // Only explicit rules are read; inherited ones are excluded.
                AuthorizationRuleCollection acl = Directory.GetAccessControl(directoryPath).GetAccessRules(true, false, typeof(SecurityIdentifier));

                foreach (FileSystemAccessRule rule in acl.Cast<FileSystemAccessRule>())
                {
                    // A rule applies when its SID is the current user's or belongs to one of the
                    // user's groups.
                    if (rule.IdentityReference.ToString() == current.User.Value ||
                        current.Groups.Contains(rule.IdentityReference))
                    {
                        // HasFlag(Write) needs every bit of the composite Write right, so the
                        // individual write rights are tested separately. A matching Deny returns
                        // at once, whatever Allow rules come before it.
                        if ((rule.FileSystemRights.HasFlag(FileSystemRights.Write)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteData)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteExtendedAttributes)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.AppendData)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteData))
                            && rule.AccessControlType == AccessControlType.Deny)
                            return false;

                        if ((rule.FileSystemRights.HasFlag(FileSystemRights.Write)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteData)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteExtendedAttributes)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.AppendData)
                            || rule.FileSystemRights.HasFlag(FileSystemRights.WriteData))
                            && rule.AccessControlType == AccessControlType.Allow)
                            result = true;
                    }
                }

            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// The Prepare stage is raised with the default 0 of 0.
        /// </summary>
        private void RaiseOnNextStage(ArchivePackStage stage, int current = 0, int count = 0)
        {
            if (OnNextStage != null)
                OnNextStage(this, new ArchivePackOnNextStage(stage, current, count));
        }
    }
}
