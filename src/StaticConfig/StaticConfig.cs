namespace StaticConfig
{
	/// <summary>
	/// Reads a text asset by path, so config code does not depend on how the asset is loaded.
	/// </summary>
	public interface IConfigLoader
	{
		string LoadTextAsset(string path);
	}

	//公用的资源类型
	public enum Unity_ResourcesType
	{
		/// <summary>
		/// Null is 0, so a default value means no resource; later members count up: Fruit 1 through
		/// Stage 9.
		/// </summary>
		Null = 0,
		Fruit,
		Energy,
		StudyCoin,
		Pet,
		PetEgg,
		PetEggCrack,
		PetEggPiece,
		LightPlate,
		/// <summary>
		///赛道地点
		/// </summary>
		Stage,
	}

	public enum TipsConfig
	{
		/// <summary>
		/// Starts at 1: Save is 2 and Quit 3; zero matches none.
		/// </summary>
		Tips_Buy = 1,
		Tips_Save,
		Tips_Quit,
	}

	/// <summary>
	///IRC事件类型
	/// </summary>
	public enum IRCEventType
	{
		/// <summary>
		///课中的刷座位协议
		/// </summary>
		IRCEventType_RefreshStus = 10212,
		/// <summary>
		///聊天
		/// </summary>
		IRCEventType_Chat = 130,
		/// <summary>
		///点赞
		/// </summary>
		IRCEventType_Like = 10213,
		/// <summary>
		///课程倒计时
		/// </summary>
		IRCEventType_Class_Switch = 102,
		/// <summary>
		///下课通知
		/// </summary>
		IRCEventType_Initiative_End = 221,
		/// <summary>
		///禁言
		/// </summary>
		IRCEventType_Close_Chat = 103,
		/// <summary>
		///机器人发言受限
		/// </summary>
		IRCEventType_Banned_To_Post = 104,
		/// <summary>
		///赛跑游戏的消息
		/// </summary>
		IRCEventType_RaceGame_Message = 10214,

		/// <summary>
		///爬楼梯场景，游戏结束：包含正常结算、终点玩法（课中，单次耗时较长）
		/// </summary>
		IRCEventType_RaceGame_End = 10215,
		
		/// <summary>
		///直播课开始上课倒计时，进入游戏场景，开启游戏中的，准备时间10，延长10秒
		/// </summary>
		IRCEventType_RaceGame_CountDown = 10216,

		//start》答题赛跑游戏，20250120新设计
		IRCEventType_Taken_Position = 10217,//被动刷座位
		/// <summary>
		///帧同步
		/// </summary>
		IRCEventType_Frame_Synchronize = 100010215,

		/// <summary>
		///学习豆
		/// </summary>
		IRCEventType_RaceGame_Coin = 1000106,

		/// <summary>
		///通过答题
		/// </summary>
		IRCEventType_RaceGame_EvalSucceed = 1000107,
		
		/// <summary>
		///在线状态
		/// </summary>
		IRCEventType_Onlien_Status = 100010218,
		//《end
	}
}
