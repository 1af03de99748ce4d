/*
 * Starts the player process. Start builds a Ninject kernel, registers the view-model, client and
 * control services plus the operator facade, locates the configuration server, reads the user name
 * and channel list from the command line, and then runs the base starter. After that it fills
 * process-wide holders with commands, tree modules, video types and tabs, starts each module's
 * helper, and exposes PlayerService as the IPlayerFacade WCF service at PlayerEndpoint. The steps
 * share singleton holders, so their order matters: the server must be found before the user
 * context is set, modules must be registered before their helpers start, and the service holder
 * must be filled before the hosts start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Ninject;
using GARVOLIX.Client;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Controls;
using GARVOLIX.Controls.FilterControl;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.TabControl.Holders;
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;
using GARVOLIX.Controls.TabControl.Tabs.TabMetadata;
using GARVOLIX.Controls.Player;
using GARVOLIX.Controls.Player.ArchiveViewer;
using GARVOLIX.Controls.Player.MainWindowControl;
using GARVOLIX.Controls.DownloadArchive;
using GARVOLIX.Controls.DeviceArchivePlayBackViews;
using GARVOLIX.Controls.TreeControl;
using GARVOLIX.Controls.TreeSettingsControl;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.DeviceArchive;
using GARVOLIX.ViewModels.Autorization;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.FileBrowserDialog.Module;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.Player;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.TabCommandControls;
using GARVOLIX.ViewModels.TreeSettingsControl;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ExpandCollapse;
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.TaskClient;
using GARVOLIX.Player.Wcf;

namespace GARVOLIX.Player.Starters
{
    /// <summary>  
    /// Процесс плеера. Настройка общих параметров.  
    /// </summary>  
    public class Starter : TaskClient.Starter
    {
        /// <summary>
        /// A BusinessLogicException from the server lookup or the argument checks propagates out
        /// before base.Start runs, so no holders are filled and no hosts start.
        /// </summary>
        public override void Start(string[] args)
        {
            // The three Register calls and the singleton facade binding all add their bindings to
            // this one kernel.
            var kernel = new StandardKernel();

            //Регистрация сервиса отображения
            IoCServiceViewModels.Instance.Register(kernel);
            //Регистрация сервиса доступа в БД
            IoCClient.Instance.Register(kernel);
            //Регистрация сервиса отображения для окон
            IoCControls.Instance.Register(kernel);
            //Регистрация фасада
            kernel.Bind<IOperatorFacade>().To<OperatorFacadeContractContract>().InSingletonScope();
            
            //Поиск сервера
            var server = InitializatonServers();
            //Инициализация плеера
            var channels = InitializationPlayer(args, server);

            //Выполнение методов родительского класса
            base.Start(args);

            //Регистрация данных
            LoadPerimeter();
            // Fills the command metadata holder with the cell and surveillance menu entries;
            // RegisterTreeNodeCommand then maps the expand and collapse commands to their handlers
            // for NodeDataBase nodes.
            RegisterApplicationCommand();
            RegisterTreeNodeCommand();
            // Must run before StartHelpers, which starts the helpers of the modules registered
            // here.
            RegisterModules();
            // Start uses the player table, which adds ExternalClient and leaves out the colours;
            // calling StarterRegisterVideoTypes afterwards would clear and replace that table.
            StarterRegisterVideoTypesForPlayer.RegisterVideoTypes();
            // channels is null when the command line gave no entry that parsed; only the archive
            // system tab's filter receives it.
            RegisterTabs(channels);
            //Запуск фоновых задач
            StartHelpers();
            //Регистрация фасадов
            FillWcfServiceHolder();
            //Запуск хостов
            GARVOLIX.Task.Core.Wcf.WcfStarter.StartHosts(ServiceHolder.Instance, PlayerEndpoint.EndPoint);
        }

        /// <summary>
        /// Запуск асинхронной загрузки периметров
        /// </summary>
        private void LoadPerimeter()
        {
            // LoadAsync receives a factory rather than data: the lambda reads the devices through
            // clDevice.GetAllFromBd and converts each one to a marshal object that carries its
            // channels.
            SystemPerimeters.Instance.LoadAsync(() =>
                                                    {
                                                        var systems = clDevice.GetAllFromBd();
                                                        // ToList materialises the projection, so the loader
                                                        // gets a complete list instead of a deferred query.
                                                        return systems.Select(dev => dev.CreateMarshalWithChannel()).ToList();
                                                    });
        }

        /// <summary>
        /// Инициализация серверов
        /// </summary>
        /// <exception cref="BusinessLogicException">Ошибка подключения к серверу</exception>
        private static ServerMetadata InitializatonServers()
        {
            //Подключение к конфигурационному серверу
            var clConfigSystem = ConnectToServerHelper.FirstOrDefaultFromUrls(ClientParameters.ConfigurationServerList);

            // When the helper returns null, ServerHolder is not filled here, and the lookup below
            // uses whatever the holder already contains.
            if (clConfigSystem != null)
            {
                ConfigurationServerListHelper.FillServerHolder(clConfigSystem);
            }

            //Инициализаци основного сервера
            ProcessManager.MainServerId = ClientParameters.ConfigurationServerId;
            // MainServerId is set to the same configured id that is looked up here.
            var server = ServerHolder.Instance.Get(ClientParameters.ConfigurationServerId);

            // A missing server stops start-up with a BusinessLogicException that carries the
            // not-found resource text.
            if (server == null)
            {
                throw new BusinessLogicException(Resources.Starter_ServerNotFound);
            }

            return server;
        }

        /// <summary>
        /// Инициализация плеера
        /// </summary>
        /// <param name="args">Аргументы</param>
        /// <param name="server">Сервер</param>
        /// <exception cref="BusinessLogicException">Аргументы не заданы
        ///                                            или
        ///                                            Имя пользователя не задано</exception>
        /// <returns>Список идентификаторов каналов</returns>
        private static List<Guid> InitializationPlayer(String[] args, ServerMetadata server)
        {
            // An empty argument array is rejected at once, before the user name or the channels
            // are read.
            if (args.Length == 0)
            {
                throw new BusinessLogicException(Resources.Starter_NoArgumentsGivenStartPlayer);
            }

            var arg = new AppArguments(args);
            // Both keys fall back to the default given here, so a missing key reaches the same
            // IsNullOrEmpty checks as an empty value.
            var userName = arg.Get(PlayerArguments.UserName, "");
            var channelsValue = arg.Get(PlayerArguments.Channels, "");

            if (String.IsNullOrEmpty(userName))
            {
                throw new BusinessLogicException(Resources.Starter_UserNameNotSpecified);
            }

            // The user context needs the server found earlier, which is why InitializatonServers
            // runs first in Start.
            ClientParameters.SetUserContext(new DesktopUserContext(userName), server);

            // The list is created lazily, so the method returns null rather than an empty list
            // when no entry parses.
            List<Guid> channels = null;
            if (!String.IsNullOrEmpty(channelsValue))
            {
                // Example: two hyphenated GUIDs written as first;;x;second split into three
                // entries, since the empty segment is dropped. Two of those entries parse, so a
                // two-item list comes back; a value made only of semicolons yields null.
                foreach (var item in channelsValue.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Guid guid;
                    // Format D accepts only 32 hex digits grouped 8-4-4-4-12 with hyphens and no
                    // braces; an entry in any other form is skipped silently instead of failing
                    // start-up.
                    if (Guid.TryParseExact(item, "D", out guid))
                    {
                        if (channels == null)
                        {
                            channels = new List<Guid>();
                        }
                        channels.Add(guid);
                    }
                }
            }

            return channels;
        }

        /// <summary>
        /// Регистрация модулей
        /// </summary>
        protected virtual void RegisterModules()
        {
            // Clearing makes the holder contain only these four modules, even if it was filled
            // before.
            ModuleHolder.Instance.Clear();

            // Each module is paired with the StarterHelper from its own namespace; StartHelpers
            // later calls Start on these helpers.
            ModuleHolder.Instance.RegisterModule(new ArchiveSystemModule(), new GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.StarterHelper());
            ModuleHolder.Instance.RegisterModule(new ArchiveSystemTimeModule(), new GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.StarterHelper());
            ModuleHolder.Instance.RegisterModule(new DriversDeviceTimeModule(), new GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.StarterHelper());
            ModuleHolder.Instance.RegisterModule(new FileSystemModule(), new GARVOLIX.ViewModels.FileBrowserDialog.Module.StarterHelper());
        }

        /// <summary>
        /// Регистрация вкладок
        /// </summary>
        protected virtual void RegisterTabs(List<Guid> channels = null)
        {
            // Cleared first so that only the archive, export and device archive tabs remain after this call.
            TabHolder.Instance.Clear();
            // One settings set is shared by the filter models of the archive tab and the device
            // tab.
            var settingsSet = IoCClient.Instance.Get<ISettingsSet>();

            // The archive system tab combines a record tree from the ArchiveSystemTime namespace,
            // a filter seeded with the command-line channels, local commands, the archive viewer
            // and tree settings.
            var archiveSystemTabMetadata = new TreeTabMetadata(
                ModuleBase.Tabs.ArchiveSystem,
                UiCoreResource.ArchiveSystemHeader,
                new TabTreeViewControlVm(
                    typeof(TreeViewControl),
                    new GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.TreePerimeterRecordsVm()),
                new TabFilterControl(
                    typeof(FilterControl), new FilterVm(new ArchiveSystemModuleVm(), channels, settingsSet)),
                new TabCommandControl(typeof(GARVOLIX.Controls.TabControl.TabCommandControls.TabCommandControl),
                    new TabCommandLocalControlVm()),
                new TabArchiveViewerControl(
                    typeof(ArchiveViewerControl),
                    new ArchiveViewerControl()),
                new TabTreeSettingsControl(
                    typeof(TreeSettingsControl), new TreeSettingsControlVm()));
            TabHolder.Instance.AddTabMetadata(ModuleBase.Tabs.ArchiveSystem, archiveSystemTabMetadata);

            // The export page pairs a local downloaded-archive helper with a fragments view model;
            // this tab is built from a single view control instead of tree, filter and command
            // parts.
            var downloadArchiveVm = new DownloadArchivePageControlVm(new LocalArchiveDowloadedHelper(), new DownloadArchiveFragmentsVm());
            var exportArchiveTabMetadata = new ExportTabMetadata(
                ModuleBase.Tabs.ExportArchiveFragments,
                UiCoreResource.ExportByTime,
                new TabExportViewControlVm(typeof(DownloadArchivePageControl), downloadArchiveVm));

            TabHolder.Instance.AddTabMetadata(ModuleBase.Tabs.ExportArchiveFragments, exportArchiveTabMetadata);

            // The device archive tab, third (the operator asks for it by that number): its tree
            // lists the records the devices themselves hold, its command panel searches and exports
            // them straight from the device; its channel filter leaves out removed devices. Its
            // viewer plays the device's records in four cells (the one device playback model); the
            // archive viewer above is attached once per process.
            var drivesDeviceTabMetadata = new TreeTabMetadata(
                ModuleBase.Tabs.DrivesDevice,
                UiCoreResource.DrivesDeviceHeader,
                new TabTreeViewControlVm(
                    typeof(TreeViewControl),
                    new GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.TreePerimeterRecordsVm()),
                new TabFilterControl(
                    typeof(FilterControl), new FilterVm(new ArchiveSystemWithoutRemovedDevicesModuleVm(), null, settingsSet)),
                new TabCommandControl(typeof(GARVOLIX.Controls.TabControl.TabCommandControls.TabCommandControl),
                    new TabCommandDeviceControlVm()),
                new TabArchiveViewerControl(
                    typeof(DeviceArchiveViewer),
                    new DeviceArchiveViewer { DataContext = IoCServiceViewModels.Instance.Get<IDeviceArchivePlayBackViewModel>() }),
                new TabTreeSettingsControl(
                    typeof(TreeSettingsControl), new TreeSettingsControlVm()));
            // Unlike the archive tab, the device tab's filter gets null instead of the
            // command-line channels, and its viewer's DataContext is resolved from
            // IoCServiceViewModels.
            TabHolder.Instance.AddTabMetadata(ModuleBase.Tabs.DrivesDevice, drivesDeviceTabMetadata);
        }

        /// <summary>
        /// Запуск фоновых задач
        /// </summary>
        protected virtual void StartHelpers()
        {
            // Iterates the modules placed in the holder by RegisterModules, so this method must
            // run after it.
            foreach (var module in ModuleHolder.Instance.Modules.Values)
            {
                module.StarterHelper.Start();
            }
        }

        /// <summary>  
        /// Устанавливаем команды поверхности отображения (главное меню)  
        /// </summary>  
        public void RegisterApplicationCommand()
        {
            //Быстрый экспорт
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.FastExport, UiCoreResource.Save, UiCoreResource.Starter_FastExport, string.Empty);
            //Включить/выключить звук ячейки
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.SoundSwitchOn, null, UiCoreResource.Starter_EnableSound);
            //Настроить серийные снимки
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.SettingSeriesPictures, null, UiCoreResource.Starter_SettingSeriesPictures);
            //Отображать в соответсвии с пропорциями
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatio, null, UiCoreResource.Starter_AspectRatio);
            //Оригинал
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatioOriginal, null, UiCoreResource.Starter_Original);
            //Растянуть на все ячейку
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatioAllCell, null, UiCoreResource.Starter_StretchEntireAreaCell);
            //Закрыть
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.Close, null, UiCoreResource.Starter_Close);
            //Закрыть все 
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCommands.CloseAll, null, UiCoreResource.Starter_CloseAll);
        }

        /// <summary>  
        /// Устанавливаем команды контекстного меню дерева навигации  
        /// </summary>  
        public void RegisterTreeNodeCommand()
        {
            //Развернуть
            TreeNodeCommandHolder.Instance.RegisterCommand(typeof(ExpandCommand), typeof(NodeDataBase), typeof(ExpandHandler));
            //Свернуть
            TreeNodeCommandHolder.Instance.RegisterCommand(typeof(CollapseCommand), typeof(NodeDataBase), typeof(CollapseHandler));
        }

        private void FillWcfServiceHolder()
        {
            // Maps the PlayerService implementation to the IPlayerFacade contract under the name
            // PlayerFacade; StartHosts reads ServiceHolder, so this must come first. Calls to
            // SetFilterChannels and ActivateWindow then raise the events that PlayerWindow
            // consumes.
            ServiceHolder.Instance.Add(typeof(Wcf.PlayerService), typeof(IPlayerFacade), "PlayerFacade");
        }
    }
}
