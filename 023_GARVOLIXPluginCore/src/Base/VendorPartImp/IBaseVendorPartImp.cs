using System;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Common base of the vendor parts (connection, streams, settings, PTZ, alarms, records,
    /// search): each part is released with Dispose when its vendor is disposed.
    /// </summary>
    public interface IBaseVendorPartImp : IDisposable
    {
    }
}
