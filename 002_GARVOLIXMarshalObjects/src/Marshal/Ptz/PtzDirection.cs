/*
 * Ptz movement, zoom, aperture, focus and FastGoTo commands; values are implicit from Up = 0, so
 * reordering members changes them.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Ptz
{
    [Serializable]
    public enum PtzDirection
    {
        Up,

        Down,

        Left,

        Right,

        LeftUp,

        RightUp,

        LeftDown,

        RightDown,

        ZoomInc,

        ZoomDec,

        AppertureInc,

        AppertureDec,

        FocusInc,

        FocusDec,

        FastGoTo
    }
}
