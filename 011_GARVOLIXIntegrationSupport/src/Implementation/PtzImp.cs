/*
 * Runs PTZ commands on one channel, addressed by device GUID and channel number: set a preset,
 * start a tour, stop a tour. Each public method resolves the channel and checks session access
 * before its try block, so errors from those two steps reach the caller unwrapped. Vendor calls
 * are waited on synchronously. An unsuccessful result is turned into an exception, logged under
 * the session and rethrown as PtzCommandErrorException. A tour started with a positive TimeOut
 * gets a TimerAction that sends the stop command later and is registered in the shared PtzHolder;
 * PtzTemplateBypassStop removes that entry.
 */
using System;
using GARVOLIX.IntegrationInterface;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationSupport.Holders;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.Task.Core;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Implementation
{

  public class PtzImp : ImplementationBase
  {
    /// <summary>
    /// PtzHolder.Instance is one shared object, so timers registered by one PtzImp can be removed
    /// through another.
    /// </summary>
    private readonly PtzHolder _ptzHolder = PtzHolder.Instance;

    /// <summary>
    /// Установка пресета.
    /// </summary>
    /// <param name="documentIn">Входной документ.</param>
    /// <param name="documentOut">Выходной документ.</param>  
    public PtzPresetOut SetPreset(PtzPresetIn documentIn, PtzPresetOut documentOut)
    {
      var mChannel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
      CheckAllowChannel(documentIn.Header.Session, mChannel.Guid);

      try
      {
        // Only the channel GUID is passed; SetPtzPreset looks the channel up again from the system
        // perimeter.
        var result = SetPtzPreset(mChannel.Guid, documentIn.Number).Result;

        // Throwing here carries the vendor's error text into the catch, so it is logged before the
        // generic exception replaces it.
        if (!result.ExecuteResult.IsSuccess)
          throw new Exception(result.ExecuteResult.Error);
      }
      catch (Exception e)
      {
        _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
        throw new PtzCommandErrorException();
      }

      return documentOut;
    }

    /// <summary>
    /// Запуск шаблона.
    /// </summary>
    /// <param name="documentIn">Входной документ.</param>
    /// <param name="documentOut">Выходной документ.</param>               
    public PtzTemplateBypassStartOut TemplateBypassStart(PtzTemplateBypassStartIn documentIn, PtzTemplateBypassStartOut documentOut)
    {
      var channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
      CheckAllowChannel(documentIn.Header.Session, channel.Guid);

      try
      {
        var result = SetPtzTour(channel, documentIn.Number, true).Result;

        if (!result.ExecuteResult.IsSuccess)
          throw new Exception(result.ExecuteResult.Error);

        // При нуле тура команда заморозит ptz. защита от дурака. нет смысла запускать тур с таймером
        if (documentIn.TimeOut > 0)
        {
          // This key of device, channel number and tour number matches the arguments
          // PtzTemplateBypassStop passes to RemovePtz.
          var ptzInfo = new PtzInfo

          {
            Device = documentIn.DeviceGuid,
            ChannelNumber = documentIn.ChannelNumber,
            Number = documentIn.Number

          };

          // When the timer fires, the callback sends the same tour number with isStart false.
          var timerAction = new TimerAction(documentIn.TimeOut, () => SetPtzTour(channel, documentIn.Number, false));
          timerAction.Start();

          _ptzHolder.Add(ptzInfo, timerAction);
        }

        else
        {
          // With TimeOut zero or negative the stop is sent straight after the start, and nothing
          // waits for its result.
          SetPtzTour(channel, documentIn.Number, false);
        }

      }

      catch (Exception e)
      {
        _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
        throw new PtzCommandErrorException();
      }

      return documentOut;
    }

    /// <summary>
    /// Остановка шаблона.
    /// </summary>
    /// <param name="documentIn">Входной документ.</param>
    /// <param name="documentOut">Выходной документ.</param>  
    public PtzTemplateBypassStopOut PtzTemplateBypassStop(PtzTemplateBypassStopIn documentIn, PtzTemplateBypassStopOut documentOut)
    {
      var mChannel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
      CheckAllowChannel(documentIn.Header.Session, mChannel.Guid);

      try
      {
        var result = SetPtzTour(mChannel, documentIn.Number, false).Result;

        if (!result.ExecuteResult.IsSuccess)
          throw new Exception(result.ExecuteResult.Error);

        // The holder entry is removed only after the device confirms the stop; a failed stop
        // leaves it registered.
        _ptzHolder.RemovePtz(documentIn.DeviceGuid, documentIn.ChannelNumber, documentIn.Number);
      }
      catch (Exception e)
      {
        _loggerHelper.WriteLog(documentIn.Header.Session, e.Message);
        throw new PtzCommandErrorException();
      }

      return documentOut;
    }

    #region private method
    private System.Threading.Tasks.Task<PtzPresetResult> SetPtzPreset(Guid channelGuid, int number)
    {
      var systemPerimeter = IoCServiceServer.Instance.Get<TaskServer.BusinessLogic.EntitySystemPerimeter.ISystemPerimeter>();
      MarshalChannel channel = systemPerimeter.GetChannel(channelGuid);
      MarshalDevice device = channel.CoupledDevice;

      // The preset info is built from the channel's own device and channel number, with the
      // requested preset number.
      PtzPresetInfo info = device.ToPtzPresetInfo(channel.ChannelNumber, number);

      IVendorFactory factory = IoCServiceServer.Instance.Get<IVendorFactory>();

      return factory.SetPtzPresetAsync(device.VendorId, info);

    }

    private System.Threading.Tasks.Task<PtzTourResult> SetPtzTour(MarshalChannel mChannel, int number, bool isStart)
    {

      var device = mChannel.CoupledDevice;

      // isStart selects between the start and the stop form of the same tour command.
      var info = device.ToPtzTourInfo(mChannel.ChannelNumber, number, isStart);

      IVendorFactory factory = IoCServiceServer.Instance.Get<IVendorFactory>();

      return factory.SetPtzTourAsync(device.VendorId, info);

    }
    #endregion
  }
}
