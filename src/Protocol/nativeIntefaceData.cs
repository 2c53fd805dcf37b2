/*
 * Holds the JSON shapes exchanged with the native host and its logging. The envelopes
 * nativeToUnity and nativeData_nc carry Index and API strings plus a result, httpData_cn describes
 * an HTTP request, and LogData_cn and LogLiveData_cn wrap event log records. Small types carry
 * status, error, ping-ack, force-quit and quit-game fields. nativeToUnity.Result and
 * httpData_cn.data are strings, so any structure inside them travels as escaped text and needs its
 * own parse. nativeData_nc.Result and LogData_cn.info are classes, so one CreateFromJSON fills
 * them. All conversion goes through Unity's JsonUtility.
 */
using System;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class RespStatus
    {
        public string status; //状态

        public static RespStatus CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<RespStatus>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// Has no fields, so SaveToString yields {} and CreateFromJSON ignores every key. Header values
    /// present in incoming JSON are not kept.
    /// </summary>
    [Serializable]
    public class Headers
    {
        public static Headers CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<Headers>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class Config
    {
        /// <summary>
        /// Reads as 0 when the JSON omits it.
        /// </summary>
        public int retryCount;

        public static Config CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<Config>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class httpData_cn
    {
        public string url;
        public Headers headers;
        /// <summary>
        /// A string rather than an object, so a request body serialized elsewhere is embedded as
        /// escaped text. For example, {"a":1} becomes "{\"a\":1}" in the output.
        /// </summary>
        public string data;
        public Config config;

        public static httpData_cn CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<httpData_cn>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class LogInfo
    {
        public int pet_id; //情绪id
        public int resources_id; //宠物id
        public int type;
        public int result; //1成功，2失败
        public int state;
        public int light_id; //宠物还是哪一个状态
        public int stage_id; //宠物还是哪一个阶段
        public int action; //1--按下购买装备2--点击装备取消 3--按下道具4-小游戏入口5-奖励宠物球弹窗6-游戏中心
        public int duration;
        public int days;
        public string eventtype; //login_index-登录首页曝光，game_index-小游戏页面进入
        /// <summary>
        /// The report time is kept as a string, unlike the int fields around it.
        /// </summary>
        public string s_t; //s_t上报时间

        public int userId; //学生ide
        public int version; //资源版本',
        public int courseId; //课程id',
        public int gradeId; //年级id，,
        public static LogInfo CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<LogInfo>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class LogData_cn
    {
        public int type;
        public string buryId;
        public LogInfo info;

        public static LogData_cn CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<LogData_cn>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }


    [Serializable]
    public class LogLiveData_cn
    {
        public string eventtype;
        public string sno;
        public string stable; //数据表
        public string logType; //logEvent
        public string Interactionid;
        public int type;  //1 启动课件
        public string ex;
        /// <summary>
        /// Nested as an object, so it is filled in the same parse as the outer record. ex, by
        /// contrast, stays raw text.
        /// </summary>
        public LogLiveExtraData_cn extra;

        public static LogLiveData_cn CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<LogLiveData_cn>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class LogLiveExtraData_cn
    {
        public string type;  //bet_child_page
        public string value;  //1-6
        public string repeat; //0
        public int Level_type; //3
        public int point; //5

        public static LogLiveExtraData_cn CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<LogLiveExtraData_cn>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class Result
    {
        public int stuId; //学生ID
        public int appVersion; //资源版本
        public int courseId; //课程ID
        public int gradeId; //年级ID
        public int planId; //上课计划Id
        public int role; //老师/助教
        public string sceneName; //场景
        public string tal_token; //token
        public int bizId; //微服务bizId
        public int classId; //班级ID
        /// <summary>
        /// A long, unlike the int ids and timestamps elsewhere in this namespace, so values beyond
        /// 2,147,483,647 still fit.
        /// </summary>
        public long patchTime; //时间戳
        public static Result CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<Result>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class nativeData_nc
    {
        public string API;
        public string Index;
        /// <summary>
        /// Typed as the Result class here, so one parse fills every field. nativeToUnity instead
        /// holds Result as a plain string.
        /// </summary>
        public Result Result;

        public static nativeData_nc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<nativeData_nc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class nativerror_vsc
    {
        /// <summary>
        /// Has the same code, msg and stat trio as the response wrappers but no data field.
        /// </summary>
        public int code;
        public string msg;
        public int stat;

        public static nativerror_vsc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<nativerror_vsc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class nativeToUnity_addiction_message
    {
        public string message;

        public static nativeToUnity_addiction_message CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<nativeToUnity_addiction_message>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }



    [Serializable]
    public class nativeToUnity_forceQuit_result
    {
        public int type;

        public static nativeToUnity_forceQuit_result CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<nativeToUnity_forceQuit_result>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class nativeToUnity
    {
        public string Index;
        public string API;
        /// <summary>
        /// A string, so the envelope parses without knowing the result's shape. Any structure
        /// inside it, such as nativeToUnity_forceQuit_result, needs a second CreateFromJSON on this
        /// text.
        /// </summary>
        public string Result;

        public static nativeToUnity CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<nativeToUnity>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class PingACK_Message
    {
        /// <summary>
        /// Reads as 0 if the JSON has no ackNum key.
        /// </summary>
        public int ackNum;

        public static PingACK_Message CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PingACK_Message>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class unityToNative_QuitGame
    {
        public int type;
        /// <summary>
        /// onlineTime is an int with no unit given here. The caller sets it before SaveToString.
        /// </summary>
        public int onlineTime;
        public int closeType; //互动退出方式 1-鸣笛 2-家长退出 3-长时间无操作
        public string sceneTag;
        public static unityToNative_QuitGame CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<unityToNative_QuitGame>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
