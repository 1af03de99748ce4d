/*
 * Callback signature for device search: one found device record plus a user data pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik.Sadp
{
    public delegate void FDeviceSearch(
      [In] SadpDeviceInfo sadpDeviceInfo,
      IntPtr userData);
}
