using System;
using System.Linq;
using Ninject;
using GARVOLIX.Client;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Controls;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Operator.Wcf;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Wcf.Poll.Holders;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Autorization;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.OpenConfigDevices;

namespace GARVOLIX.Operator.Starters
{
    /// <summary>
    /// Процесс оператора. Настройка общих параметров (as the player's Starter does, without the
    /// player's arguments: the operator's user logs in through the login dialog, which App shows
    /// after Start).
    /// </summary>
    public class Starter : TaskClient.Starter
    {
        /// <summary>
        /// IoC bindings come first, then the configuration server saved by the last login, if any;
        /// the base class registers task handlers, events and messages; the operator's own WCF
        /// services are registered last, so the hosts opened after Start expose them. The
        /// perimeter is loaded once a user has logged in (LoadPerimeter).
        /// </summary>
        public override void Start(string[] args)
        {
            var kernel = new StandardKernel();

            //Регистрация сервиса отображения
            IoCServiceViewModels.Instance.Register(kernel);
            //Регистрация сервиса доступа в БД
            IoCClient.Instance.Register(kernel);
            //Регистрация сервиса отображения для окон
            IoCControls.Instance.Register(kernel);
            //Регистрация фасада: the operator's own view models reach its windows in process
            kernel.Bind<IOperatorFacade>().To<OperatorFacade>().InSingletonScope();

            //Поиск сервера
            InitializatonServers();

            base.Start(args);

            // The live cells' and panel's menu items take their captions from here (MenuHelper).
            RegisterApplicationCommand();
            RegisterTreeNodeCommand();

            //Регистрация фасадов оператора (the player and the web settings call them)
            ServiceHolder.Instance.Add(typeof(OperatorFacade), typeof(IOperatorFacade), OperatorNetworkConstants.OperatorFacade);
        }

        /// <summary>
        /// Устанавливаем команды поверхности отображения (контекстное меню ячеек)
        /// </summary>
        public void RegisterApplicationCommand()
        {
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.RestartVideo, null, UiCoreResource.StarterClient_RepeatVideo);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.OpenArchive, null, UiCoreResource.StarterClient_GoArchiveChannel);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.OpenLocalArchive, null, UiCoreResource.StarterClient_InLocalServerArchive);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.OpenDeviceArchive, null, UiCoreResource.StarterClient_OnHDDRecorder);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.ChangeStreamType, null, UiCoreResource.StarterClient_StreamType);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.MainStreamType, null, UiCoreResource.StarterClient_Main);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.ExtraStreamType, null, UiCoreResource.StarterClient_Additional);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatio, null, UiCoreResource.StarterClient_AspectRatio);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatioOriginal, null, UiCoreResource.StarterClient_Original);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.AspectRatioAllCell, null, UiCoreResource.StarterClient_StretchEntireAreaCell);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.Close, null, UiCoreResource.StarterClient_ClearCell);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCommands.CloseAll, null, UiCoreResource.StarterClient_ClearAllCells);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.EnableManualRecording, null, UiCoreResource.StarterClient_EnableManualRecording);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.MakeSeriesPictures, null, UiCoreResource.StarterClient_MakeSeriesPictures);
            CommandMetadataHolder.Instance.SetMetadata(SurveillanceCellCommands.SoundSwitchOn, null, UiCoreResource.StarterClient_EnableSound);
        }

        /// <summary>
        /// Устанавливаем команды контекстного меню дерева устройств: a device or a channel of the
        /// live view's tree opens its device settings.
        /// </summary>
        public void RegisterTreeNodeCommand()
        {
            TreeNodeCommandHolder.Instance.RegisterCommand(typeof(OpenConfigDevicesForDeviceCommand), typeof(DeviceNodeData), typeof(OpenConfigDevicesHandler));
            TreeNodeCommandHolder.Instance.RegisterCommand(typeof(OpenConfigDevicesForChannelCommand), typeof(ChannelNodeData), typeof(OpenConfigDevicesHandler));
        }

        /// <summary>
        /// Запуск асинхронной загрузки периметров (as the player does; App calls it after the login)
        /// </summary>
        public void LoadPerimeter()
        {
            SystemPerimeters.Instance.LoadAsync(() =>
                                                    {
                                                        var systems = clDevice.GetAllFromBd();
                                                        return systems.Select(dev => dev.CreateMarshalWithChannel()).ToList();
                                                    });
        }

        /// <summary>
        /// Инициализация серверов: the configuration server saved by the last login. Before the
        /// first login none is saved; the login dialog finds the server and registers it.
        /// </summary>
        private static void InitializatonServers()
        {
            var clConfigSystem = ConnectToServerHelper.FirstOrDefaultFromUrls(ClientParameters.ConfigurationServerList);
            if (clConfigSystem != null)
            {
                ConfigurationServerListHelper.FillServerHolder(clConfigSystem);
            }

            ProcessManager.MainServerId = ClientParameters.ConfigurationServerId;
        }
    }
}
