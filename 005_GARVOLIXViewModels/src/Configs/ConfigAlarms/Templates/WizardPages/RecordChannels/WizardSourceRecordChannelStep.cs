/*
 * Supplies the record-specific hooks that the tree source step overrides: finding, creating and
 * matching record channel triggers, and finding or creating the record event trigger. Channel
 * triggers are matched to tree nodes and to one another only by their channel's Guid. A trigger
 * whose Channel is null matches no node and no Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.RecordChannels
{
    /// <summary>
    /// Source step for recording that maps tree channels to record channel triggers and
    /// handles a single event trigger.
    /// </summary>
    public class WizardSourceRecordChannelStep : WizardTreeSourceStepBase
    {
        public WizardSourceRecordChannelStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            // Only valid for record-type wizards; any other type is rejected while constructing.
            if (wisardTriggers.Type != WizardTriggerType.Record)
                throw new ArgumentException("wisardTriggers");

        }

        protected override void FillDataSource()
        {
            SetCheckedInTree<clTriggerRecordChannel>();
        }

        protected override NodeViewData FindChannel(List<NodeViewData> nodes, clTriggerBase trigger)
        {
            var tr = trigger as clTriggerRecordChannel;
            if (tr == null)
                return null;

            // Takes the first channel node whose channel Guid equals the trigger's; with no such
            // node the result is null.
            return nodes.Where(node => node.NodeData is INodeChannel).FirstOrDefault(ch => (tr).Channel != null && ((INodeChannel)ch.NodeData).Channel.Guid == (tr).Channel.Guid);
        }

        protected override clTriggerBase FindTriggerForEvent()
        {
            // Null when the wizard holds no record event trigger; otherwise the first one, in the
            // wizard's order.
            return GetTriggers<clTriggerRecordEvent>().FirstOrDefault();
        }

        protected override List<clTriggerBase> GetTriggers()
        {
            var result = new List<clTriggerBase>();
            var list = 
                (GetTriggers<clTriggerRecordChannel>().Select(tr => (clTriggerBase)tr)).ToList();
            var list2 = 
                (GetTriggers<clTriggerRecordEvent>().Select(tr => (clTriggerBase)tr)).ToList();
            // Channel triggers come first and event triggers after them, each group in the
            // wizard's order.
            result.AddRange(list);
            result.AddRange(list2);
            return result;
        }

        protected override bool CheckExistTriggers(List<clTriggerBase> triggers, Guid guidChannel)
        {
            // Triggers of any other kind in the list are ignored, so only record channel triggers
            // can report a channel as taken.
            return triggers.OfType<clTriggerRecordChannel>().Any(tr => (tr).Channel != null && (tr).Channel.Guid == guidChannel);
        }

        protected override bool CheckExistChannel(List<Guid> guidChannels, clTriggerBase trigger)
        {
            var tr = trigger as clTriggerRecordChannel;
            if (tr == null)
                return false;

            // When no Guid matches, FirstOrDefault yields the default Guid, which this comparison
            // reads as not found.
            return guidChannels.FirstOrDefault(guid => (tr).Channel != null && guid == (tr).Channel.Guid) != Guid.Empty;
        }

        protected override clTriggerBase CreateTriggerChannel(clChannel channel)
        {
            // IsCreated marks the trigger as new to this wizard, so WizardTriggers.Remove just
            // drops it instead of keeping it as deleted.
            return new clTriggerRecordChannel { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false, Channel = channel };
        }

        public override string GroupBoxName
        {
            get { return Resources.Trigger_RecordChannel; }
        }

        protected override clTriggerBase CreateTriggerEvent()
        {
            // Made with no channel; like the channel triggers, it is flagged IsCreated.
            return new clTriggerRecordEvent { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false };
        }
    }
}
