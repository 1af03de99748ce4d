using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Ptz.Interfaces
{
    /// <summary>
    /// Pan-tilt-zoom control of a channel's camera, through the device's vendor plug-in.
    /// </summary>
    internal interface IPtzImp : IPtzFacade
    {
    }
}
