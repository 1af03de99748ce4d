/*
 * WCF contract for controlling a channel's PTZ: presets, tours, line scan, starting and stopping
 * movement, and speed. Every operation takes the channel Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Ptz;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
	#region Interface - IPtzFacade

	[ServiceContract]
	public interface IPtzFacade
	{
		[OperationContract]
		bool CheckPtzEnable(Guid channel);

		[OperationContract]
		List<int> GetPresetNumbers(Guid channel);

		[OperationContract]
		List<int> GetTourNumbers(Guid channel);

		[OperationContract]
		void PtzGoToPreset(Guid channel, int number);

		[OperationContract]
		void PtzTourStart(Guid channel, int number);

		[OperationContract]
		void PtzTourStop(Guid channel);

		[OperationContract]
		void PtzLineScanStart(Guid channel);

		[OperationContract]
		void PtzLineScanStop(Guid channel);

		[OperationContract]
		void PtzMoveOperationStart(Guid channel, PtzParams ptzParams); 

		/// <summary>
		/// Stopping takes only a direction, while starting takes a full PtzParams.
		/// </summary>
		[OperationContract]
		void PtzMoveOperationStop(Guid channel, PtzDirection ptzDirectionCommand);

		/// <summary>
		/// Speeds travel as byte, so their values range from 0 to 255.
		/// </summary>
		[OperationContract]
		byte PtzMinSpeed(Guid channel);

		[OperationContract]
		byte PtzMaxSpeed(Guid channel);

		[OperationContract]
		byte GetPtzSpeed(Guid channel);

		[OperationContract]
		void SetPtzSpeed(Guid channel, byte speed);
	}

	#endregion
}
