namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// PTZ命令
    /// </summary>
    public enum DhPtzCommands : uint
    {
        //以下为标准PTZ控制命令(用DevicePtzControl函数)，命令使用的参数lParam1表示动作的速度(0-8)，
        //参数lParam2表示等待的时间（milli-sec，0表示恒动作）， 
        //参数lParam3表示保留，必须置为0。

        UpControl = 0,						//上
        /// <summary>
        /// Standard commands count on from 0, so their values through LampControl are 1 to 14.
        /// </summary>
        DownControl,						//下
        LeftControl,						//左
        RightControl,						//右
        ZoomAddControl,						//焦距以速度参数调大 
        ZoomDecControl,						//焦距以速度参数变小 
        FocusAddControl,					//焦点以速度参数调近 
        FocusDecControl,					//焦点以速度参数调远 
        ApertureAddControl,					//光圈以速度参数调大 
        ApertureDecControl,					//光圈以速度参数变小 
        PointMoveControl,					//云台以速度参数Speed转到预置点
        PointSetControl,					//设置云台当前位置 到预置点 
        /// <summary>
        /// Deletes the preset whose index is given.
        /// </summary>
        PointDelControl,					//预置点Idex的值 
        PointLoopControl,					//以速度参数Speed点间巡航
        LampControl,						//灯光雨刷控制，参数lParam1为1时开灯、为0时关灯、为2时打开灯光雨刷，为3关闭灯光雨刷。

        /// <summary>
        /// Extended commands start at 0x20, so ExtAddToLoop is 0x24.
        /// </summary>
        ExtLeftTop = 0x20,					//左上角 
        ExtRightTop,						//右上角 
        ExtLeftDown,						//左下角 
        ExtRightDown,						//右下角 
        ExtAddToLoop,						//加入预置点巡航，lParam1为路径，lParam2为预置点编号 
        ExtDelFromLoop,						//删除巡航，
        ExtCloseLoop,						//清除巡航 
        ExtStartPanCruise,					//开始自动水平扫描 
        ExtStopPanCruise,					//停止自动水平扫描
        ExtSetLeftBorder,					//设置左边界 
        ExtRightBorder,						//设置右边界 
        ExtStartLineScan,					//开始轨迹扫描 
        ExtCloseLineScan,					//停止轨迹扫描 
        ExtSetModeStart,					//开始模式操作，Lparam1为该模式编号 
        ExtSetModeStop,						//模式操作结束，保存模式 
        ExtRunMode,							//运行模式 
        ExtStopMode,						//停止模式 
        ExtDeleteMode,						//清除模式
        ExtReverseComm,						//开始翻转 
        /// <summary>
        /// Pan and tilt range from 0 to 8191 and zoom from 0 to 16.
        /// </summary>
        ExtFastGoto,						//快速定位，Lparam1为水平坐标(0--8191)，lParam2为垂直坐标(0--8191)，lParam3为变倍(0--16) 
        ExtAuxIOpen,						//辅助开关开，LParam1为辅助开关编号 
        ExtAuxIClose,						//辅助开关关，LParam1为辅助开关编号 
        ExtOpenMenu,						//打开球机设置菜单 
        ExtCloseMenu,						//关闭球机设置菜单 
        ExtMenuOk,							//菜单确定 
        ExtMenuCancel,						//菜单取消 
        ExtMenuUp,							//菜单上 
        ExtMenuDown,						//菜单下 
        ExtMenuLeft,						//菜单左 
        ExtMenuRight,						//菜单右 
        /// <summary>
        /// A count of extended commands, not a command to send.
        /// </summary>
        ExtTotal, //扩展功能总数

        // Names the callers in other parts use for the members above.
        DH_EXTPTZ_UP_CONTROL = UpControl,
        DH_EXTPTZ_DOWN_CONTROL = DownControl,
        DH_EXTPTZ_LEFT_CONTROL = LeftControl,
        DH_EXTPTZ_RIGHT_CONTROL = RightControl,
        DH_EXTPTZ_ZOOM_ADD = ZoomAddControl,
        DH_EXTPTZ_ZOOM_DEC = ZoomDecControl,
        DH_EXTPTZ_FOCUS_ADD = FocusAddControl,
        DH_EXTPTZ_FOCUS_DEC = FocusDecControl,
        DH_EXTPTZ_APERTURE_ADD = ApertureAddControl,
        DH_EXTPTZ_APERTURE_DEC = ApertureDecControl,
        DH_EXTPTZ_POINTSET_CONTROL = PointMoveControl,
        DH_EXTPTZ_FUNCMENU_CONTROL = PointLoopControl,
        DH_EXTPTZ_LEFTTOP = ExtLeftTop,
        DH_EXTPTZ_RIGHTTOP = ExtRightTop,
        DH_EXTPTZ_LEFTDOWN = ExtLeftDown,
        DH_EXTPTZ_RIGHTDOWN = ExtRightDown,
        DH_EXTPTZ_LEFTBORDER = ExtSetLeftBorder,
        DH_EXTPTZ_RIGHTBORDER = ExtRightBorder,
        DH_EXTPTZ_MAPTRACK = ExtFastGoto
    }
}
