/*
 * Holds one process-wide Ninject kernel for the controls layer and binds view, view-model and
 * manager interfaces to their concrete WinForms types. Register must run once before Get,
 * ResolveController or GetByInterface, because those all use _container, which stays null until
 * then. Register stores the kernel and then adds bindings by feature area: the dependency monitor,
 * fast archive download, surveillance panels and the archive viewer. Singleton-scoped bindings
 * hand back one shared instance, and the others build a new instance on every request. The view
 * base classes call ResolveController from their constructors to get their controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using Ninject.Modules;
using Ninject.Parameters;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.Controls.Alarms;
using GARVOLIX.ViewModels.DownloadArchive.Fast;
using GARVOLIX.Controls.DownloadArchive.Fast;
using GARVOLIX.Controls.Surveillance.Panels;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Controls.Surveillance.Online;
using GARVOLIX.Controls.Surveillance.Alarm;
using GARVOLIX.Controls.Player.ArchiveViewer;
using GARVOLIX.Controls.Player.ArchiveViewer.Cell;
using GARVOLIX.Controls.Player.ArchiveViewer.LayoutPanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Player;
using GARVOLIX.Controls.Player.ArchiveViewer.Player;

namespace GARVOLIX.Controls
{
    public class IoCControls
    {
        /// <summary>
        /// Set once by Register and never replaced afterwards.
        /// </summary>
        private IKernel _container;

        /// <summary>
        /// Private, so the static Instance field is the only object of this class.
        /// </summary>
        private IoCControls()
        {
        }

        public TClass Get<TClass>() where TClass : class
        {
            return _container.Get<TClass>();
        }

        /// <summary>
        /// TClass is inferred from the view's IBaseView&lt;TClass&gt; type, so a view can write
        /// ResolveController(this) and receive whatever the kernel binds to TClass.
        /// </summary>
        public TClass ResolveController<TClass>(IBaseView<TClass> baseView)
            where TClass : class, IBaseController
        {
            return _container.Get<TClass>();
        }

        public TInterface GetByInterface<TInterface>(Dictionary<string, object> args = null)
        {
            // A null or empty dictionary falls back to plain resolution with no extra parameters.
            if (args == null || args.Count == 0)
                return _container.Get<TInterface>();

            // Each key is matched to a constructor parameter by name; for example {"camera": x}
            // passes x to a parameter named camera.
            IParameter[] parameters = args.Select(pair => new ConstructorArgument(pair.Key, pair.Value)).ToArray();
            return _container.Get<TInterface>(parameters);
        }

        public void Register(IKernel container)
        {
            // A second call throws, so the bindings are added only once and the kernel cannot be
            // swapped.
            if (_container != null)
            {
                throw new ArgumentException(GARVOLIX.Controls.Resources.UiCoreResource.IoCControls_ContainerRegistered);
            }
            _container = container;

            //AlarmWindow
            _container.Bind<IDependencyMonitor>().To<DependencyMonitor>().InSingletonScope();

            //DownloadArchiveFast
            RegisterDownloadArchiveFast(_container);

            //Surveillance
            RegisterSurveillance(_container);

            //ArchiveViewerViewPanel
            RegisterArchiveViewer(_container);
        }

        private void RegisterDownloadArchiveFast(IKernel container)
        {
            // The manager and the view model are shared across the application.
            container.Bind<IDownloadFastManager>().To<DownloadFastManager>().InSingletonScope();
            container.Bind<IDownloadFastVm>().To<DownloadFastVm>().InSingletonScope();
            // Each request creates a new window.
            container.Bind<IDownloadFastWindow>().To<DownloadFastWindow>();
        }

        private void RegisterSurveillance(IKernel container)
        {
            //Panels
            container.Bind<IOnlineTopView>().To<OnlineTopView>();
            container.Bind<IStreamInfoView>().To<StreamInfoView>();
            container.Bind<IOnlineBottomView>().To<OnlineBottomView>();
            container.Bind<IStreamTypeView>().To<StreamTypeView>();
            container.Bind<ISoundPanel>().To<SoundPanel>();
            container.Bind<ISnapshotButtonView>().To<SnapshotButtonView>();
            container.Bind<IManualRecordButtonView>().To<ManualRecordButtonView>();

            //Online
            container.Bind<ISurveillanceOnlineCellView>().To<SurveillanceOnlineCellView>();
            container.Bind<ISurveillanceOnlinePanelView>().To<SurveillanceOnlinePanelView>();

            //Alarm
            container.Bind<ISurveillanceAlarmCellView>().To<SurveillanceAlarmCellView>();
            container.Bind<ISurveillanceAlarmPanelView>().To<SurveillanceAlarmPanelView>();
        }

        private void RegisterArchiveViewer(IKernel container)
        {
            //Cell
            container.Bind<ICellView>().To<CellView>();

            //LayoutPanel
            container.Bind<ILayoutView>().To<LayoutPanelView>().InSingletonScope();

            //ArchiveViewer
            container.Bind<IArchiveViewer>().To<WinFormsArchiveViewer>().InSingletonScope();

            //TimePanel
            container.Bind<IChartView>().To<ChartView>();
            // The chart, timeline and scroll-bar views are built per request, while the time panel
            // itself is shared.
            container.Bind<ITimelineChartView>().To<TimelineChartView>();
            container.Bind<IScrollBarView>().To<ScrollBarView>();
            container.Bind<ITimePanelView>().To<TimePanelView>().InSingletonScope();

            //PlayerFactory
            container.Bind<IPlayerFactory>().To<PlayerFactory>().InSingletonScope();
        }

        /// <summary>
        /// Created during type initialization and left without a kernel until Register is called.
        /// </summary>
        public static readonly IoCControls Instance = new IoCControls();
    }
}
