/*
 * Supplies the file-system queries the archive cleaner relies on: recursive file listings filtered
 * by age or sorted oldest first, directory and file sizes, free space inside a folder quota, and
 * drive capacity lookups. Free space is computed two ways: when the folder is the only ordinary
 * directory on its drive, from drive free space minus the part of the drive outside the quota;
 * otherwise as quota minus the folder's measured size. Directory sizes are kept in the
 * process-wide MemoryCache for 20 seconds, so repeated checks within that window reuse one scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;

using Resource = GARVOLIX.TaskServer.Core.Resource;
using GARVOLIX.Utils.Logger;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    public class ArchiveCleanerDirectoryHelper : IArchiveCleanerDirectoryHelper
    {
        /// <summary>
        /// Lists all file names eagerly; the age filter runs lazily on enumeration but compares
        /// against the time captured here. With daysCount 30, a file last written 30.5 days earlier
        /// is included and one written 29.9 days earlier is not; daysCount 0 matches every file not
        /// dated in the future.
        /// </summary>
        public IEnumerable<FileInfo> GetFilesByAge(string path, int daysCount)
        {
            var strings = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);

            var now = DateTime.Now;

            return strings.Select(name => new FileInfo(name)).Where(f => (now - f.LastWriteTime).TotalDays >= daysCount);
        }

        public IEnumerable<FileInfo> GetFilesByDirectory(string path)
        {
            return new DirectoryInfo(path).EnumerateFiles("*.*", SearchOption.AllDirectories);
        }

        /// <summary>
        /// Files whose full path matches an entry in recordingsFiles are left out; null or empty
        /// recordingsFiles means no exclusions. The result is a materialized list sorted oldest
        /// write time first.
        /// </summary>
        public IEnumerable<FileInfo> GetFilesOrderedByLastWriteTime(string path, FileInfo[] recordingsFiles)
        {
            var allFiles = recordingsFiles != null && recordingsFiles.Any() ? GetFilesByDirectory(path).Where(f => recordingsFiles.All(bf => bf.FullName != f.FullName)) : GetFilesByDirectory(path);

            var fileInfos = new List<FileInfo>();

            // Forces the lazy enumeration into a list before sorting.
            var allFilesList = allFiles as IList<FileInfo> ?? allFiles.ToList();
            fileInfos.AddRange(allFilesList.OrderBy(f => f.LastWriteTime));

            return fileInfos;
        }

        /// <summary>
        /// Returns 0 for a missing directory; otherwise sums file lengths across all subfolders,
        /// reusing a cached total when one from the last 20 seconds exists.
        /// </summary>
        public long GetDirectorySize(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    string directorySizeCacheKey = GetDirectorySizeCacheKey(path);

                    var cacheManager = GetDirectorySizeCache();

                    var cacheData = cacheManager.Get(directorySizeCacheKey);

                    if (cacheData != null)
                    {
                        return (long)cacheData;
                    }
                  
                    long sum = 0;
                   var index = 0;

                    foreach (FileInfo f in GetFilesByDirectory(path))
                    {
                        // A file whose length cannot be read is logged and left out of the sum.
                        try
                        {
                            sum += f.Length;
                            index ++;

                            // Pauses 25 ms after every 500 files, so a folder of 5000 files adds
                            // about 250 ms to the scan.
                            if (index%500 == 0)
                            {
                                Thread.Sleep(25);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e.Message);
                        }
                    }

                    // Only a completed scan is cached; errors reaching the outer block are logged
                    // and rethrown without caching.
                    SetDirectorySizeCache(path, sum);

                    return sum;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw;
            }

            return 0;
        }

        public long GetFileSize(string path)
        {
            if (File.Exists(path))
            {
                var fileInfo = new FileInfo(path);

                return fileInfo.Length;
            }
            return 0;
        }

        public void CreateDirectoryIfNotExist(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Empties a directory while keeping it: top-level files are deleted, then each
        /// subdirectory is removed recursively; every failure is logged at debug level and the rest
        /// continue, and a missing directory is left alone.
        /// </summary>
        public void CleanDirectory(string directory)
        {
            try
            {
                var di = new DirectoryInfo(directory);

                if (!di.Exists)
                {
                    return;
                }

                var files = di.GetFiles();
                foreach (var fileInfo in files)
                {
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Debug(String.Format(Resource.ArchiveCleanerDirectoryHelper_AttachedFileNotBeenDeleted, directory, fileInfo.FullName, ex.Message));
                    }
                }

                var subdirectories = di.GetDirectories();
                foreach (var subdirectory in subdirectories)
                {
                    try
                    {
                        subdirectory.Delete(true);
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Debug(String.Format(Resource.ArchiveCleanerDirectoryHelper_SubdirectoryNotBeenDeleted, directory, subdirectory.FullName, ex.Message));
                    }
                }

            }
            catch (System.Exception ex)
            {
                Logger.Debug(String.Format(Resource.ArchiveCleanerDirectoryHelper_ErrorWhileCleaningDirectory, ex.Message));
            }
            
        }

        /// <summary>
        /// Returns 0 for a missing folder; the result can be negative when usage exceeds the quota.
        /// </summary>
        public long GetFreeSpace(string path, long maxSize)
        {
            if (!Directory.Exists(path))
            {
                return 0;
            }

            var dirInfo = new DirectoryInfo(path);
            var rootName = dirInfo.Root.Name;

            // Sole-folder case: a 1000 GB drive with an 800 GB quota leaves 200 GB outside it;
            // with 300 GB free on the drive the folder has 100 GB left, and with 150 GB free it is
            // 50 GB over.
            if (IsOnlyOneDirectoryOnDisk(rootName))
            {
                var driveTotalSize = GetDriveTotalSpace(rootName);
                var delta = driveTotalSize - maxSize;

                var driveTotalFreeSpace = GetDriveTotalFreeSpace(rootName);
                return driveTotalFreeSpace - delta;
            }
            // Otherwise the quota minus the folder's possibly cached size.
            return maxSize - GetDirectorySize(path);
        }

        /// <summary>
        /// Returns 0 for an empty name or a drive that is not found or not ready.
        /// </summary>
        public long GetDriveTotalSpace(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return 0;
            }

            var driveInfo = GetDrive(driveName);

            return driveInfo != null ? driveInfo.TotalSize : 0;
        }

        /// <summary>
        /// Same 0 fallback as GetDriveTotalSpace; TotalFreeSpace counts all free bytes on the
        /// drive, not only those available to the current user.
        /// </summary>
        public long GetDriveTotalFreeSpace(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return 0;
            }

            var driveInfo = GetDrive(driveName);
            
            return driveInfo != null ? driveInfo.TotalFreeSpace : 0;
        }

        /// <summary>
        /// Counts top-level directories at the drive root, ignoring those flagged System; true only
        /// when exactly one remains, and false for an empty name.
        /// </summary>
        public bool IsOnlyOneDirectoryOnDisk(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return false;
            }

            return Directory.EnumerateDirectories(driveName).Select(dirPath=>new DirectoryInfo(dirPath)).Count(di => !di.Attributes.HasFlag(FileAttributes.System)) == 1; 

        }

        /// <summary>
        /// Entries expire 20 seconds after being added.
        /// </summary>
        void SetDirectorySizeCache(string path, long size)
        {
            var dataMemoryCache = GetDirectorySizeCache();
            var key = GetDirectorySizeCacheKey(path);

            var policy = new CacheItemPolicy
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(20),
            };

            dataMemoryCache.Add(key, size, policy);
        }

        string GetDirectorySizeCacheKey(string path)
        {
            // The key combines this type's full name with the path, so each path has its own entry
            // in the shared default cache.
            return GetType() + "_GetDirectorySizeCacheKey_" + path;
        }

        MemoryCache GetDirectorySizeCache()
        {
            return MemoryCache.Default;
        }

        /// <summary>
        /// Matches only drives reporting IsReady, comparing names case-insensitively; returns null
        /// when none matches.
        /// </summary>
        public DriveInfo GetDrive(string driveName)
        {
            if (string.IsNullOrEmpty(driveName))
            {
                return null;
            }

            return DriveInfo.GetDrives().Where(drive => drive.IsReady && string.Compare(drive.Name, driveName, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
        }
    }
}
