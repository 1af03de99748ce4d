using System;

namespace GARVOLIX.PluginCore.Info.Ptz.Enums
{
    /// <summary>
    /// PTZ move command handed to the plug-ins. The numbers follow the client's command order
    /// (up, down, left, right, the four diagonals, zoom, iris, focus, fast go-to), so a client
    /// value cast to this enum keeps its meaning. Each plug-in names the directions in its SDK's
    /// words: the aliases share the value of the direction they name.
    /// </summary>
    [Serializable]
    public enum PtzDirection
    {
        Up = 0,
        Top = Up,

        Down = 1,
        Bottom = Down,

        Left = 2,

        Right = 3,

        LeftUp = 4,
        UpLeft = LeftUp,
        TopLeft = LeftUp,

        RightUp = 5,
        UpRight = RightUp,
        TopRight = RightUp,

        LeftDown = 6,
        DownLeft = LeftDown,
        BottomLeft = LeftDown,

        RightDown = 7,
        DownRight = RightDown,
        BottomRight = RightDown,

        ZoomIn = 8,

        ZoomOut = 9,

        IrisOpen = 10,
        IrisIn = IrisOpen,

        IrisClose = 11,
        IrisOut = IrisClose,

        FocusNear = 12,
        FocusIn = FocusNear,

        FocusFar = 13,
        FocusOut = FocusFar,

        /// <summary>
        /// Move to and zoom on the frame given by the PtzParams points.
        /// </summary>
        ZoomFrame = 14
    }
}
