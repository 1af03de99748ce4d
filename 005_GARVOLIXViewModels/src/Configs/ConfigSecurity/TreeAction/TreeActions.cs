/*
 * Builds one shared catalogue of security operations, split into a channel group and an admin
 * group. Each entry pairs a localized label and tooltip with a MarshalSecurityOperation. The
 * private constructor builds the catalogue once into the object held by Instance. Contains and
 * ContainAlls then check whether one operation, or every operation of a group, is covered.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.ViewModels.ConfigSecurity.TreeAction;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction
{
    public sealed class TreeActions
    {
        /// <summary>
        /// Inserts the channel group first, then the admin group. Each key is a new
        /// RootDescription, so a later lookup matches only a key that RootDescription's equality
        /// treats as equal to one of these.
        /// </summary>
        private TreeActions()
        {
            _actions.Add(new RootDescription(TreeActionResource.ActionChannel), GetActionChannel());
            _actions.Add(new RootDescription(TreeActionResource.ActionAdmin), GetActionAdmin());
        }


        /// <summary>
        /// Channel group with three entries. Labels and tooltips are read from TreeActionResource
        /// once, when the instance is built, so a later change of Culture does not relabel them.
        /// </summary>
        private List<ActionDescription> GetActionChannel()
        {
            var actions = new List<ActionDescription>
                              {
                                  new ActionDescription(TreeActionResource.ChannelOnline,
                                                        MarshalSecurityOperation.ChannelOnline,
                                                        TreeActionResource.ChannelOnline_ToolTip),
                                  new ActionDescription(TreeActionResource.ChannelExport,
                                                        MarshalSecurityOperation.ChannelExport,
                                                        TreeActionResource.ChannelExport_ToolTip),
                                  new ActionDescription(TreeActionResource.ChannelPtz,
                                                        MarshalSecurityOperation.ChannelPtz,
                                                        TreeActionResource.ChannelPtz_ToolTip)
                              };
            return actions;
        }

        /// <summary>
        /// Admin group with two entries, built the same way as the channel group.
        /// </summary>
        private List<ActionDescription> GetActionAdmin()
        {
            var actions = new List<ActionDescription>
                              {
                                  new ActionDescription(TreeActionResource.WindowControl,
                                                        MarshalSecurityOperation.WindowControl,
                                                        TreeActionResource.WindowControl_ToolTip),
                                  new ActionDescription(TreeActionResource.SurveillanceEdit,
                                                        MarshalSecurityOperation.SurveillanceEdit,
                                                        TreeActionResource.SurveillanceEdit_ToolTip)
                              };
            return actions;
        }

        /// <summary>
        /// The static initializer runs the private constructor once. Instance field initializers
        /// run before the constructor body, so _actions already exists when the constructor adds to
        /// it.
        /// </summary>
        public static readonly TreeActions Instance = new TreeActions();

        private readonly Dictionary<RootDescription, List<ActionDescription>> _actions =
            new Dictionary<RootDescription, List<ActionDescription>>();

        /// <summary>
        /// Hands out the dictionary itself, so any change a caller makes is seen by Contains and
        /// ContainAlls.
        /// </summary>
        public Dictionary<RootDescription, List<ActionDescription>> Actions
        {
            get { return _actions; }
        }

        /// <summary>
        /// Returns false for an unknown group. Otherwise it returns true when any entry carries the
        /// operation: for the channel group, ChannelPtz gives true and WindowControl gives false.
        /// </summary>
        public bool Contains(RootDescription groupAction, MarshalSecurityOperation action)
        {
            if (!_actions.ContainsKey(groupAction))
                return false;

            return _actions[groupAction].Any(op => op.Operation == action);
        }

        /// <summary>
        /// Returns true only when every operation of the group appears in the list, and extra list
        /// entries are ignored. For the channel group, a list holding only ChannelOnline and
        /// ChannelExport gives false because ChannelPtz is missing.
        /// </summary>
        public bool ContainAlls(RootDescription groupAction, List<MarshalSecurityOperation> actions)
        {
            if (!_actions.ContainsKey(groupAction))
                return false;

            return _actions[groupAction].All(op => actions.Contains(op.Operation));
        }
    }
}
