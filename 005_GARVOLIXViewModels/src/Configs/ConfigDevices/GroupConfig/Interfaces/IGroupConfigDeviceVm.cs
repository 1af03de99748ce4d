namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces
{
    /// <summary>
    /// Row of the group settings grid that stands for one device.
    /// </summary>
    public interface IGroupConfigDeviceVm : IGroupConfigItemVm
    {
    }
}
