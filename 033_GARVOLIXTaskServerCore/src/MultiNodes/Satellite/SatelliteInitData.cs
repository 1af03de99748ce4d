using System;
using GARVOLIX.TaskServer.Core.MultiBase;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Satellite
{
    /// <summary>
    /// Initialization data of a satellite node.
    /// </summary>
    [Serializable]
    public class SatelliteInitData : NodeBaseInitData
    {
    }
}
