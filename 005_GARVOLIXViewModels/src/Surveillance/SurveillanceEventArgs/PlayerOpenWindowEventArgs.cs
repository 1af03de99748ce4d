/*
 * Event data carrying one clChannel, set in the constructor and read-only afterwards.
 */
using System;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class PlayerOpenWindowEventArgs: EventArgs
    {
        public clChannel Channel { get; private set; }

        public PlayerOpenWindowEventArgs(clChannel channel)
        {
            Channel = channel;
        }
    }
}
