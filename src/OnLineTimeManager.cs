/*
 * Counts the seconds the user stays online per local calendar day, keeps the total in PlayerPrefs
 * between runs, and shows or closes an over-time prompt. StartStatistic reloads the stored total
 * and resets it on a new day. It then starts a coroutine that adds 5 seconds every 5 seconds to
 * the static total and to GameConfig.online_time. The total reaches PlayerPrefs only through
 * SavePlayerOnlineData. Closing the prompt sends a quit message carrying the current total to the
 * native side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Singleton;
using YooAsset;


public class OnLineTimeManager : MonoSinglton<OnLineTimeManager>
{
    /** 猫猫屋统计的在线总时间 ,单位秒*/
    static int totalOnlineTime;
    /** 在线总时长存储的Key */
    const string kOnLineTimeKey = "onLineTime";
    /** 记录统计日期 */
    const  string kOnLineTimeDayKey = "statisticDay";      
    /** 在线最大时间 */
    static int limitTime;

    /** 在线计时协程 */
    private Coroutine onTimeTotalCoroutine = null;
    /** 猫猫tran */
    Transform petTransform = null;

    /** 在线超时提示 */
    GameObject overTimeTips;


    /// <summary>
    /// 开始统计
    /// </summary>
    /// <param name="is_indulge"></param>
    /// <param name="transform"></param>
    public  void StartStatistic(int is_indulge ,Transform transform)
    {
        petTransform = transform;
        //1. 读取之前存储的总时长 秒
        totalOnlineTime = PlayerPrefs.GetInt(kOnLineTimeKey);
        // The stored day is a count of whole days since 1 January 1970 in local time, computed the
        // same way below. A missing key reads as 0, which never matches today, so a first run
        // takes the new-day branch.
        var statisticDay = PlayerPrefs.GetInt(kOnLineTimeDayKey);
        Debug.Log($"开始统计在线时长 startStatistic{totalOnlineTime} ,日期：{statisticDay}");

        // 当前时间
        TimeSpan sinceEpoch = DateTime.Now - new DateTime(1970, 1, 1);
        //在线最大时间
        limitTime = is_indulge == 0 ? 3600 : 7200;

        //当前的日期
        int days = sinceEpoch.Days;

        Protocol.LogInfo logInfo = new Protocol.LogInfo();
        logInfo.eventtype = "pet_stay_duration";
        logInfo.days = days;
        logInfo.duration = totalOnlineTime;

        // This log carries today's day number with the total stored at the last save, before any
        // new-day reset below.
        LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Show, logInfo);

        //2. 如果是新的一天
        if (days != statisticDay)
        {
            //初始化时间并且存储
            totalOnlineTime = 0;
            SavePlayerOnlineData();
        }
        else
        {
            // On the same day, a total at or over the limit returns without starting the counter
            // or updating GameConfig.online_time. Example: a stored 3600 with is_indulge 0 gives a
            // limit of 3600, so counting does not start; with is_indulge 1 the limit is 7200 and
            // counting resumes from 3600.
            if (totalOnlineTime >= limitTime)
            {
                return;
            }
        }

        GameConfig.online_time = totalOnlineTime;

        // A second call stops the earlier coroutine first, so time is counted once.
        DestroyCoroutine();
        onTimeTotalCoroutine = StartCoroutine(RepeatOnlineTimeCoroutine());

    }

    /// <summary>
    /// 5秒钟检测
    /// </summary>
    /// <returns></returns>
    IEnumerator<object> RepeatOnlineTimeCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);

            // Time advances in 5 second steps, so up to 4 seconds before a stop are never counted.
            totalOnlineTime += 5;
            GameConfig.online_time = totalOnlineTime;
        }
    }


    /// <summary>
    /// 显示在线超时提示
    /// </summary>
    /// <param name="message"></param>
    /// <param name="parent"></param>
    public void ShowOnLineMesBox(string message,Transform parent)
    {
        // 弹窗
        if (overTimeTips == null)
        {
            var resLoader = GameConfig.package.LoadAssetAsync<GameObject>("OvertimeTips");
            resLoader.Completed += handle =>
            {
                // This is checked again inside the callback because several calls made while the
                // load is pending each start their own load. Only the first to finish
                // instantiates, and the messages of the others are not delivered.
                if (overTimeTips == null)
                {
                    overTimeTips = UnityEngine.GameObject.Instantiate(handle.AssetObject as GameObject, parent);
                    overTimeTips.SendMessage("getOvertimeTipsData", message);
                    Debug.Log("收到 在线超时消息刷新333：" + message);
                }
            };
        }
        else
        {
            overTimeTips.SendMessage("getOvertimeTipsData", message);
            Debug.Log("收到 在线超时消息刷新22：" + message);
        }

    }
     

    #region 生命周期，清理工作

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.CloseOvertimeTips, CloseOvertimeTipsValue);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.CloseOvertimeTips, CloseOvertimeTipsValue);
    }

    //关闭个性化超时 关闭应用app
    private void CloseOvertimeTipsValue(List<object> data)
    {
        Protocol.unityToNative_QuitGame quitGame = new Protocol.unityToNative_QuitGame();
        quitGame.type = 1;
        // The static total is read here, before QuitGame runs NativeManager.ClearAll, which calls
        // this manager's OnDestroy and stops the counter.
        quitGame.onlineTime = totalOnlineTime;
        quitGame.closeType = 4;
        quitGame.sceneTag = GameConfig.scene_name;

        NativeManager.QuitGame(quitGame.SaveToString());
    }


    /// <summary>
    /// 存储用户数据
    /// </summary>
    public void SavePlayerOnlineData()
    {
        TimeSpan sinceEpoch = DateTime.Now - new DateTime(1970, 1, 1);
        var days = sinceEpoch.Days;

        // Saving today's day together with the total keeps the next StartStatistic on the same day
        // from resetting that total.
        PlayerPrefs.SetInt(kOnLineTimeDayKey, days);
        PlayerPrefs.SetInt(kOnLineTimeKey, totalOnlineTime);
        PlayerPrefs.Save();

        Protocol.LogInfo logInfo = new Protocol.LogInfo();
        logInfo.eventtype = "pet_stay_duration";
        logInfo.days = days;
        logInfo.duration = totalOnlineTime;

        LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Show, logInfo);

    }

    /// <summary>
    /// 销毁定时器
    /// </summary>
    private void DestroyCoroutine()
    {
        if (onTimeTotalCoroutine != null)
        {
            StopCoroutine(onTimeTotalCoroutine);
            onTimeTotalCoroutine = null;
        }
    }

    /// <summary>
    /// 清理工作
    /// </summary>
    public void OnDestroy()
    {
        Debug.LogWarning("销毁在线时长统计====");


        DestroyCoroutine();

        OnLineTimeManager.Instance = null;

    }
    #endregion
}
