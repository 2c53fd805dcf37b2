/// <summary>
/// Members take implicit values by position from zero, so inserting or moving one renumbers every
/// later event. Append new events at the end if any value is stored or compared as a number.
/// </summary>
public enum GameEvent
{
	OnSelectPetCultivateScrollItem,
	OnSelectShopItem,
	OnSelectEggScrollItem,
	SwitchPet,
	Refresh_Backpack,
	RefreshShopList,
	RefreshEggInfo,
	RefreshEggPanel,
	TapEgg,
	RefreshShopInfo,
	RefreshLocaFeedInfo,
	RefreshPetInfo,
	RefreshPetShow,
	RefreshPanelBtnStatus,
	PetLevelUP,
	BackModeAction,
	RefreshGuideData,
	QuitGameAction,
	RemoveRedIcon,
	RemoveComboEffect,
	SelectHotWord,	//选择互动热词
	RefreshBeforeClassPanel,	//上课前面板刷新
	RefreshBeforeClassStudents,	//上课前刷新上课学生列表
	HideRewardResult,	//隐藏结果展示
	
	//互动相关所有-》start-------------
	IrcChatNativeToUnity,	//聊天
	IrcLikeNativeToUnity, //点赞
	IrcClassSwitchNativeToUnity, //课程倒计时
	IrcClose_Chat,	//禁言
	//互动相关所有<-》end-------------
	
	/// <summary>
    /// 一键释放资源
    /// </summary>
	ClearAllResource,
	
	//班级流程相关-》start-------------
	StartInteraction,//开启互动教学
	CloseOvertimeTips,//关闭超时提示
	CLoseEggCompound,//关闭蛋合成
	OverTimeTips,   //超时提示
	ClearAllResourceNotice,// 一键释放资源提示

	PingIPCStatus,	//发起IPC实时探测
	//班级流程相关-》end-------------
	
	/// <summary>
	/// 任务刷新事件
	/// </summary>
	RefreshTask,
	
	//地图进度
	DynamicMapProgress,
	
	//答题赛跑游戏相关事件定义-》start===============================
	InitPlayersComplete,//生成2个精灵完成；
	StartRaceGame,		//开启游戏

	GetIRCRaceGameLogic,//响应IRC消息(主动答题，被动答题)
	RaceGameLogic,		//响应赛跑游戏-业务逻辑-页面公共部分。
	
	RaceUpdateStuGroupd,//某成员上课前抢座位（主动，被动询问）

	PrepareTime30Start,//响应准备时间30秒开始消息
	PrepareTime30End,//响应30秒结束消息
	StudentsAreInPositionStart,//响应直播上课中，上下课提示自动关闭（3秒内有消息处理）
	StudentsAreInPositionEnd,
	
	UpdateCoin,//学习豆刷新

	//进入答题区
	AboutToEnterAnswerArea,//游戏区进距离终点答题区还有3格
	EnterAnswerAreaStart,//开始作答
	EnterAnswerAreaEnd,//作答超时或者结束执行


	VoiceInteractShow,//语音交互开始。
	VoiceInteractEnded,//语音交互结束。
	
	//收到语音识别
	VoiceRecNativeMessage,
	
	ReachTheEndGameStart,//进入终点
	ReachTheEndGameEnd,//离开终点

	InitRankList,//直播课学生进入教室后，获得的当前排行榜信息。

	EndGameTimeStart,//终点游戏，本地业务端开始倒计时
	GetIRCEndGameTimeEnd,//倒计时结束
	/// <summary>
	/// Differs from GetIRCEndGameTimeEnd: this one force-ends the game when the client dismisses
	/// class itself.
	/// </summary>
	EndGameTimeEnd,//前端下课消息后（前端自己下课），强制结束游戏。
	
	GetRankingList,//响应混屏排行榜（1次/1秒）

	EndGameStateEnd,//比赛结算状态等待超时
	
	StageRankEnd,//阶段性排行榜未展示结束
	ResultRankEnd,//下课结算未展示结束
	
	//断网相关
	RaceIrcOnlineState,
	/// <summary>
	/// A separate member from RaceIrcOnlineState; the two names differ only in their ending.
	/// </summary>
	RaceIrcOnlineStatus,
	RaceReconnection,		//重连成功需要调用重连接口
	RaceFrameSynchronize,	//帧同步
	RaceDestroyCoin,		//销毁学习豆
	RaceOtherPlayerEvalSucceed,   //其他玩家通过答题
//===============================================答题赛跑游戏相关事件定义-》end

	CloseRaceGame,		//关闭答题游戏
	
	//UI通用部分
	FrameSyncCallBack,		//帧同步回调
}
