/*
 * Backs the add-devices settings tab: it holds the server list and the child view models for
 * automatic search, manual search, password selection and manual addition, plus a device tree.
 * SetPerimeterDeviceCount recomputes the device, camera and controller counts, both for the
 * selected server and summed over all listed servers. It runs on the UI thread whenever the shared
 * perimeter store finishes loading or changes, or when automatic search reports a new device
 * count. SwitchTabPage, called when a child tab is chosen, initialises the server list first and
 * then the child view models that tab needs, and sets the child header.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters;
using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
  /// <summary>
  ///   Категории устройств
  /// </summary>
  public class AddDeviceViewModel : TabMain, IAddDeviceViewModel
  {
    /// <summary>
    ///   Текущий сервер
    /// </summary>
    private clConfigServer CurrentServer
    {
      // Read again on every use, so the per-server counts follow whichever server is selected when
      // SetPerimeterDeviceCount runs.
      get { return ListServersControl.SelectedServer; }
    }
    #region Поля

    /// <summary>
    /// The shared perimeter store. Its events, subscribed in the constructor, trigger the count
    /// refresh.
    /// </summary>
    private readonly SystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

    /// <summary>
    /// The three fields below hold counts for the selected server only. The three Servers fields
    /// further down hold the sums over all listed servers.
    /// </summary>
    private int _perimeterDeviceCount;

    private int _camerasCount;

    private int _vrCount;

    private int _serversDevicesCount;
    private int _serversCamerasCount;
    private int _serversVrCount;
    #endregion

    #region ctor

    /// <param name="autoFindDevicesControlVm"> список камер </param>
    /// <param name="passwordDevicesControlVm"> попытка подобрать пароль </param>
    /// <param name="manualFindDeviceControlVm"> поиск камеры </param>
    /// <param name="manualAddDeviceControlVm"> ручное добавление камеры</param>
    public AddDeviceViewModel(
      IListServersControlVm listServersControl, 
      IAutoFindDevicesControlVm autoFindDevicesControlVm, 
      IPasswordDevicesControlVm passwordDevicesControlVm, 
      IManualFindDeviceControlVm manualFindDeviceControlVm, 
      IManualAddDeviceControlVm manualAddDeviceControlVm) 
    {
      //Инициализация дочерних ViewModel
      ListServersControl = listServersControl;
      AutoFindDevicesControl = autoFindDevicesControlVm;
      PasswordDevicesControl = passwordDevicesControlVm;
      ManualFindDeviceControl = manualFindDeviceControlVm;
      ManualAddDeviceControl = manualAddDeviceControlVm;


      DeviceTreeControl = new TreeConfigPerimetersVm();

      // All three subscriptions route to SetPerimeterDeviceCount, so counts are rebuilt from
      // scratch on any of these events.
      _systemPerimeters.OnLoaded += _systemPerimeters_OnLoaded;
      _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
      AutoFindDevicesControl.OnDeviceCountChanged += AutoFindDevicesControl_OnDeviceCountChanged;
      // If the perimeters are already loaded, the counts are computed now instead of waiting for
      // the next event.
      if (_systemPerimeters.IsLoaded)
      {
        SetPerimeterDeviceCount();
      }
    }



    private void AutoFindDevicesControl_OnDeviceCountChanged(object sender, EventArgs e)
    {
      SetPerimeterDeviceCount();
    }

    private void _systemPerimeters_OnLoaded(object sender, EventArgs e)
    {
      SetPerimeterDeviceCount();
    }

    private void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
    {
      SetPerimeterDeviceCount();
    }


    #endregion



    #region Загрузка событий формы


    private void DeviceTreeControlInitializated()
    {
      // The tree is filtered by the selected server under this key, then refreshed asynchronously.
      var filterParameters = new Dictionary<string, object> { { "ConfigPerimetersModule.SelectedServer", ListServersControl.SelectedServer } };      
      DeviceTreeControl.ApplyFilterParameters(filterParameters);
      DeviceTreeControl.RefreshAsync();
    }

    #endregion


    private void SetPerimeterDeviceCount()
    {
      // The whole recount runs through the UI dispatcher, so the count properties and their
      // PropertyChanged notifications are raised on the UI thread whatever thread the event came
      // from.
      DispatcherHelper.CheckBeginInvokeOnUI(() =>
      {
        int sCount = 0;
        int scCount = 0;
        int svrCount = 0;
        // Totals across every server in the list. Example: servers with 3 and 5 devices give
        // ServersDevicesCount 8, while PerimeterDeviceCount below is 3 or 5 depending on which one
        // is selected.
        foreach (clConfigServer server in ListServersControl.Servers)
        {
          sCount += clPerimeter.GetDevices(server).Count;
          scCount += clPerimeter.GetCamerasCount(server);
          svrCount += clPerimeter.GetCVrCount(server);
        }

        ServersDevicesCount = sCount;
        ServersCamerasCount = scCount;
        ServersVrCount = svrCount;

        // Repeats the same three queries for the selected server alone.
        PerimeterDeviceCount = clPerimeter.GetDevices(CurrentServer).Count;
        CamerasCount = clPerimeter.GetCamerasCount(CurrentServer);
        VrCount = clPerimeter.GetCVrCount(CurrentServer);
      }, true);
    }
    #region Поля ViewModel

    /// <summary>
    ///   Вид модели сервера(элемент)
    /// </summary>
    public IListServersControlVm ListServersControl { get; private set; }

    /// <summary>
    ///   Автоопределение камер
    /// </summary>
    public IAutoFindDevicesControlVm AutoFindDevicesControl { get; private set; }

    /// <summary>
    ///   Подбор пароля
    /// </summary>
    public IPasswordDevicesControlVm PasswordDevicesControl { get; private set; }

    /// <summary>
    ///   Ручной поиск устройства
    /// </summary>
    public IManualFindDeviceControlVm ManualFindDeviceControl { get; private set; }

    /// <summary>
    ///   Ручное добавление устройства
    /// </summary>
    public IManualAddDeviceControlVm ManualAddDeviceControl { get; private set; }

   /// <summary>
   /// Дерево устройств
   /// </summary>
    public ITreeViewControlVm DeviceTreeControl { get; private set; }

    #endregion

    /// <summary>
    ///   Количество устройств
    /// </summary>
    public int PerimeterDeviceCount
    {
      get { return _perimeterDeviceCount; }
      private set
      {
        _perimeterDeviceCount = value;
        RaisePropertyChanged(()=>PerimeterDeviceCount);
      }
    }

    /// <summary>
    ///   Количество камер
    /// </summary>
    public int CamerasCount
    {
      get { return _camerasCount; }
      private set
      {
        _camerasCount = value;
        RaisePropertyChanged(() => CamerasCount);
      }
    }

    /// <summary>
    ///   Количество контроллеров
    /// </summary>
    public int VrCount
    {
      get { return _vrCount; }
      private set
      {
        _vrCount = value;
        RaisePropertyChanged(()=>VrCount);
      }
    }

    /// <summary>
    ///   Устройств на всех серверах
    /// </summary>
    public int ServersDevicesCount
    {
      get { return _serversDevicesCount; }
      private set
      {
        _serversDevicesCount = value;
        RaisePropertyChanged(()=>ServersDevicesCount);
      }
    }

    /// <summary>
    ///   Камер на всех серверах
    /// </summary>
    public int ServersCamerasCount
    {
      get { return _serversCamerasCount; }
      private set
      {
        _serversCamerasCount = value;
        RaisePropertyChanged(()=>ServersCamerasCount);
      }
    }

    /// <summary>
    ///   Контроллеров на всех серверах
    /// </summary>
    public int ServersVrCount
    {
      get { return _serversVrCount; }
      private set
      {
        _serversVrCount = value;
        RaisePropertyChanged(()=>ServersVrCount);
      }
    }

    public event EventHandler<MessageBoxEventArgs> OnMessageBoxShow;


    #region   Вызов событий от табов


    /// <summary>
    /// The server list is initialised for every index before any child view model that receives it.
    /// An index outside 0 to 3 does only this and leaves the header unchanged.
    /// </summary>
    protected override void SwitchTabPage(int index)
    {
      ListServersControl.Initialization();
      switch (index) 
      {
        case 0:
          SelectedTabItemHeader = AutoFindDevicesControl.Header;
          AutoFindDevicesControl.Initialization(ListServersControl, DeviceTreeControl, ManualFindDeviceControl, PasswordDevicesControl);
          break;
        case 1:
          SelectedTabItemHeader = ManualFindDeviceControl.Header;
          // Manual search is handed the automatic-search view model, so automatic search is
          // initialised first on this tab too.
          AutoFindDevicesControl.Initialization(ListServersControl, DeviceTreeControl, ManualFindDeviceControl, PasswordDevicesControl);
          ManualFindDeviceControl.Initialization(ListServersControl, AutoFindDevicesControl);
          break;
        case 2:
          SelectedTabItemHeader = PasswordDevicesControl.Header;
          PasswordDevicesControl.Initialization(ListServersControl);
          break;
        case 3:
          SelectedTabItemHeader = ManualAddDeviceControl.Header;
          ManualAddDeviceControl.Initialization(ListServersControl);
          break;
      }
    }
    #endregion

  }
}
