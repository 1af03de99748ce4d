/*
 * Codes that FrameInfo.nEncodeType uses to say how a frame's payload is encoded. The values are
 * not contiguous: video codes are 0–5 and 31–32, and audio codes fall between 7 and 30.
 */
namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
	/// <summary>
	/// 编码类型
	/// </summary>
	public enum EncodeType
	{
		EncodeVideoUnknown		= 0,
		EncodeVideoMpeg4		= 1,
		EncodeVideoHiH264		= 2,
		EncodeVideoJpeg			= 3,
		EncodeVideoDhH264		= 4,
		EncodeVideoInvalid		= 5,

		EncodeAudioPcm			= 7,
		EncodeAudioG729			= 8,
		EncodeAudioIma			= 9,
		EncodePcmMulaw			= 10,
		EncodeAudioG721			= 11,
		EncodePcm8Vwis			= 12,
		EncodeMsAdpcm			= 13,
		EncodeAudioG711A		= 14,
		EncodeAudioAmr			= 15,
		EncodeAudioPcm16		= 16,
		EncodeAudioG711U		= 22,
		EncodeAudioG723			= 23,
		EncodeAudioAac			= 26,
		EncodeAudioTalk			= 30,

		EncodeVideoH263			= 31, //对应于proto3.cpp中的nMpeg4Codec定义
		EncodeVideoPacket		= 32
	}
}
