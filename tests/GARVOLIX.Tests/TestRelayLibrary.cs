using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit.Sdk;

[assembly: GARVOLIX.Tests.RelayLibrary]

namespace GARVOLIX.Tests
{
    /// <summary>
    /// xunit runs the tests on shadow copies of their assemblies, and Mono looks for the library that
    /// GARVOLIX.Streaming.dll.config maps 039's relay imports to (libRtspRelay.so, stubs/RtspRelay) beside the copy
    /// and then by its bare name: the library beside the tests is loaded once before the first test, so that the bare
    /// name (its soname) finds it, as the programs in bin/ find it beside them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class RelayLibrary : BeforeAfterTestAttribute
    {
        private const int RtldNowGlobal = 0x102;
        private static bool _loaded;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string file, int mode);

        public override void Before(MethodInfo methodUnderTest)
        {
            if (!_loaded && Environment.OSVersion.Platform == PlatformID.Unix)
                _loaded = dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libRtspRelay.so"), RtldNowGlobal) != IntPtr.Zero;
        }
    }
}
