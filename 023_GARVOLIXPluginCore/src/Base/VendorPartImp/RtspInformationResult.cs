/*
 * Pairs an RTSP link string with the task outcome kept by BaseInformationResult; the request info
 * is stored privately and only the link is exposed.
 */
using System;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    [Serializable]
    public class RtspInformationResult : BaseInformationResult
    {
        private readonly RtspInformationInfo _rtspInformationInfo;
        private readonly string _rtspLink;

        /// <summary>
        /// The link is stored unchecked, so RtspLink returns null or empty exactly when it was
        /// passed in.
        /// </summary>
        public RtspInformationResult(RtspInformationInfo rtspInformationInfo, String rtspLink, TaskExecuteResult executeResult) : base(executeResult)
        {
            _rtspInformationInfo = rtspInformationInfo;
            _rtspLink = rtspLink;
        }

        public string RtspLink
        {
            get { return _rtspLink; }
        }
    }
}
