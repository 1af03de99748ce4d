using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
    /// <summary>
    /// Static wrapper over the native stream analyzer, which splits raw device stream data into
    /// frames. Data goes in with InputData; GetMediaFrame then hands out one frame per call until
    /// the buffered data is used up.
    /// </summary>
    public sealed class DhStreamAnalyzer
    {
        private const string StreamAnalyzerDll = @"\Dll\StreamAnalyzer.dll";

        [DllImport(StreamAnalyzerDll)]
        private static extern IntPtr SA_CreateStream();

        [DllImport(StreamAnalyzerDll)]
        private static extern ErrorCode SA_InputData(IntPtr handle, IntPtr data, int length);

        [DllImport(StreamAnalyzerDll)]
        private static extern GetMediaFrameResult SA_GetMediaFrame(IntPtr handle, out FrameInfo frameInfo);

        [DllImport(StreamAnalyzerDll)]
        private static extern ErrorCode SA_ClearBuffer(IntPtr handle);

        [DllImport(StreamAnalyzerDll)]
        private static extern ErrorCode SA_Destroy(IntPtr handle);

        /// <summary>
        /// Every failure code is negative.
        /// </summary>
        private static void Check(ErrorCode errorCode)
        {
            if (errorCode < ErrorCode.NoError)
                throw new GarvolixVssSdkWrapperPlayerException(errorCode.ToString(), Vendors.Dahua, (int)errorCode);
        }

        /// <summary>
        /// A zero handle means the analyzer could not be created. Release the handle with
        /// Destroy.
        /// </summary>
        public static IntPtr CreateStream()
        {
            var handle = SA_CreateStream();
            if (handle == IntPtr.Zero)
                throw new GarvolixVssSdkWrapperPlayerException(Vendors.Dahua, 0);
            return handle;
        }

        public static void InputData(IntPtr handle, IntPtr data, int length)
        {
            Check(SA_InputData(handle, data, length));
        }

        /// <summary>
        /// The frame's header and body pointers point into the analyzer's buffer and stay valid
        /// only until the next call on this handle.
        /// </summary>
        public static GetMediaFrameResult GetMediaFrame(IntPtr handle, out FrameInfo frameInfo)
        {
            return SA_GetMediaFrame(handle, out frameInfo);
        }

        public static void ClearBuffer(IntPtr handle)
        {
            Check(SA_ClearBuffer(handle));
        }

        public static void Destroy(IntPtr handle)
        {
            Check(SA_Destroy(handle));
        }
    }
}
