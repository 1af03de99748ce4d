/*
 * Handles PTZ operations for XM devices. The preset, tour, line-scan and move overrides have empty
 * bodies, so requests reaching them send nothing to the device.
 */
using System;
using System.Threading;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.Plugin4.XM.Interfaces;

namespace GARVOLIX.Plugin4.XM.Ptz
{
	/// <summary>
	/// Int32 is the session type, matching the Int32 session ids from XmSessionAutorization.
	/// </summary>
	internal class XmDevicePtz : BaseDevicePtz<Int32>, IXmDevicePtz
	{
		#region Overrides of BaseDevicePtz<int>
		protected override void SetPtzPresetInternal(ISessionStartResult<int> sessionStartResult, PtzPresetInfo ptzInfo, CancellationToken token)
		{
		}

		protected override void SetPtzTourInternal(ISessionStartResult<int> sessionStartResult, PtzTourInfo ptzInfo, CancellationToken token)
		{
		}

		protected override void SetPtzLineScanInternal(ISessionStartResult<int> sessionStartResult, PtzLineScanInfo ptzInfo, CancellationToken token)
		{
		}

		protected override void SetMoveOperationInternal(ISessionStartResult<int> sessionStartResult, PtzMoveOperationInfo ptzInfo, CancellationToken token)
		{
		}
		#endregion
	}
}
