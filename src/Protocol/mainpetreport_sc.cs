/*
 * Describes a JSON response in which mainpetreport_sc wraps code, stat and msg around
 * mainpetreport_sc_Data. That data object gathers the student's own StuInfo, class rankings, task
 * start times, honours, red-packet configs and the mini-game config. The types nest: StuInfo holds
 * PetItemInfo, which holds a list of PetEqInfo, and RedConfig holds RedRainConfs, which holds
 * RedPacket. One CreateFromJSON on the outer class therefore fills the whole tree, while each type
 * can also be converted alone through its own CreateFromJSON and SaveToString, all via Unity's
 * JsonUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class GameConfigData
    {
        public int gameType; //1-10分钟	*	小游戏类型  1-便利贴 2-乘风破甲 3-坚持不懈 4-战胜拖延魔鬼 5-小火车  6-炸弹拆除 7- 啄木鸟吃虫 8-果树摘果子 9-青蛙捉青虫 10-蜜蜂采蜜花
        public int gameWaitTime; //5-10分钟	*	等待时长(小游戏启动等待时长,小游戏结束为显示成绩等待时长)
        public int gameStatus; //10-10分钟	*	小游戏状态 0-未启动 1-开始 2-结束
        public int gameStopTimeStamp; //10-10分钟	*	小游戏结束时间戳
        public int gameNextStartTimeStamp; //10-10分钟	*	离下次游戏开始时间
        /// <summary>
        /// Tip strings and an audio reference for the waiting period. They are kept exactly as the
        /// JSON gives them.
        /// </summary>
        public List<string> waitTips;
        public string waitAudio;
        public static GameConfigData CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<GameConfigData>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }



    [Serializable]
    public class PetEqInfo
    {
        public int resourceId;
        public int type;  //1=背包，2=饰品
        public static PetEqInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PetEqInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class PetItemInfo
    {
        public int petId;
        public int resourceId; //当前形象配置id 
        public int level;
        public int exp; //当前经验点数
        /// <summary>
        /// Holds one entry per equipped item, each with a resource id and a slot type (1 or 2, as
        /// noted in PetEqInfo).
        /// </summary>
        public List<PetEqInfo> eqInfos; //其他装备配置id 
        public static PetItemInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PetItemInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class StuInfo
    {
        public int stuId;
        /// <summary>
        /// Nests the full PetItemInfo, so a StuInfo parsed from JSON also brings the pet's level,
        /// exp and equipment list.
        /// </summary>
        public PetItemInfo petInfo;
        public string name;
        public string avtarIcon;
        public bool isRobert; //机器人
        public int groupId;  //小组id
        public int sortId; // 整数 排序id
        public int gameStatus;  //小游戏状态
        public int gameStartTimeStamp; //游戏开始时间
        public int batchId;  //批次id
        public int randomSeatIndex;  //随机座位
        public bool isNewStu; //非男女生，是否进入新的班级
        public static StuInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<StuInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class TaskData
    {
        public int taskType; //1-抢答 2-鼓励 3-邮件信箱 4-宠物失神 5-排行榜  6--连续答对 7--宠物形象变更 
        public string taskName; //任务名
        public int configId;
        /// <summary>
        /// A TaskData built in code starts with -1 rather than 0, so a zero countdown can be told
        /// apart from one that was never set.
        /// </summary>
        public int coutdown = -1; //倒计时
        public int timeStamp;//何时退出
        public static TaskData CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<TaskData>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class TaskStartTimes
    {
        /// <summary>
        /// redTask and tipTask hold the same TaskData shape. The list a task sits in is the only
        /// thing that separates the two groups.
        /// </summary>
        public List<TaskData> redTask;
        public List<TaskData> tipTask;
        public static TaskStartTimes CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<TaskStartTimes>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class PlanHonour
    {
        public int resourceId;
        public int num; //资源数量
        public static PlanHonour CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PlanHonour>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class mainpetreport_sc_Data
    {
        public StuInfo stuInfo;
        /// <summary>
        /// teamIds holds bare ids, while currentTop holds full StuInfo records. They are parsed
        /// from separate keys, and nothing here ties one to the other.
        /// </summary>
        public List<int> teamIds; //前top3

        public List<StuInfo> currentTop; //当前top3
        public List<StuInfo> allStuInfo;
        public TaskStartTimes taskStartTimes;
        public List<PlanHonour> planHonours;
        public List<RedConfig> redConfig;

        public GameConfigData gameConfig;
        public int boxState;
        public int nowTime; //当前时间
        public string roomId; //房间id
        public int curCutDownTimeStamp; //当前倒计时剩余时长
        /// <summary>
        /// Plain ints in the order the JSON lists them. This class does no sorting.
        /// </summary>
        public List<int> rankList; //学生在group中的学生编号
        public static mainpetreport_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<mainpetreport_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class mainpetreport_sc
    {
        /// <summary>
        /// CreateFromJSON does not look at code or stat and fills data in any case, so the caller
        /// has to check them before trusting data.
        /// </summary>
        public int code;
        public int stat;
        public string msg;
        public mainpetreport_sc_Data data;
        public static mainpetreport_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<mainpetreport_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class RedConfig
    {
        public int type; //1-题库
        public int trackNum;
        public int speed;
        public int duration;
        public string desc;
        /// <summary>
        /// Each entry pairs a percent with its own RedPacket. The percents are stored as given, and
        /// no total across entries is checked here.
        /// </summary>
        public List<RedRainConfs> redRainConfs;
        public static RedConfig CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<RedConfig>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class RedRainConfs
    {
        public int percent; //概率
        public int totalVal; //总数值
        public RedPacket redPacket;
        public static RedRainConfs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<RedRainConfs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class RedPacket
    {
        public int emptyRate; //空包概率
        /// <summary>
        /// minVal and maxVal are read as given, and this class does not enforce minVal &lt;=
        /// maxVal.
        /// </summary>
        public int minVal;
        public int maxVal;
        /// <summary>
        /// resourceId is a string here, while PlanHonour, PetEqInfo and PetItemInfo hold it as an
        /// int. Ids from the two groups need converting before they can be compared.
        /// </summary>
        public string resourceId;
        public string desc;
        public static RedPacket CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<RedPacket>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
