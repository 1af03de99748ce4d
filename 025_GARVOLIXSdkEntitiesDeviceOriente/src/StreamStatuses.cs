/*
 * Stream states as int values 0 to 5; an unset field defaults to Inactive (0).
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public enum StreamStatuses : int
    {
        Inactive = 0,
        Active = 1,
        VideoTimeoutFault = 2,
        AttemptingToGetVideo = 3,
        DisconnectedAlreadySubscribed = 4,
        DisconnectedNonSubscribed = 5,
    }
}
