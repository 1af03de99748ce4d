/*
 * Client proxy for PTZ control that implements IPtzFacade by forwarding every call, keyed by a
 * channel Guid, through the inherited wrapper.Execute. Query methods return the service's value as
 * is, and command methods return nothing. Tour, line scan and move operations come as start and
 * stop pairs. The class has no fields recording what was started, so the caller is responsible for
 * sending the matching stop call.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    public class PtzFacadeClientContract : ClientContract<IPtzFacade>, IPtzFacade
    {
        public PtzFacadeClientContract(NodeBaseMetadata server) : base(server, System.ServiceModel.TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "PtzFacade"; }
        }
        
        /// <summary>
        /// Nothing in this class calls this before the other Ptz methods, so whether PTZ is enabled
        /// is checked only when the caller asks.
        /// </summary>
        public bool CheckPtzEnable(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.CheckPtzEnable(channel));
        }

        public List<int> GetPresetNumbers(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.GetPresetNumbers(channel));
        }

        public List<int> GetTourNumbers(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.GetTourNumbers(channel));
        }
        
        /// <summary>
        /// The preset number is sent without a range check. GetPresetNumbers is the method here
        /// that lists preset numbers for a channel.
        /// </summary>
        public void PtzGoToPreset(Guid channel, int number)
        {
            wrapper.Execute(proxy => proxy.PtzGoToPreset(channel, number));
        }

        public void PtzTourStart(Guid channel, int number)
        {
            wrapper.Execute(proxy => proxy.PtzTourStart(channel, number));
        }

        public void PtzTourStop(Guid channel)
        {
            wrapper.Execute(proxy => proxy.PtzTourStop(channel));
        }

        public void PtzLineScanStart(Guid channel)
        {
            wrapper.Execute(proxy => proxy.PtzLineScanStart(channel));
        }

        public void PtzLineScanStop(Guid channel)
        {
            wrapper.Execute(proxy => proxy.PtzLineScanStop(channel));
        }

        public void PtzMoveOperationStart(Guid channel, PtzParams ptzParams)
        {
            wrapper.Execute(proxy => proxy.PtzMoveOperationStart(channel, ptzParams));
        }

        /// <summary>
        /// The stop call takes only a PtzDirection, not the full PtzParams that was passed to
        /// PtzMoveOperationStart.
        /// </summary>
        public void PtzMoveOperationStop(Guid channel, PtzDirection ptzDirectionCommand)
        {
            wrapper.Execute(proxy => proxy.PtzMoveOperationStop(channel, ptzDirectionCommand));
        }

        public byte PtzMinSpeed(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.PtzMinSpeed(channel));
        }

        public byte PtzMaxSpeed(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.PtzMaxSpeed(channel));
        }

        public byte GetPtzSpeed(Guid channel)
        {
            return wrapper.Execute(proxy => proxy.GetPtzSpeed(channel));
        }

        /// <summary>
        /// The speed is a byte and is sent as given. It is not compared here with the values
        /// returned by PtzMinSpeed or PtzMaxSpeed.
        /// </summary>
        public void SetPtzSpeed(Guid channel, byte speed)
        {
            wrapper.Execute(proxy => proxy.SetPtzSpeed(channel, speed));
        }

       
    }
}
