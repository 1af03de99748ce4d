using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik.Sadp
{
    /// <summary>
    /// Static wrapper over the SADP device search library. Each call either succeeds or throws the
    /// exception built from SADP_GetLastError.
    /// </summary>
    public static class SadpClient
    {
        private const string SadpDll = @"\Dll\Sadp.dll";

        [DllImport(SadpDll)]
        private static extern bool SADP_Start_V30(FDeviceSearch cbDeviceSearch, int installNpf, System.IntPtr userData);

        [DllImport(SadpDll)]
        private static extern bool SADP_Stop();

        [DllImport(SadpDll)]
        private static extern uint SADP_GetLastError();

        private static GarvolixVssSdkWrapperException GetLastException()
        {
            var errorCode = (int)SADP_GetLastError();
            return new GarvolixVssSdkWrapperException(Resources.ThisExceptionCode + errorCode + Resources.NotYetBeenDocumented, Vendors.HikVision, errorCode);
        }

        /// <summary>
        /// Starts searching; every device found is reported through the callback. The delegate is
        /// handed to native code, so the caller keeps it referenced until Stop. The capture driver
        /// is not installed by this call.
        /// </summary>
        public static void Start(FDeviceSearch cbDeviceSearch)
        {
            if (!SADP_Start_V30(cbDeviceSearch, 0, System.IntPtr.Zero))
            {
                throw GetLastException();
            }
        }

        public static void Stop()
        {
            if (!SADP_Stop())
            {
                throw GetLastException();
            }
        }
    }
}
