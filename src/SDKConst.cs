public enum VoiceInteractType
{
	VoiceInteractType_Preview,//预览
	VoiceInteractType_Answer,// 作答
	VoiceInteractType_ResultReView,// 结果
}

//语音识别
public enum VoiceRecNativeSatus
{
	/// <summary>
	/// Numbering starts at 1, so a default zero matches no member.
	/// </summary>
	VoiceRecNativeSatus_None = 1,//开始
	VoiceRecNativeSatus_WaitSpeech = 2,//等待说话
	VoiceRecNativeSatus_Speech = 3,//开始说话
	VoiceRecNativeSatus_WaitEnd = 4,//等待结束
	VoiceRecNativeSatus_End = 5,//结束
}
