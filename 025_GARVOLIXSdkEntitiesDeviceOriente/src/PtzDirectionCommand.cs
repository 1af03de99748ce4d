/*
 * Names PTZ pan, tilt, zoom, aperture and focus commands plus FastGoTo.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public enum PtzDirectionCommand
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        /// <summary>
        /// Values 4 to 31 are undefined; diagonals resume at 32.
        /// </summary>
        LeftUp = 32,
        RightUp = 33,
        LeftDown = 34,
        RightDown = 35,
        ZoomInc = 36,
        ZoomDec = 37,
        AppertureInc = 38,
        AppertureDec = 39,
        FocusInc = 40,
        FocusDec = 41,
        FastGoTo = 42
    }
}
