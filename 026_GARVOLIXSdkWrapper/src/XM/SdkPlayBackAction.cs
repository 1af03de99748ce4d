namespace GARVOLIX.SdkWrapper.XM
{
    public enum SdkPlayBackAction
    {
        /// <summary>
        /// Values count 0 to 5 in declaration order.
        /// </summary>
        SDK_PLAY_BACK_PAUSE = 0,        //暂停
        SDK_PLAY_BACK_CONTINUE,            //继续
        SDK_PLAY_BACK_SEEK,                 //定位到某一时间
        /// <summary>
        /// The parameter is a step code, not the multiplier itself; for example 8 means 4x.
        /// </summary>
        SDK_PLAY_BACK_FAST,                   //快放(参数为快放倍数)0、4、8、12、16、20对应1、2、4、8、16、24倍数
        /// <summary>
        /// Uses the same step codes as fast play; for example 12 means 1/8 speed.
        /// </summary>
        SDK_PLAY_BACK_SLOW,                //慢放(参数为慢放倍数)0、4、8、12、16、20对应1、1/2、1/4、1/8、1/16、1/20倍数
        SDK_PLAY_BACK_SEEK_PERCENT,    //定位到指定百分比位置

        // Names the callers in other parts use for the members above.
        PlayBackAction_PAUSE = SDK_PLAY_BACK_PAUSE,
        PlayBackAction_RESUME = SDK_PLAY_BACK_CONTINUE,
        PlayBackAction_SET_TIME = SDK_PLAY_BACK_SEEK,
        PlayBackAction_FAST1 = SDK_PLAY_BACK_FAST,
        NormalForward = SDK_PLAY_BACK_FAST,
        PlayBackAction_SLOW1 = SDK_PLAY_BACK_SLOW,
        NormalBackward = SDK_PLAY_BACK_SLOW
    }
}
