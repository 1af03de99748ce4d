/*
 * Lists Windows network resources through the WNet functions of mpr.dll. GetChildren opens an
 * enumeration under a container and reads entries in batches into one unmanaged buffer. It
 * converts each entry to a NetResource and keeps those of the requested display type. GetGroups
 * calls it twice, first from the root to the providers and then from the providers to their
 * groups. Container builds the resource used to open a named container, such as a computer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// Walks the Windows network neighbourhood (mpr.dll): providers hold groups (domains or
    /// workgroups), groups hold computers, computers hold shares.
    /// </summary>
    internal static class NetworkBrowser
    {
        private const int RESOURCE_GLOBALNET = 2;
        private const int RESOURCETYPE_DISK = 1;
        private const int RESOURCEUSAGE_CONTAINER = 2;
        private const int ERROR_NO_MORE_ITEMS = 259;
        private const int BufferSize = 16384;

        internal const int RESOURCEDISPLAYTYPE_DOMAIN = 1;
        internal const int RESOURCEDISPLAYTYPE_SERVER = 2;
        internal const int RESOURCEDISPLAYTYPE_SHARE = 3;
        internal const int RESOURCEDISPLAYTYPE_NETWORK = 6;

        /// <summary>
        /// Laid out in NETRESOURCE field order with Unicode strings, so PtrToStructure can read
        /// entries straight out of the enumeration buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetOpenEnum(int dwScope, int dwType, int dwUsage, NetResource lpNetResource, out IntPtr lphEnum);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetEnumResource(IntPtr hEnum, ref int lpcCount, IntPtr lpBuffer, ref int lpBufferSize);

        [DllImport("mpr.dll")]
        private static extern int WNetCloseEnum(IntPtr hEnum);

        /// <summary>
        /// The children of the container (null for the network's root) of the given display type.
        /// </summary>
        internal static List<NetResource> GetChildren(NetResource container, int displayType)
        {
            var result = new List<NetResource>();
            IntPtr handle;
            // Uses global scope, disk resources and usage 0 for all kinds; a null container starts
            // at the network's root. Any failure to open gives an empty list.
            if (WNetOpenEnum(RESOURCE_GLOBALNET, RESOURCETYPE_DISK, 0, container, out handle) != 0)
            {
                return result;
            }

            var buffer = Marshal.AllocHGlobal(BufferSize);
            try
            {
                while (true)
                {
                    // A count of -1 asks for as many entries as fit; size is reset each round
                    // because the call may change it.
                    var count = -1;
                    var size = BufferSize;
                    // Any non-zero result, including the end of the items, or an empty batch ends
                    // the loop.
                    if (WNetEnumResource(handle, ref count, buffer, ref size) != 0 || count <= 0)
                    {
                        break;
                    }
                    var itemSize = Marshal.SizeOf(typeof(NetResource));
                    for (var index = 0; index < count; index++)
                    {
                        var item = new NetResource();
                        // Entries sit back to back. On 64-bit each one is 48 bytes (four ints and
                        // four pointers), so entry 2 starts at offset 96. The strings are copied
                        // out here, before the buffer is freed.
                        Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + index * itemSize), item);
                        if (item.DisplayType == displayType)
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path after a successful open, so both the buffer and the handle
                // are released even when a read fails.
                Marshal.FreeHGlobal(buffer);
                WNetCloseEnum(handle);
            }
            return result;
        }

        /// <summary>
        /// The groups of every network provider.
        /// </summary>
        internal static List<NetResource> GetGroups()
        {
            var groups = new List<NetResource>();
            foreach (var provider in GetChildren(null, RESOURCEDISPLAYTYPE_NETWORK))
            {
                groups.AddRange(GetChildren(provider, RESOURCEDISPLAYTYPE_DOMAIN));
            }
            return groups;
        }

        internal static NetResource Container(string remoteName)
        {
            return new NetResource { Scope = RESOURCE_GLOBALNET, Type = RESOURCETYPE_DISK, Usage = RESOURCEUSAGE_CONTAINER, RemoteName = remoteName };
        }
    }
}
