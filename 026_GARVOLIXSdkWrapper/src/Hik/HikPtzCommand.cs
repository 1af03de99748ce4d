namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// Codes are sparse: 0 and 1, 10, 17 to 20 and 40 to 42 have no name, so the commands must be
    /// sent by value, not by position.
    /// </summary>
    public enum HikPtzCommand : int
    {
        /// <summary>
        /// Power switches for the light, wiper, fan, heater and auxiliary devices run from 2 to 7.
        /// </summary>
        LightPwrOn = 2,			/* 接通灯光电源 */
        WiperPwrOn = 3,			/* 接通雨刷开关 */
        FanPwrOn = 4,				/* 接通风扇开关 */
        HeaterPwrOn = 5,			/* 接通加热器开关 */
        AuxPwrOn1 = 6,				/* 接通辅助设备开关 */
        AuxPwrOn2 = 7,				/* 接通辅助设备开关 */

        /// <summary>
        /// Preset setting and clearing take a preset index alongside the command.
        /// </summary>
        SetPreset = 8,			/* 设置预置点 */
        CleanPreset = 9,			/* 清除预置点 */

        /// <summary>
        /// Lens commands 11 to 16 move at the speed given with the command.
        /// </summary>
        ZoomIn = 11,				/* 焦距以速度SS变大(倍率变大) */
        ZoomOut = 12,				/* 焦距以速度SS变小(倍率变小) */
        FocusNear = 13,			/* 焦点以速度SS前调 */
        FocusFar = 14,			/* 焦点以速度SS后调 */
        IrisOpen = 15,				/* 光圈以速度SS扩大 */
        IrisClose = 16,			/* 光圈以速度SS缩小 */

        /// <summary>
        /// Pan and tilt movements run from 21 to 29 at the given speed.
        /// </summary>
        TiltUp = 21,				/* 云台以SS的速度上仰 */
        TiltDown = 22,				/* 云台以SS的速度下俯 */
        PanLeft = 23,				/* 云台以SS的速度左转 */
        PanRight = 24,			/* 云台以SS的速度右转 */
        UpLeft = 25,				/* 云台以SS的速度上仰和左转 */
        UpRight = 26,				/* 云台以SS的速度上仰和右转 */
        DownLeft = 27,			/* 云台以SS的速度下俯和左转 */
        DownRight = 28,			/* 云台以SS的速度下俯和右转 */
        PanAuto = 29,				/* 云台以SS的速度左右自动扫描 */

        /// <summary>
        /// Preset sequence commands 30 to 33 act on the preset index passed with the command.
        /// </summary>
        FillPreSeq = 30,			/* 将预置点PresetIndex加入巡航序列 */
        SetSeqDwell = 31,			/* 设置巡航点停顿时间 */
        SetSeqSpeed = 32,			/* 设置巡航点移动速度 */
        ClearPresetSeq = 33,		/* 将预置点PresetIndex清出巡航序列 */
        StartMemCruise = 34,		/* 开始记忆巡航 */
        StopMemCruise = 35,		/* 停止记忆巡航 */
        RunCruise = 36,			/* 开始巡航 */
        RunSeq = 37,				/* 开始自动水平扫描 */
        StopSeq = 38,				/* 停止自动水平扫描 */
        GoToPreset = 39,			/* 快速定位预置点，云台以最大速度自动转到指定预置点 */

        /// <summary>
        /// Cruise deletion codes 43 to 46 follow the gap at 40 to 42.
        /// </summary>
        DelSeq = 43,				/* 删除cruise的值 */
        StopCruise = 44,			/* 停止巡航 */
        DeleteCruise = 45,		/* 删除整条cruise路径 */
        DeleteAllCruise = 46,		/* 删除所有cruise路径 */

        // Names the callers in other parts use for the members above.
        TILT_UP = TiltUp,
        TILT_DOWN = TiltDown,
        PAN_LEFT = PanLeft,
        PAN_RIGHT = PanRight,
        UP_LEFT = UpLeft,
        UP_RIGHT = UpRight,
        DOWN_LEFT = DownLeft,
        DOWN_RIGHT = DownRight,
        PAN_AUTO = PanAuto,
        ZOOM_IN = ZoomIn,
        ZOOM_OUT = ZoomOut,
        FOCUS_NEAR = FocusNear,
        FOCUS_FAR = FocusFar,
        IRIS_OPEN = IrisOpen,
        IRIS_CLOSE = IrisClose,
        RUN_SEQ = RunSeq,
        STOP_SEQ = StopSeq,
        GOTO_PRESET = GoToPreset
    }
}
