/*
 * Generic strategy that authorizes a client of type T against a marshalled device and exposes an
 * ActionFailed event.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.WebAutorization.Interfaces
{
    public interface IWebStrategy<T>
    {
        MarshalDevice Device { get; }
        void Authorize(T autorizationClient);
        event EventHandler ActionFailed;
    }
}
