using GARVOLIX.NativePlayerWrap;

namespace GARVOLIX.PlayerService
{
    /// <summary>
    /// The player of a vendor SDK stream: it opens a live player of the vendor and decodes the
    /// stream data the client passes in through InputData.
    /// </summary>
    public class SdkHwndPlayer : NativeHwndPlayer
    {
        protected override void Open(ushort vendorType, ushort openMode, int hwnd)
        {
            SetOpenedPlayer(NativePlayer.GetLivePlayer(vendorType, null, null, null, openMode, new System.IntPtr(hwnd)),
                hwnd, openMode);
        }

        public override void InputData(byte[] buffer)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            // The length passed is always the whole buffer.
            NativePlayer.InputData(Player, buffer, (uint) buffer.Length);
        }
    }
}
