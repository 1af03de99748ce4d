namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// User value handed with a download by time or by name (XmClient.GetFileByTimeV2 /
    /// GetFileByNameV2 dataUser); the SDK passes it back to the download callbacks unchanged.
    /// TRANSCOM_ALL is the wrapper's default user value 0.
    /// </summary>
    public enum SdkTransComType
    {
        TRANSCOM_ALL = 0,
    }
}
