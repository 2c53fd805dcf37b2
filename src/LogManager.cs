using Protocol;

/// <summary>
/// Analytics to the host. Pet-mode logs go out as LogData_cn through NativeManager.SendNativeLog;
/// live-class logs go out as LogLiveData_cn through NativeManager.SendNativeLiveLog.
/// </summary>
public class LogManager : MonoSinglton<LogManager>
{
    public enum LogType
    {
        LogType_Show = 1,
        LogType_Click = 2,
    }

    /// <summary>
    /// Callers fill the event fields; the user, version and course fields and the report time are
    /// filled here from GameConfig.
    /// </summary>
    public void SendPetLog(LogType logType, LogInfo info)
    {
        if (info == null)
        {
            return;
        }
        info.userId = GameConfig.stu_id;
        info.version = GameConfig.appVersion;
        info.courseId = GameConfig.course_id;
        info.gradeId = GameConfig.grade_id;
        info.s_t = System.DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

        LogData_cn data = new LogData_cn();
        data.type = (int)logType;
        data.buryId = info.eventtype;
        data.info = info;
        NativeManager.SendNativeLog(data.SaveToString());
    }

    public void SendLiveSnoLog(LogLiveData_cn data)
    {
        if (data == null)
        {
            return;
        }
        NativeManager.SendNativeLiveLog(data.SaveToString());
    }

    /// <summary>
    /// Race-scene live log: sno, logType and ex on the log, the rest in its extra part.
    /// </summary>
    public void LogRaceSnoEvent(string sno, string logType = "", string ex = "", string value = "", string repeat = "", string type = "", int point = 0, int levelType = 0)
    {
        LogLiveData_cn data = new LogLiveData_cn();
        data.sno = sno;
        data.logType = logType;
        data.ex = ex;
        data.extra = new LogLiveExtraData_cn
        {
            value = value,
            repeat = repeat,
            type = type,
            point = point,
            Level_type = levelType,
        };
        SendLiveSnoLog(data);
    }

    /// <summary>
    /// Called by hand from NativeManager.ClearAll; nothing is held here.
    /// </summary>
    public void OnDestroy()
    {
    }
}
