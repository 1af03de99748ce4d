/*
 * Stand-alone contract that loads and saves system log settings and exposes a Guid property.
 */
namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

    public interface ISystemLogSettingRepository
    {
        MarshalSystemLogSettings Load();

        void Save(MarshalSystemLogSettings data);

        Guid Guid { get; }
    }
}
