namespace GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer
{
	/// <summary>
	/// Every failure is negative and success is 0, so a caller can test for a value below zero; -1
	/// to -8 have no name here.
	/// </summary>
	public enum ErrorCode
	{
		NoFindHeader		= -20,	//没找到文件头
		File				= -19,	//文件错误
		MemeryOperationFailed= -18,	// 内存操作失败
		NoObject			= -17,	//对像不存在
		Order				= -16,	//顺序错误
		Timeout				= -15,	//超时
		ExpecptMode			= -14,	//冗余模式
		Parameter			= -13,	//输入参数错误
		NotKnown			= -12,	//未知错误
		NoSupport			= -11,	//功能不支持
		Over				= -10,	//结束
		LockTimeout			= -9,	//加锁超时
		NoError				= 0		//成功，没有任何错误
	}
}
