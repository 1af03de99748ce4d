/*
 * Stand-alone contract that loads and saves node settings and exposes a Guid property.
 */
namespace GARVOLIX.Repository.Interfaces.Settings
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.Nodes;

    public interface IServerIdentificatorSettingsRepository
    {
        MarshalNodeSettings Load();

        void Save(MarshalNodeSettings data);

        Guid Guid { get; }
    }
}
