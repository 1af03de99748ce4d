/*
 * Tests that the alarm window's strategy for external-client rules, when a rule turns off, takes
 * only that rule's event out of the shared event list. The strategy type is looked up by its full
 * name in the assembly of ProcessingEventAbstractStrategy and built with the list and a StandIn
 * for ISurveillanceAlarmVm. After the "door" rule's off, the list must hold only "gate", still
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The alarm window's strategy for external-client rules (as AlarmWindowVm makes it, on the window's shared
    /// event list): a rule stops its own event only.
    /// </summary>
    public class AlarmWindowStrategyTests
    {
        [Fact]
        public void AnOffOfOneExternalRuleLeavesAnotherRulesEventActive()
        {
            // Both rules' events are active, as their starts put them in the window's list.
            var events = new List<AlarmEventVm>
                             {
                                 new AlarmEventVm { Name = "door", IsActive = true, StartTime = DateTime.Now },
                                 new AlarmEventVm { Name = "gate", IsActive = true, StartTime = DateTime.Now }
                             };
            var type = typeof(ProcessingEventAbstractStrategy).Assembly.GetType(
                "GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy.ProcessingExternalClientEventStrategy");
            // The list itself is passed to the constructor, so the test sees what the strategy
            // removes from it.
            var strategy = (IProcessingEventStrategy)Activator.CreateInstance(type, events, StandIn.Create(typeof(ISurveillanceAlarmVm)));

            // The final false is the rule's off, which should end only the "door" event.
            strategy.ProcessAlarmEvent(ExternalRule("door"), DateTime.Now, false);

            var left = events.Single();
            Assert.Equal("gate", left.Name);
            Assert.True(left.IsActive);
        }

        /// <summary>
        /// Each call makes a fresh rule with new Guids. The events carry no Guid, so the name is
        /// all that ties a rule to its event in the list.
        /// </summary>
        private static clAlarmRule ExternalRule(string name)
        {
            return new clAlarmRule { Guid = Guid.NewGuid(), Name = name, Type = MarshalAlarmEventType.External,
                Source = new clAlarmSourceExternal { Guid = Guid.NewGuid() } };
        }

        /// <summary>
        /// Stands in for the alarm window's grid (no cells, WPF hosts them): collections empty, values their
        /// default.
        /// </summary>
        private class StandIn : RealProxy, IRemotingTypeInfo
        {
            private StandIn(Type type) : base(type)
            {
            }

            public static object Create(Type type)
            {
                return new StandIn(type).GetTransparentProxy();
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInterface;
            }

            /// <summary>
            /// Void calls get null. Value types get their default, and classes with a parameterless
            /// constructor get a new instance, so collections come back empty rather than null.
            /// Anything else gets null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object value = null;
                if (returnType != typeof(void) && (returnType.IsValueType || returnType.GetConstructor(Type.EmptyTypes) != null))
                    value = Activator.CreateInstance(returnType);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
