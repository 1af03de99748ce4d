/*
 * Node data for one numbered alarm input of a device in the alarm configuration tree. The caption
 * comes from a localized format filled with the input number, and the node has no images. Two
 * nodes count as equal when they share the device Guid and the input number.
 */
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms.Data
{
    /// <summary>
    /// Данные о дочернем элементе в конфигурации тревог
    /// </summary>
    public class DeviceAlarmNumberNode : NodeDataBase, INodeAlarmNumber
    {

        /// <summary>
        /// Set only in the constructor. It defaults to true, so a node is enabled unless the caller
        /// passes false.
        /// </summary>
        private readonly bool _isEnabled;

        /// <summary>
        /// Название
        /// </summary>
        public readonly string Name;
        public DeviceAlarmNumberNode(clDevice device, int number, bool isEnabled = true)
        {
            Device = device;
            AlarmInputNumber = number;
            _isEnabled = isEnabled;
            // Name is fixed at construction, with the input number filling the resource string's
            // format placeholder.
            Name = string.Format(GARVOLIX.ViewModels.Resources.DeviceAlarmNumberNode_AlarmInput, number);
        }

        public override string NodeImageKey
        {
            get { return string.Empty; }
        }

        public override string  NodeImageKey2
        {
	        get
	        {
                return string.Empty;
	        }
        }

        public override string NodeCaption
        {
            get { return Name; }
        }

        public override bool IsEnabled
        {
            get { return _isEnabled; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var alNode = obj as DeviceAlarmNumberNode;
	        if (alNode == null)
	        {
		        return false;
	        }

            // The enabled state and Name take no part in the comparison, so nodes that differ only
            // in those are equal.
            return Device.Guid == alNode.Device.Guid && AlarmInputNumber == alNode.AlarmInputNumber;
        }

        public int AlarmInputNumber { get; private set; }
        public clDevice Device { get; private set; }
    }
}
