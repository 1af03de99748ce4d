namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Статус канала; the members and codes are those of MarshalChannelStatuses.
    /// </summary>
    public enum ChannelStatuses
    {
        Inactive = 0,
        Active = 1,
        Fault = 2,
        AttemptingToGetVideo = 3,
        Removed = 4,
    }
}
