using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsViews
{
    /// <summary>
    /// The operator's surveillance windows as the main window's model reopens them at login
    /// (MainWindowViewModel.Initialization -> SurveillanceWindowState.Open, which asks the main
    /// window through OnAddSurveillance). The main window's model itself doesn't load under Mono
    /// (its interface takes WPF's WindowState).
    /// </summary>
    public class MainWindowTests
    {
        [Fact]
        public void OnlyTheSavedSurveillanceWindowsOpenAgainEachWithItsOwnViewModel()
        {
            var state = SurveillanceWindowState.Instance;
            var saved = new List<clWindowProperties>
            {
                new clWindowProperties { WindowType = WindowType.MainWindow },
                new clWindowProperties { WindowType = WindowType.SurveillanceWindow, Left = 10, Height = 200, MonitorNumber = 2 },
                new clWindowProperties { WindowType = WindowType.AlarmWindow },
                new clWindowProperties { WindowType = WindowType.SurveillanceWindow, MonitorNumber = 1 }
            };
            var opened = new List<SurveillanceWindowEventArgs>();
            EventHandler<SurveillanceWindowEventArgs> onAdd = (s, e) => opened.Add(e);
            state.OnAddSurveillance += onAdd;
            try
            {
                state.Open(saved, SurveillanceVm.Create);

                Assert.Equal(new[] { saved[1], saved[3] }, opened.Select(e => e.WindowProperties));
                Assert.NotSame(opened[0].ViewModel, opened[1].ViewModel);
                Assert.Same(saved[1], state.Get(opened[0].ViewModel));

                // A closed window (SurveillanceWindow.OnClosed) leaves the windows the layout saves.
                state.RemoveByKey(opened[0].ViewModel);
                Assert.Equal(new[] { saved[3] }, state.GetValues());
            }
            finally
            {
                state.OnAddSurveillance -= onAdd;
                opened.ForEach(e => state.RemoveByKey(e.ViewModel));
            }
        }

        /// <summary>
        /// The inline player maximized for the first time: the player window the main window then
        /// opens (WindowViewModelOnOpenPlayerWindow) from the saved state keeps its automatic size.
        /// </summary>
        [Fact]
        public void FirstPlayerWindowOpenedFromTheInlinePlayerKeepsItsAutomaticSize()
        {
            var caretaker = new Caretaker();
            var archive = new ArchiveVm(new PlayerControlVm(caretaker));
            PlayerWindowVm window = null;
            archive.OpenWindow += (s, e) => window = new PlayerWindowVm(caretaker);

            archive.PlayerVm.MaximizeCommand.Execute(null);

            Assert.True(double.IsNaN(window.Width) && double.IsNaN(window.Height));
        }

        /// <summary>
        /// Stands in for a window's view model: equal only to itself, every call returns the
        /// type's default.
        /// </summary>
        private class SurveillanceVm : RealProxy
        {
            private SurveillanceVm() : base(typeof(ISurveillanceOnlineVm))
            {
            }

            public static ISurveillanceOnlineVm Create()
            {
                return (ISurveillanceOnlineVm)new SurveillanceVm().GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object value = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                if (call.MethodName == "Equals")
                    value = ReferenceEquals(call.Args[0], GetTransparentProxy());
                else if (call.MethodName == "GetHashCode")
                    value = RuntimeHelpers.GetHashCode(this);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
