/*
 * Step for the detection-event source: the tree lists channels, and each checked channel becomes a
 * detection source bound to that channel. When the tree is pre-checked, existing sources are
 * matched to nodes by channel object equality; when sources are built, they are matched by channel
 * Guid.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Sources
{
    /// <summary>
    /// Вью-Модель шага выбора источника "Событие детектора"
    /// </summary>
    public class WizardAlarmSourceDetectionStepVm
        : WizardTreeSourceStepBase<INodeChannel, clAlarmSourceDetection>
    {
        public WizardAlarmSourceDetectionStepVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules, new TreeWizardVm())
        {
        }

        protected override bool SourceEquals(MarshalObjects.ItemData itemData, clAlarmSourceDetection source)
        {
            var channel = itemData as INodeChannel;
            // Nodes that are not channels, and a missing source, never match.
            if (channel == null || source == null)
            {
                return false;
            }
            return source.Channel != null && source.Channel.Equals(channel.Channel);
        }

        /// <summary>
        /// Reuses the rule's existing source for a channel Guid so that its Guid is kept; otherwise
        /// creates a new source marked IsCreated. Example: checking channels A and B when only A
        /// already has a source yields A's existing source plus one new source for B.
        /// </summary>
        protected override List<clAlarmSourceBase> CreateSources(List<INodeChannel> items)
        {
            var alarmList = new List<clAlarmSourceBase>();
            foreach (var item in items)
            {
                clAlarmSourceDetection source = _alarmSource.FirstOrDefault(s => s.GuidChannel==item.Channel.Guid);
                if (source != null)
                {
                    alarmList.Add(source);
                }
                else
                {
                    var det = new clAlarmSourceDetection
                                  {
                                      IsCreated = true,
                                      Guid = System.Guid.NewGuid(),
                                      Channel = item.Channel,
                                      GuidChannel = item.Channel.Guid
                                  };
                    alarmList.Add(det);
                }
            }
            return alarmList;
        }
    }
}
