using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsViews
{
    /// <summary>
    /// The surveillance grid's cell layout as the panel controller keeps it: a channel dropped or
    /// added goes to the first free cell of the applied scheme (GetFirstFreePosition), and a
    /// position past the scheme's last cell tells the caller the layout must grow.
    /// </summary>
    public class SurveillanceLayoutTests
    {
        private static clGridScheme Scheme(int cells)
        {
            var marshal = new MarshalGridScheme(Guid.NewGuid(), cells + " cells", null)
            {
                CellList = Enumerable.Range(0, cells).Select(i => new MarshalSchemeCell(i, i / 2, i % 2, 1, 1)).ToList()
            };
            return new clGridScheme(marshal);
        }

        private static BaseSurveillanceLayoutPanelController Panel(int schemeCells, params int[] occupied)
        {
            var panel = new BaseSurveillanceLayoutPanelController();
            // The panel views of 003 are both IView and ISurveillanceLayoutPanelView.
            panel.SetControllerView((IView)(object)Proxy<ISurveillanceLayoutPanelView>.Create(null));
            panel.ApplyGrid(new clSurvGrid { Scheme = Scheme(schemeCells) });
            foreach (var position in occupied)
            {
                panel.CellVms.Add(Proxy<ISurveillanceCellController>.Create(new clSurvCell(Guid.Empty, position, Guid.NewGuid())));
            }
            return panel;
        }

        [Theory]
        [InlineData(new[] { 0, 2 }, -1, 1)]        // no position asked: the lowest free cell
        [InlineData(new[] { 0, 2 }, 1, 1)]         // the asked cell is free: it is used
        [InlineData(new[] { 0, 2 }, 2, 3)]         // the asked cell is taken: the next free one after it
        [InlineData(new[] { 0, 1, 2, 3 }, -1, 4)]  // a full 4-cell layout: one past its last cell
        [InlineData(new int[0], 2, 2)]             // an empty layout takes the asked cell
        public void ChannelGoesToTheFirstFreeCellOfTheScheme(int[] occupied, int asked, int expected)
        {
            Assert.Equal(expected, Panel(4, occupied).GetFirstFreePosition(asked));
        }

        /// <summary>
        /// Stands in for the view and the cells (castable to the other view interfaces the panel
        /// expects): a cell answers its SurvCell, every other call
        /// does nothing and returns the type's default.
        /// </summary>
        private class Proxy<T> : RealProxy, IRemotingTypeInfo where T : class
        {
            private readonly clSurvCell _survCell;

            private Proxy(clSurvCell survCell) : base(typeof(T))
            {
                _survCell = survCell;
            }

            public static T Create(clSurvCell survCell)
            {
                return (T)new Proxy<T>(survCell).GetTransparentProxy();
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInterface;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object value;
                if (call.MethodName == "get_SurvCell")
                    value = _survCell;
                else if (call.MethodName == "Equals")
                    value = ReferenceEquals(call.Args[0], GetTransparentProxy());
                else if (call.MethodName == "GetHashCode")
                    value = _survCell == null ? 0 : _survCell.GridPosition;
                else
                    value = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
