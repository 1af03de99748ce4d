/*
 * Forwards each pan-tilt-zoom request for a channel unchanged to a single IPtzImp taken from
 * IoCServiceServer, and returns that implementation's result as is. Apart from that reference the
 * facade keeps no state of its own. Presets, tours, line scans, move operations and speed settings
 * therefore all go through the same implementation object.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.TaskServer.BusinessLogic.Ptz.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Ptz
{
	public class PtzFacade : IPtzFacade
	{
		/// <summary>
		/// This is resolved in the field initializer, so the lookup runs once, when the facade is
		/// constructed, and not on each call.
		/// </summary>
		private readonly IPtzImp _ptzImp = IoCServiceServer.Instance.Get<IPtzImp>();

		public bool CheckPtzEnable(Guid channel)
		{
			return _ptzImp.CheckPtzEnable(channel);
		}

		public List<int> GetPresetNumbers(Guid channelGuid)
		{
			return _ptzImp.GetPresetNumbers(channelGuid);
		}

		public List<int> GetTourNumbers(Guid channelGuid)
		{
			return _ptzImp.GetTourNumbers(channelGuid);
		}

		public void PtzGoToPreset(Guid channelGuid, Int32 number)
		{
			_ptzImp.PtzGoToPreset(channelGuid, number);
		}

		public void PtzTourStart(Guid channelGuid, Int32 number)
		{
			_ptzImp.PtzTourStart(channelGuid, number);
		}

		public void PtzTourStop(Guid channelGuid)
		{
			_ptzImp.PtzTourStop(channelGuid);
		}

		public void PtzLineScanStart(Guid channelGuid)
		{
			_ptzImp.PtzLineScanStart(channelGuid);
		}

		public void PtzLineScanStop(Guid channelGuid)
		{
			_ptzImp.PtzLineScanStop(channelGuid);
		}

		public void PtzMoveOperationStart(Guid channelGuid, PtzParams ptzParams)
		{
			_ptzImp.PtzMoveOperationStart(channelGuid, ptzParams);
		}

		public void PtzMoveOperationStop(Guid channelGuid, PtzDirection ptzDirectionCommand)
		{
			_ptzImp.PtzMoveOperationStop(channelGuid, ptzDirectionCommand);
		}

		public byte PtzMinSpeed(Guid channelGuid)
		{
			return _ptzImp.PtzMinSpeed(channelGuid);
		}

		public byte PtzMaxSpeed(Guid channelGuid)
		{
			return _ptzImp.PtzMaxSpeed(channelGuid);
		}

		public byte GetPtzSpeed(Guid channelGuid)
		{
			return _ptzImp.GetPtzSpeed(channelGuid);
		}

		/// <summary>
		/// Nothing here compares the value with PtzMinSpeed or PtzMaxSpeed. The byte type alone
		/// limits it to 0–255.
		/// </summary>
		public void SetPtzSpeed(Guid channelGuid, byte speed)
		{
			_ptzImp.SetPtzSpeed(channelGuid, speed);
		}
	}
}
