/*
 * Binds ZeroMemory to Kernel32's RtlZeroMemory, which sets size bytes at dest to zero, on Windows
 * only.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.PluginCore.Helpers {
    public static class MemoryHelper {
        [DllImport("Kernel32.dll", EntryPoint = "RtlZeroMemory")]
        public static extern void ZeroMemory(IntPtr dest, Int32 size);
    }
}
