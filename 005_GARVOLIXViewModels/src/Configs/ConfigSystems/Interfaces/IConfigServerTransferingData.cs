/*
 * Describes one server entry moved between two lists: its remote address, version, port, the
 * underlying server configuration and an image key.
 */
using System;
using GARVOLIX.ViewModels.TwoListTransferingData;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IConfigServerTransferingData : IItemListTransferingData
    {
        string IPRemote { get; }
        string Version { get; }
        ushort Port { get; }
        clConfigServer ConfigServer { get; }
        string ImageKey { get; }
    }
}
