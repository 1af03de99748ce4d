using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.PluginCore.Helpers
{
    /// <summary>
    /// Copies a struct into unmanaged memory so it can be passed to native code as a pointer;
    /// dispose it once the native call no longer uses the memory.
    /// </summary>
    public class StructWrapper<TStruct> : IDisposable where TStruct : struct
    {
        public IntPtr Ptr { get; private set; }
        public int Size { get; private set; }

        public StructWrapper(TStruct obj)
        {
            // The size is the marshalled size, which can differ from the managed size of the
            // struct.
            Size = Marshal.SizeOf(obj);

            // allocate the memory for the structure
            Ptr = Marshal.AllocHGlobal(Size);

            // copy the structure to the allocated space for it
            Marshal.StructureToPtr(obj, Ptr, false);
        }

        // finalizer to ensure that the memory is freed if the Dispose is never called
        ~StructWrapper()
        {
            if (Ptr != IntPtr.Zero)
            {
                // release the memory
                Marshal.FreeHGlobal(Ptr);
                Ptr = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            // release the memory
            Marshal.FreeHGlobal(Ptr);
            Ptr = IntPtr.Zero;

            // The memory is freed already, so the finalizer must not free it a second time.
            GC.SuppressFinalize(this);
        }

        public static implicit operator IntPtr(StructWrapper<TStruct> w)
        {
            // Ptr is IntPtr.Zero after Dispose, so a wrapper used after disposal yields a null
            // pointer.
            return w.Ptr;
        }
    }
}
