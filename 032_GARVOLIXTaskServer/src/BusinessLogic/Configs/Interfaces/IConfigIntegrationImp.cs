/*
 * Adds a Save that returns a Guid to the shared config contract for integration records.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    internal interface IConfigIntegrationImp : IConfigBase<MarshalConfigIntegration>
    {
        Guid Save(MarshalConfigIntegration configIntegration);
    }
}
