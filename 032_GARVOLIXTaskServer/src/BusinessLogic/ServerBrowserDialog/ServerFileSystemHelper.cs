/*
 * Serves the server side of a folder-browser dialog: it lists this machine's special folders,
 * ready drives and a folder's subfolders and files, creates or renames folders, and walks the
 * Windows network from workgroups to computers to shares. Every folder listing goes through
 * GetFilesAndDir, which also produces Save's result. The three network methods each call
 * EnumerateNetwork with a container name and a display type, and it uses Enumerate to run the
 * mpr.dll open, enumerate and close sequence. Display names for folders and shares come from
 * GetName, so a drive root keeps its full path as its name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GARVOLIX.MarshalObjects.Marshal.FolderBrowser;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog
{
    /// <summary>
    /// The server's side of the folder browser dialog: this machine's folders, drives and the
    /// Windows network (workgroups, computers, shares) as the operator sees them from the server.
    /// </summary>
    public class ServerFileSystemHelper : IServerFileSystemHelper
    {
        /// <summary>
        /// Base name for folders made by Save; numbered variants add a space and a counter in
        /// parentheses.
        /// </summary>
        private const string NewFolderName = "New folder";

        public string GetDesktopPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        public MarshalFolder GetDesktopInfo()
        {
            return GetFilesAndDir(GetDesktopPath());
        }

        public string GetMyDocumentPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public MarshalFolder GetMyDocumentInfo()
        {
            return GetFilesAndDir(GetMyDocumentPath());
        }

        public List<MarshalDriver> GetDrives()
        {
            // Drives that are not ready, such as an optical drive with no disc, are left out; each
            // remaining drive is reported with its name and its root directory path.
            return DriveInfo.GetDrives()
                            .Where(drive => drive.IsReady)
                            .Select(drive => new MarshalDriver { Name = drive.Name, Path = drive.RootDirectory.FullName })
                            .ToList();
        }

        /// <summary>
        /// The folder with its direct subfolders (without their content) and, when asked, its
        /// files (full paths).
        /// </summary>
        public MarshalFolder GetFilesAndDir(string path, bool isFindFiles = false)
        {
            // Only one level is read: each subfolder carries just its name and path, so going
            // deeper needs another call with that path. Directory errors such as a missing path or
            // denied access are not caught and reach the caller; without isFindFiles the file list
            // is empty rather than null.
            return new MarshalFolder
                       {
                           Name = GetName(path),
                           Path = path,
                           Folders = Directory.GetDirectories(path)
                                              .Select(dir => new MarshalFolder { Name = GetName(dir), Path = dir })
                                              .ToList(),
                           Files = isFindFiles ? Directory.GetFiles(path).ToList() : new List<string>()
                       };
        }

        /// <summary>
        /// Without a name (the client's new folder) a subfolder of Path is made, named "New folder"
        /// or, when that is taken, "New folder (1)", "New folder (2)"...; with a name, the folder at
        /// Path (its old path) is renamed to it. The folder made or renamed is returned.
        /// </summary>
        public MarshalFolder Save(MarshalFolder folder)
        {
            string newPath;
            // An empty or null Name selects creation, and Path is then the parent folder rather
            // than the folder itself.
            if (string.IsNullOrEmpty(folder.Name))
            {
                newPath = Path.Combine(folder.Path, NewFolderName);
                // A file of the same name also counts as taken. Example: with "New folder" and
                // "New folder (1)" both present, the loop tests (1), moves on and stops at "New
                // folder (2)".
                for (var number = 1; Directory.Exists(newPath) || File.Exists(newPath); number++)
                {
                    newPath = Path.Combine(folder.Path, string.Format("{0} ({1})", NewFolderName, number));
                }
                Directory.CreateDirectory(newPath);
            }
            else
            {
                // Trailing separators are trimmed first, otherwise GetDirectoryName of D:\a\old\
                // would give D:\a\old itself and the rename would aim at a child; trimmed,
                // D:\a\old gives parent D:\a and the new path D:\a\ plus Name.
                var oldPath = folder.Path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                newPath = Path.Combine(Path.GetDirectoryName(oldPath), folder.Name);
                // Directory.Move throws when the target already exists, so renaming onto a taken
                // name fails and overwrites nothing.
                Directory.Move(oldPath, newPath);
            }
            // The result is read back from disk, without files, so the client sees the folder as
            // it now stands.
            return GetFilesAndDir(newPath);
        }

        public List<MarshalNetworkGroup> GetNetworkGroup()
        {
            // Passing no container makes EnumerateNetwork go through every network provider and
            // keep its domain-type children, which are the workgroups or domains.
            return EnumerateNetwork(null, RESOURCEDISPLAYTYPE_DOMAIN)
                .Select(resource => new MarshalNetworkGroup { Name = resource.lpRemoteName })
                .ToList();
        }

        public List<MarshalNetworkComputer> GetNetworkComputers(MarshalNetworkGroup group)
        {
            // Servers come back as \\NAME; the leading backslashes are stripped for display, and
            // GetNetworkComputerShares adds them back.
            return EnumerateNetwork(group.Name, RESOURCEDISPLAYTYPE_SERVER)
                .Select(resource => new MarshalNetworkComputer { Name = resource.lpRemoteName.TrimStart('\\'), Group = group })
                .ToList();
        }

        public List<MarshalNetworkComputerShare> GetNetworkComputerShares(MarshalNetworkComputer networkComputer)
        {
            // The computer name is turned back into \\NAME so it can be opened as a container;
            // each share keeps its full UNC path, and its display name is the last segment, so
            // \\PC\Docs gives Docs.
            return EnumerateNetwork(@"\\" + networkComputer.Name, RESOURCEDISPLAYTYPE_SHARE)
                .Select(resource => new MarshalNetworkComputerShare { Name = GetName(resource.lpRemoteName), Path = resource.lpRemoteName })
                .ToList();
        }

        private static string GetName(string path)
        {
            // Example: D:\Music\ trims to D:\Music and yields Music; C:\ trims to C:, whose file
            // name is empty, so the original C:\ is returned.
            var name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            return string.IsNullOrEmpty(name) ? path : name;
        }

        #region Windows network enumeration (mpr.dll)

        /// <summary>
        /// Win32 WNet values passed to mpr.dll or compared with its results; they must match the
        /// platform's values.
        /// </summary>
        private const int RESOURCE_GLOBALNET = 2;
        private const int RESOURCETYPE_ANY = 0;
        private const int RESOURCEUSAGE_CONTAINER = 2;
        private const int RESOURCEDISPLAYTYPE_DOMAIN = 1;
        private const int RESOURCEDISPLAYTYPE_SERVER = 2;
        private const int RESOURCEDISPLAYTYPE_SHARE = 3;
        private const int RESOURCEDISPLAYTYPE_NETWORK = 6;
        private const int NO_ERROR = 0;
        private const int ERROR_NO_MORE_ITEMS = 259;

        /// <summary>
        /// The sequential Unicode layout matches the native wide NETRESOURCE, so this one class is
        /// passed to WNetOpenEnum and also read back from the enumeration buffer; its field order
        /// must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        /// <summary>
        /// Opens an enumeration handle that must be closed with WNetCloseEnum; a null resource
        /// starts at the network root.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetOpenEnum(int dwScope, int dwType, int dwUsage, NETRESOURCE lpNetResource, out IntPtr lphEnum);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);

        [DllImport("mpr.dll")]
        private static extern int WNetCloseEnum(IntPtr hEnum);

        /// <summary>
        /// The resources of the given display type found under the container named (a workgroup or
        /// \\computer); with no name, the workgroups of every network provider.
        /// </summary>
        private static List<NETRESOURCE> EnumerateNetwork(string containerName, int displayType)
        {
            var found = new List<NETRESOURCE>();
            // With no container, two levels are read: the root yields the network providers, and
            // each provider's children are filtered to the requested display type.
            if (containerName == null)
            {
                foreach (var network in Enumerate(null).Where(resource => resource.dwDisplayType == RESOURCEDISPLAYTYPE_NETWORK))
                {
                    found.AddRange(Enumerate(network).Where(resource => resource.dwDisplayType == displayType));
                }
                return found;
            }
            // A container is described only by its scope, container usage and remote name, which
            // is what WNetOpenEnum is given to open it.
            var container = new NETRESOURCE
                                {
                                    dwScope = RESOURCE_GLOBALNET,
                                    dwUsage = RESOURCEUSAGE_CONTAINER,
                                    lpRemoteName = containerName
                                };
            found.AddRange(Enumerate(container).Where(resource => resource.dwDisplayType == displayType));
            return found;
        }

        private static List<NETRESOURCE> Enumerate(NETRESOURCE container)
        {
            var resources = new List<NETRESOURCE>();
            IntPtr handle;
            // Any failure to open gives an empty list rather than an exception, and the finally
            // below is never reached.
            if (WNetOpenEnum(RESOURCE_GLOBALNET, RESOURCETYPE_ANY, 0, container, out handle) != NO_ERROR)
            {
                return resources;
            }
            // One 16 KB buffer is reused for every batch and freed in finally.
            var bufferSize = 16384;
            var buffer = Marshal.AllocHGlobal(bufferSize);
            try
            {
                while (true)
                {
                    // A count of -1 asks for as many entries as fit in the buffer; count and size
                    // are reset on each pass because the call overwrites them.
                    var count = -1;
                    var size = bufferSize;
                    var result = WNetEnumResource(handle, ref count, buffer, ref size);
                    // Any result other than NO_ERROR ends the loop, and that is how the end of the
                    // enumeration is reached.
                    if (result != NO_ERROR)
                    {
                        break;
                    }
                    // Entries lie side by side from the start of the buffer; in a 64-bit process
                    // the class is four ints plus four pointers, 48 bytes, so entry 2 starts at
                    // byte 96.
                    var itemSize = Marshal.SizeOf(typeof(NETRESOURCE));
                    for (var i = 0; i < count; i++)
                    {
                        // PtrToStructure copies the strings into managed objects, so the entries
                        // stay valid after the next call overwrites the buffer.
                        resources.Add((NETRESOURCE)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * itemSize), typeof(NETRESOURCE)));
                    }
                }
            }
            finally
            {
                // Runs on every path after a successful open, so neither the native buffer nor the
                // handle leaks if marshaling throws.
                Marshal.FreeHGlobal(buffer);
                WNetCloseEnum(handle);
            }
            return resources;
        }

        #endregion
    }
}
