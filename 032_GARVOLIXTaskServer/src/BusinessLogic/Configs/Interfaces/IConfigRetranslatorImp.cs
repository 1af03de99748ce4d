/*
 * Adds a Save that returns a Guid to the shared config contract for retranslator records.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    internal interface IConfigRetranslatorImp : IConfigBase<MarshalConfigRetranslator>
    {
        Guid Save(MarshalConfigRetranslator configIntegration);
    }
}
