/*
 * Holds the pre-class game data for the current room: students, team, ranks, task times, honours,
 * config and a chat cache, all in one lazily created shared object. UpdateMainPetDataInfo loads
 * everything from the main report. IRC race messages later patch per-student game fields, the
 * player's own record, the team IDs and the game timings. teamStuInfos builds the six-member team
 * list on demand and caches it until the team changes.
 */
using System.Collections.Generic;
using System.Linq;
using Protocol;
using HotUpdate.Tools;
public class PlayerData_BeforeClassGame
{

	private static PlayerData_BeforeClassGame _instance;
	/// <summary>
	/// Created on first access; OnDestroy clears it so the next access builds a fresh object.
	/// </summary>
	public static PlayerData_BeforeClassGame Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new PlayerData_BeforeClassGame();
			}

			return _instance;
		}
	}
	
	//当前最佳学员
	public List<StuInfo>    currentTop;
	
	//玩家学生信息
	public StuInfo stuInfo;
	
	// 所有的玩家学生信息 主要是为了UI排序
	public List<StuInfo>    allStuInfo;

	//任务时间
	public TaskStartTimes taskStartTimes;
	
	//战功用来显示上方信息的
	public List<PlanHonour> planHonours;
	
	// 红点提示
	public List<RedConfig>  redConfig;

	//游戏倒计时,玩法信息等基础信息
	public GameConfigData gameConfig;
	
	//房间ID
	public string roomId;

	//缓存组队信息
	public List<int> teamIds;
	
	//榜排序ID
	public List<int> rankList = new List<int>();
	
	//组队ID Stu
	List<StuInfo> teamStuInfoList = new List<StuInfo>();


	//组队时间开始
	public int curCutDownTimeStamp;

	//聊天消息缓存
	Dictionary<string, string> cacheChatMes = new Dictionary<string, string>();


	
	//初始化时
	public void UpdateMainPetDataInfo(mainpetreport_sc data)
	{
		// Each field is replaced with the report's value; only rankList below is merged.
		stuInfo = data.data.stuInfo;
		currentTop = data.data.currentTop;
		allStuInfo = data.data.allStuInfo;
		taskStartTimes = data.data.taskStartTimes;
		planHonours = data.data.planHonours; //班级战功，似乎旧活动需要使用
		redConfig = data.data.redConfig;
		gameConfig = data.data.gameConfig;
		roomId = data.data.roomId;
		teamIds = data.data.teamIds;
		
		//缓存排榜
		if (rankList.Count <= 0)
		{
			// On the first load the list becomes the report's own list.
			rankList = data.data.rankList;
		}
		else
		{
			//是否追加 防止当前数据被覆盖
			foreach (var rankId in data.data.rankList)
			{
				// Later reports only add IDs not seen before, keeping their order. For example,
				// [3,5] merged with [5,7] gives [3,5,7].
				if (!rankList.Contains(rankId))
				{
					rankList.Add(rankId);
				}
			}
		}
		curCutDownTimeStamp = data.data.curCutDownTimeStamp;
		//如果之前初始化过，需要清理战队列表
		teamStuInfoList.Clear();
		// Reads gameConfig.waitTips, so the report must carry a gameConfig.
		CommonData.WriteIntoTxt("waitTips count:" + gameConfig.waitTips.Count.ToString(),true);
		
	}
	//除了自己以外的其他学生 
	//有可能会修改成带自己
	//不只是有效的 无效的也带上了
	public List<StuInfo> allOtherStuInfos()
	{
		if(allStuInfo == null)
		{
			return null;
		}
		List<StuInfo> newItems = new List<StuInfo>();
		foreach (var stuInfo in allStuInfo)
		{
			// Keeps every student except the one whose ID is GameConfig.stu_id.
			if(stuInfo.stuId != GameConfig.stu_id)
			{
				newItems.Add(stuInfo);
			}
		}
		return newItems;
	}

	/// <summary>
	/// 获取组队信息
	/// </summary>
	public List<StuInfo> teamStuInfos()
	{
		if (allStuInfo == null)
		{
			return null;
		}
		if (teamIds == null)
		{
			return null;
		}

		// A non-empty cached list is returned as is; a rebuild of teamIds clears it.
		if (teamStuInfoList != null && teamStuInfoList.Count != 0)
		{
			return teamStuInfoList;
		}

		// The team must list exactly six IDs. Otherwise each ID is logged and null is returned,
		// with nothing cached.
		if (teamIds.Count != 6)
		{
			foreach (var id in teamIds)
			{
				DebugLogger.LogError("血色好难过组队信息异常！！！" + id.ToString());

			}

			return null;
		}

		// Members are collected in allStuInfo order, stopping at six, and then sorted by sortId.
		foreach (var stuInfo in allStuInfo)
		{
			CommonData.WriteIntoTxt("遍历allStuInfo：" + stuInfo.name, true);
			if (teamIds.Contains(stuInfo.stuId))
			{
				teamStuInfoList.Add(stuInfo);
				CommonData.WriteIntoTxt("组队信息：" + stuInfo.name,true);
			}

			if (teamStuInfoList.Count >= 6)
			{
				break;

			}
		}


		// The sorted copy replaces the cache, so later calls get the ordered list.
		teamStuInfoList =teamStuInfoList.OrderBy(stuInfo => stuInfo.sortId).ToList();
		return teamStuInfoList;
	}

	//根据新加入的用户 返回数组中的下标 只是一个数据安全查询
	public int FindNewJoinStudentIndex(StuInfo stuInfo)
	{
		if(allStuInfo == null)
		{
			return -1;
		}
		// Stays -1 when no student has the same stuId.
		int stuIndex = -1;
		for(int i=0;i<allStuInfo.Count;i++)
		{
			if(allStuInfo[i].stuId == stuInfo.stuId)
			{
				stuIndex = i;
				break;
			}
		}
		return stuIndex;
	}

	//添加新学生
	public void AddNewStudent(StuInfo stuInfo)
	{
		if(allStuInfo == null)
		{
			DebugLogger.LogError("获取学生列表信息为空！！！");
			return;
		}
		// Appended without a duplicate check; FindNewJoinStudentIndex can tell whether the student
		// is already present.
		allStuInfo.Add(stuInfo);
	}

	//刷新某个学生的信息
	public void RefreshStudent(StuInfo stuInfo,int index)
	{
		// Stores an object rebuilt from the argument's JSON form. The index must be in range, for
		// example a non-negative result of FindNewJoinStudentIndex.
		allStuInfo[index] = StuInfo.CreateFromJSON(stuInfo.SaveToString());
	}

	//刷新当前最佳学生信息
	public void RefreshCurrentTop(List<StuInfo> stuInfos)
	{
		// A null or empty update keeps the previous best list.
		if(stuInfos == null || stuInfos.Count == 0)
		{
			return;
		}
		currentTop = stuInfos;
	}

	//添加战功 客户端主动添加
	public void AddResourceCountNum(int resourceId,int addNum)
	{
		if(planHonours == null)
		{
			planHonours = new List<PlanHonour>();
		}

		bool havePlanHonour = false;
		// Adds to every entry with that resourceId. For example, num 3 plus addNum 2 gives 5; a
		// new entry holding addNum is created only when none matched.
		foreach(var planHonour in planHonours)
		{
			if(planHonour.resourceId == resourceId)
			{
				planHonour.num = planHonour.num + addNum;
				havePlanHonour = true;
			}
		}
		if(!havePlanHonour)
		{
			PlanHonour planHonour = new PlanHonour();
			planHonour.resourceId = resourceId;
			planHonour.num = addNum;
			planHonours.Add(planHonour);
		}
	}
	
	//获取自定义资源现有数目 0~10内的数字
	public int GetResCountByResourceId(int resourceID)
	{
		if(planHonours == null || planHonours.Count == 0)
		{
			return 0;
		}

		foreach (var plan in planHonours)
		{
			if (plan.resourceId == resourceID)
			{
				return plan.num;
			}
		}

		return 0;
	}

	//计算一个任务剩余的时间 - 正序发提示的
	public int IntervalBeginTaskTime(int taskType)
	{
		
		// Returns the first tipTask of that type, or 0; taskStartTimes must be loaded.
		foreach (var taskData in taskStartTimes.tipTask)
		{
			if (taskData.taskType == taskType)
				return taskData.coutdown;
		}
		return 0;
	}
	
	//计算一个任务的发生时刻 - 倒序发提示的
	public int BeginTaskTimeStamp(int taskType)
	{
		
		foreach (var taskData in taskStartTimes.tipTask)
		{
			if (taskData.taskType == taskType)
				return taskData.timeStamp;
		}
		return 0;
	}

	//更新聊天服务器内容
	public void UpdateCacheChatMessage(int stuId,string chatMessage)
	{
		if (chatMessage == null)
		{
			return;
		}
		// Deleting first means Add never meets an existing key, so a new message replaces the old
		// one; a null message leaves the cached one in place.
		DeleteChateMessage(stuId);
		// Every read and write of the cache takes a lock on the dictionary itself.
		lock (cacheChatMes)
		{
			cacheChatMes.Add(stuId.ToString(), chatMessage);
		}

	}

	//删除聊天服务器内容
	public void DeleteChateMessage(int stuId)
	{
		string key = stuId.ToString();
		lock (cacheChatMes)
		{
			if (cacheChatMes.ContainsKey(key))
			{
				cacheChatMes.Remove(key);
			}
		}
	}

	//添加聊天服务器内容
	public string GetCacheChatMessage(int stuId)
	{
		string key = stuId.ToString();
		lock (cacheChatMes)
		{
			if (cacheChatMes.ContainsKey(key))
			{
				return cacheChatMes[key];
			}

			return null;
		}
	}

	//刷新任务的时间
	public void RefreshTaskStartTimes(TaskStartTimes taskStartTimes_)
	{
		taskStartTimes = taskStartTimes_;
	}

	public void RefreshStusRaceGameInfo(ircmessage_sc_game ircmessage_Sc_Game)
	{
		if (ircmessage_Sc_Game == null)
		{
			return;
		}

		CommonData.WriteIntoTxt("irc刷新更新组ID：" + ircmessage_Sc_Game.SaveToString(),true);

		// Each student in the message updates the matching allStuInfo entry with the shared group,
		// start time and batch, plus their own status and sort ID.
		foreach (var game in ircmessage_Sc_Game.stuList)
		{
			foreach (var stu in allStuInfo)
			{
				if (stu.stuId == game.stuId)
				{
					stu.gameStatus = game.gameStatus;
					stu.groupId = ircmessage_Sc_Game.groupId;
					stu.sortId = game.sortId;
					stu.gameStartTimeStamp = ircmessage_Sc_Game.gameStartTimeStamp;
					stu.batchId = ircmessage_Sc_Game.batchId;

					// Matched entries for other students and robots stop here. Only the player's
					// own non-robot entry goes on to update stuInfo and roomId.
					if (stu.stuId != stuInfo.stuId || stu.isRobert)
					{
						break;
					}
					
					stuInfo.gameStatus = game.gameStatus;
					CommonData.WriteIntoTxt("更新学生组状态stuInfo.gameStatus:"+game.gameStatus.ToString(),true);
					// A null roomId keeps the previous room, and this is only logged.
					if (ircmessage_Sc_Game.roomId != null)
					{
						roomId = ircmessage_Sc_Game.roomId;
						CommonData.WriteIntoTxt("irc更新组ID：" + ircmessage_Sc_Game.roomId, true);

					}
					else
					{
						CommonData.WriteIntoTxt("irc更新学生组ID：组ID为空", true);

					}
					stuInfo.groupId = ircmessage_Sc_Game.groupId;
					stuInfo.sortId = game.sortId;
					stuInfo.gameStartTimeStamp = ircmessage_Sc_Game.gameStartTimeStamp;
					stuInfo.batchId = ircmessage_Sc_Game.batchId;
					stuInfo.isRobert = false;
					CommonData.WriteIntoTxt("更新学生组状态stuInfo.gameStatus:"+stuInfo.gameStatus.ToString() + "组id" + ircmessage_Sc_Game.groupId.ToString()+"时间开始,stuInfo.batchId:"+stuInfo.batchId.ToString(),true);
					break;
				}
			}
		}


		if (ircmessage_Sc_Game.type == (int)StaticConfig.IRCEventType.IRCEventType_RaceGame_Message)
		{
			// Only a message for the player's own group replaces teamIds. Resetting
			// teamStuInfoList makes teamStuInfos rebuild from the new IDs.
			if (ircmessage_Sc_Game.groupId == stuInfo.groupId)
			{
				if (teamIds == null)
				{
					teamIds = new List<int>();
				}

				teamIds.Clear();
				teamStuInfoList = new List<StuInfo>();
				foreach (var game in ircmessage_Sc_Game.stuList)
				{
					teamIds.Add(game.stuId);
					UnityEngine.Debug.Log("更新学生组ID：" + ircmessage_Sc_Game.groupId.ToString() + "加入缓存的组id：" + game.stuId.ToString());

				}
			}



			//刷新时间
			gameConfig.gameWaitTime = ircmessage_Sc_Game.gameWaitTime;
			// Uses stuInfo's status after the loop above, so the player's own new status is what
			// the config receives.
			gameConfig.gameStatus = stuInfo.gameStatus;
			gameConfig.gameStopTimeStamp = ircmessage_Sc_Game.gameStopTimeStamp;
			gameConfig.gameNextStartTimeStamp = ircmessage_Sc_Game.gameNextStartTimeStamp;
		}
	}

	public bool SupportRaceGame()
	{
		// True only when a game config is loaded and its gameType equals 3.
		return gameConfig != null && gameConfig.gameType == 3;
	}

	public void OnDestroy()
	{
		_instance = null;
	}
}
