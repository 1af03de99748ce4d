/*
 * Generic repository for any IMarshalObject type, adding one lookup keyed by a server
 * configuration Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Configs
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IConfigBaseRepository<T> : IRepository<T> where T : IMarshalObject
    {
        T GetByServerConfig(Guid guidServerConfig);
    }
}
