namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces
{
    /// <summary>
    /// Row of the group settings grid that stands for one channel.
    /// </summary>
    public interface IGroupConfigChannelVm : IGroupConfigItemVm
    {
    }
}
