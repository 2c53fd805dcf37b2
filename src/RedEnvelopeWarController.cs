/*
 * Runs a classroom red-envelope rain from a list of scheduled tasks. Start wires up the child UI,
 * counts the tasks whose countdown is still positive, and starts a one-second countdown chain
 * toward the first one. When a countdown runs out, a short intro plays and then two
 * self-restarting coroutines run the rain: one ticks down its duration and the other spawns
 * envelope items. At the end of a rain, the totals in the static fields are reported to the server
 * and shown on a result page. Closing that page, the honour-compensation switch, the resource
 * clear and the combo display all arrive as EventManager events registered in OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BeforClassGame.Interaction.net;
using BeforeClassGame.Interaction.bean;
using DG.Tweening;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;
using HotUpdate.Utils;
using Protocol;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// 红包雨控制
/// </summary>
public class RedEnvelopeWarController : MonoBehaviour
{
    //红包个数
    private int redNumCount = 0;

    //倒计时/控制红包雨
    private int intervalStartIndex = 0;

    //倒计时
    private int intervalTime = 10;

    //启动红包雨
    private bool startRedRain;

    //红包雨持续
    private bool isContinueRedRain;

    //当前红包任务起始索引
    private int startTimeIndex;

    //红包雨持续时间配置
    private int rainContinueTimeIndex = 0;

    //红包数文本
    private GameObject redNumTextObject;

    //倒计时文本
    private GameObject redTimeTextObject;

    //红包图标特效
    private GameObject redIconEffect;

    //红包图标
    private GameObject iconRedMain;

    //红包图标
    private GameObject iconRoot;

    //红包出发时间
    private int iconEffectTimeStart = 0;

    //红包图标特效状态持续时间
    private int redIconEffectStartTime = 30;

    //红包图标状态持续时间
    private int redIconEffectContinueTime = 5;

    //红包数
    private Text redNumText;

    //倒计时
    private Text redTimeText;

    //红包数bg
    private GameObject redNumBg;

    //倒计时bg
    private GameObject redTimeBg;

    //红包雨界面
    private GameObject warRoot;

    //预动画
    private GameObject startWarRainEffect;

    //倒计时
    private GameObject countDown;

    //红包雨动画界面
    private GameObject RedRainRoot;

    //结算动画
    private GameObject accountEffect;

    //红包雨
    private GameObject redRainFall;

    //红包倒计时
    private GameObject rainTime;

    //全屏点击
    private GameObject fullScreenClick;

    //红包弹出效果
    private GameObject redPaper;

    //奖励结果
    private GameObject rewardResult;

    //红包雨连击次数
    public static int comboCount = 0;

    //单场红包雨总的知识果实值
    public static int singleAllKnowledge = 0;

    //单场红包雨总的学习币
    public static int singleAllLearningCoin = 0;

    //保存每次的任务类型
    private TaskStartTimes _taskStartTimes;

    //保存红包配置
    private List<RedConfig> redConfig;

    //当前红包类型
    private TaskData _currentTaskData;

    //红包配置
    private RedConfig _currentRedConfig = new RedConfig();

    //是否开始
    private bool isStart = false;

    //是否全部领取红包雨
    private bool isAllFinish = false;

    //是否荣誉补偿红包雨
    private bool isHonourRed = false;

    //荣誉补偿结果
    private int switchType;
    //键为轨道值
    public static Dictionary<int, DateTime> trackIntervalTime = new();

    //索引红包雨执行
    private Dictionary<int, bool> indexSign = new();

    //再次执行倒计时
    private Coroutine countdownCoroutine;

    // The running step of the rain and of its envelope spawning; each step stores the next one.
    private Coroutine showRedRainCoroutine;
    private Coroutine addRedPacketCoroutine;

    //连击效果
    public GameObject comboUI;

    //连击效果
    public GameObject comboTens;

    //连击效果
    public GameObject comboUnitsDigit;

    //连击效果
    public List<Sprite> numSprites;
    /// <summary>
    /// Pending delayed hide of the combo badge; it is killed whenever a new combo event arrives so
    /// an older hide cannot close the new display.
    /// </summary>
    private Sequence comboHideEffect;

    //连击是否开启
    private bool isComboEffect;

    private void Start()
    {
        DebugConfig.isEditor();

        // InitData writes to redNumText and redTimeText and starts coroutines, so the lookups in
        // InitView must run first.
        InitView();
        InitData();
        InitListener();
        isStart = true;
    }

    private void InitView()
    {
        // The child paths must match the prefab; a missing child makes Find return null and the
        // .gameObject access throws here.
        iconRoot = transform.Find("IconRoot").gameObject;
        rewardResult = transform.Find("RewardResult").gameObject;
        rewardResult.SetActive(false);
        redIconEffect = transform.Find("IconRoot/IconEffect").gameObject;
        redIconEffect.SetActive(false);
        iconRedMain = transform.Find("IconRoot/IconRedMain").gameObject;
        redNumTextObject = transform.Find("IconRoot/RedNumBg/RedNum").gameObject;
        redTimeTextObject = transform.Find("IconRoot/RedTimeBg/RedTime").gameObject;
        redNumBg = transform.Find("IconRoot/RedNumBg").gameObject;
        redTimeBg = transform.Find("IconRoot/RedTimeBg").gameObject;
        redNumText = redNumTextObject.GetComponent<Text>();
        redTimeText = redTimeTextObject.GetComponent<Text>();
        warRoot = transform.Find("WarRoot").gameObject;
        warRoot.SetActive(false);
        startWarRainEffect = transform.Find("WarRoot/StartWarRainEffect").gameObject;
        countDown = transform.Find("WarRoot/CountDown").gameObject;
        RedRainRoot = transform.Find("WarRoot/RedRainRoot").gameObject;
        RedRainRoot.SetActive(false);
        startWarRainEffect.SetActive(false);
        countDown.SetActive(false);
        accountEffect = transform.Find("AccountEffect").gameObject;
        accountEffect.SetActive(false);
        redRainFall = transform.Find("WarRoot/RedRainRoot/RedRainFalls").gameObject;
        rainTime = transform.Find("WarRoot/RedRainRoot/CountDownTimeRoot/time").gameObject;
        fullScreenClick = transform.Find("WarRoot/RedRainRoot/FullScreenClick").gameObject;
        redPaper = transform.Find("WarRoot/RedRainRoot/RedPaper").gameObject;
        redPaper.SetActive(false);
        comboUI.SetActive(false);
    }

    /// <summary>
    /// 获取当前时间戳
    /// </summary>
    /// <returns></returns>
    private double getCurrentTime()
    {
        // Unix time in seconds as a double: the local clock converted to UTC, minus the UTC epoch.
        DateTime now = DateTime.Now;
        DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (now.ToUniversalTime() - epoch).TotalSeconds;
    }

    /// <summary>
    /// 更新当前倒计时
    /// </summary>
    /// <param name="task"></param>
    private void updateCurrentCountDown(TaskData task)
    {
        if (!DebugConfig.isEditor())
        {
            // The local Unix time is shifted by GameConfig.patchTime and subtracted from the
            // task's timestamp, e.g. timeStamp 1000 and shifted time 940 give coutdown 60. In the
            // editor the stored coutdown is left unchanged.
            var time = getCurrentTime() - GameConfig.patchTime;
            task.coutdown = (int)(task.timeStamp - time);
        }
    }

    /// <summary>
    /// 获取班牌时间戳，获取服务器时间戳，计时
    /// 获取全部红包倒计时，启动计算器
    /// </summary>
    private void InitData()
    {
        if (PlayerData_BeforeClassGame.Instance.taskStartTimes != null &&
            PlayerData_BeforeClassGame.Instance.taskStartTimes.redTask != null &&
            PlayerData_BeforeClassGame.Instance.taskStartTimes.redTask.Count > 0)
        {
            _taskStartTimes = PlayerData_BeforeClassGame.Instance.taskStartTimes;

            // indexSign gets a true flag keyed by each redTask index whose countdown is still
            // positive. A flag is set to false once that rain's reward has been sent.
            for (int i = 0; i < _taskStartTimes.redTask.Count; i++)
            {
                if (_taskStartTimes.redTask[i].coutdown > 0)
                {
                    indexSign[i] = true;
                }
            }

            foreach (var task in _taskStartTimes.redTask)
            {
                if (task.coutdown > 0)
                {
                    // redNumCount is the number of rains left to start. It is shown on the icon
                    // and lowered by one each time a countdown expires.
                    redNumCount++;
                }
            }
        }

        redConfig = PlayerData_BeforeClassGame.Instance.redConfig;

        if (redNumCount > 0)
        {
            redNumText.text = $"{redNumCount}";
            // Picks the first pending task and moves startTimeIndex past it. Its countdown is then
            // recomputed from the timestamps before it is used.
            _currentTaskData = getCurrentRedRainTime();
            updateCurrentCountDown(_currentTaskData);
            intervalTime = _currentTaskData.coutdown;
            _currentRedConfig = getRedConfig(_currentTaskData.configId);
            // Duration of the coming rain in seconds; ShowRedRain counts this value down to zero.
            rainContinueTimeIndex = _currentRedConfig.duration;
            if (intervalTime > 0)
            {
                intervalStartIndex = intervalTime;
                redTimeText.text = TimeUtils.getMinuteSecond(intervalStartIndex);
                countdownCoroutine = StartCoroutine(StartCountdownTimer());
            }
            else
            {
                // If the recomputed countdown of the first pending task is already zero or less,
                // no rain starts and the icon shows the finished state.
                RedRainAllFinish();
            }
        }
        else
        {
            RedRainAllFinish();
        }
    }

    /// <summary>
    /// 获取红包类型
    /// </summary>
    /// 1表示无敌模式，2表示棋子模式
    /// <returns></returns>
    private RedConfig getRedConfig(int type)
    {
        if (redConfig != null)
        {
            foreach (var config in redConfig)
            {
                // Matches a config's type against the task's configId. If nothing matches or the
                // list is null, a new empty RedConfig is returned, so callers never get null.
                if (config.type == type)
                {
                    return config;
                }
            }
        }

        return new RedConfig();
    }

    /// <summary>
    /// 获取当前红包类型
    /// </summary>
    /// <returns></returns>
    private TaskData getCurrentRedRainTime()
    {
        // Scans forward from startTimeIndex for the next task with a positive countdown.
        // startTimeIndex moves past it only while rains remain, and an empty TaskData is returned
        // when none is found.
        if (_taskStartTimes != null && _taskStartTimes.redTask != null && startTimeIndex < _taskStartTimes.redTask.Count)
        {
            for (var i = startTimeIndex; i < _taskStartTimes.redTask.Count; i++)
            {
                if (_taskStartTimes.redTask[i].coutdown > 0)
                {
                    if (redNumCount > 0)
                    {
                        startTimeIndex = i + 1;
                    }

                    return _taskStartTimes.redTask[i];
                }
            }
        }

        return new TaskData();
    }

    private void InitListener()
    {
        // A tap that reaches the full-screen button resets the static combo count to 0.
        fullScreenClick.GetComponent<Button>().onClick.AddListener(() => { comboCount = 0; });
        iconRoot.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Before everything has finished, a tap on the icon does nothing.
            if (isAllFinish)
            {
                TipsPanel.Instance.ShowTips("奖励发放完毕，下次早点来哦", 1f, false);
            }
        });
    }

    /// <summary>
    /// 启动整体倒计时
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartCountdownTimer()
    {
        // A negative count stops the chain and marks the icon finished. A count of exactly zero is
        // handled at the end instead, where no further tick is scheduled.
        if (redNumCount < 0)
        {
            if (countdownCoroutine != null)
            {
                StopCoroutine(countdownCoroutine);
                countdownCoroutine = null;
            }

            RedRainAllFinish();
            yield break;
        }

        // Real time, so the countdown keeps running when Time.timeScale is changed.
        yield return new WaitForSecondsRealtime(1);

        intervalStartIndex--;

        // The rain starts on the tick after zero, e.g. with intervalStartIndex 5 it fires on the
        // sixth tick, at -1.
        if (intervalStartIndex < 0)
        {
            redNumCount--;
            redNumText.text = $"{redNumCount}";
            LogLiveSnoEvent("100.1", "start");
            if (redNumCount > 0)
            {
                // After the last rain starts, _currentTaskData stays on the task that just
                // started.
                _currentTaskData = getCurrentRedRainTime();
            }


            // The countdown to the next rain is recomputed from timestamps, so it keeps counting
            // during this rain; startRedRain only stops the text from updating until the
            // settlement clears it.
            updateCurrentCountDown(_currentTaskData);
            intervalTime = _currentTaskData.coutdown;
            intervalStartIndex = intervalTime;
            startRedRain = true;
            warRoot.SetActive(true);
            startWarRainEffect.SetActive(true);
            // Intro timeline: the effect plays for 3 s, then the 3-2-1 countdown with audio for
            // 3.6 s, then the rain. ShowRedRain is started first because it sets isContinueRedRain
            // before its first wait, and AddRedPacketItem checks that flag at once.
            DOTween.Sequence().SetDelay(3).AppendCallback(() =>
            {
                startWarRainEffect.SetActive(false);
                countDown.SetActive(true);

                MonoSinglton<AudioManager>.Instance.PlayCommonAudio("count_down_321", 0);
                DOTween.Sequence().SetDelay(3.6f).AppendCallback(() =>
                {
                    countDown.SetActive(false);
                    RedRainRoot.SetActive(true);
                    showRedRainCoroutine = StartCoroutine(ShowRedRain());
                    addRedPacketCoroutine = StartCoroutine(AddRedPacketItem());
                });
            });
        }
        else
        {
            if (!startRedRain)
            {
                redTimeText.text = TimeUtils.getMinuteSecond(intervalStartIndex);
            }
        }

        // Each tick starts a new coroutine and stores it in countdownCoroutine. The chain ends
        // once redNumCount reaches zero.
        if (redNumCount > 0)
        {
            StartIconEffect();
            countdownCoroutine = StartCoroutine(StartCountdownTimer());
        }
    }

    /// <summary>
    /// 抖动效果
    /// </summary>
    private void StartIconEffect()
    {
        iconEffectTimeStart++;

        // The icon shakes on every 30th tick, for redIconEffectContinueTime seconds, e.g. on ticks
        // 30, 60 and 90.
        if (iconEffectTimeStart % redIconEffectStartTime == 0)
        {
            iconRedMain.SetActive(false);
            redIconEffect.SetActive(true);
            DOTween.Sequence().SetDelay(redIconEffectContinueTime).AppendCallback(() =>
            {
                redIconEffect.SetActive(false);
                iconRedMain.SetActive(true);
            });
        }
    }

    /// <summary>
    /// 启动红包雨
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowRedRain()
    {
        rainTime.GetComponent<Text>().text = $"{rainContinueTimeIndex}";

        // Teardown when the duration reaches zero: the rain UI is hidden, and the config and
        // duration are reloaded from _currentTaskData, which the countdown has already moved to
        // the next task. yield break ends the chain without starting another step.
        if (rainContinueTimeIndex <= 0)
        {
            EventManager.instance.SendEvent(GameEvent.RemoveRedIcon);
            _currentRedConfig = getRedConfig(_currentTaskData.configId);
            isContinueRedRain = false;
            RedRainRoot.SetActive(false);
            warRoot.SetActive(false);
            rainContinueTimeIndex = _currentRedConfig.duration;
            StopCoroutine(ShowRedRain());
            StopCoroutine(AddRedPacketItem());
            comboCount = 0;
            yield break;
        }

        // With one second left, the settlement animation plays and the rewards are reported.
        if (rainContinueTimeIndex <= 1)
        {
            accountEffect.SetActive(true);
            accountEffect.transform.DOScale(2.5f, 0.9f).OnComplete(() =>
            {
                accountEffect.transform.DOScale(0.5f, 0);
                accountEffect.SetActive(false);
                startRedRain = false;
                var rewordInfos = new List<RewordInfo>();
                RewordInfo rewordInfo = new RewordInfo();
                // redRainConfs needs at least two entries: index 0 gives the knowledge resource id
                // and index 1 gives the learning-coin one. With fewer entries, nothing is sent and
                // no result page opens.
                if (_currentRedConfig == null || _currentRedConfig.redRainConfs == null || _currentRedConfig.redRainConfs.Count < 2)
                {
                    return;
                }
                rewordInfo.resourceId = _currentRedConfig.redRainConfs[0].redPacket.resourceId;
                rewordInfo.num = singleAllKnowledge;
                rewordInfos.Add(rewordInfo);
                rewordInfo = new RewordInfo();
                rewordInfo.resourceId = _currentRedConfig.redRainConfs[1].redPacket.resourceId;
                rewordInfo.num = singleAllLearningCoin;
                rewordInfos.Add(rewordInfo);

                // Takes the first key whose flag is still true, in the dictionary's enumeration
                // order, as the task index sent to the server. It defaults to 0 if every flag is
                // false.
                var taskStartTimeKey = 0;
                foreach (var keyValuePair in indexSign)
                {
                    if (keyValuePair.Value)
                    {
                        taskStartTimeKey = keyValuePair.Key;
                        break;
                    }
                }
                //发送接口
                RedRainNet.PetChange_cs(taskStartTimeKey, rewordInfos, (sc) =>
                {
                    //发送成功
                    if (sc != null && sc.data != null && sc.data.success)
                    {
                        LogLiveSnoEvent("100.3", "click", "Y");
                    }
                    else
                    {
                        LogLiveSnoEvent("100.3", "click", "N");
                    }
                });
                // The flag is cleared right away, before the server replies, so the next
                // settlement picks a different key whatever the response.
                indexSign[taskStartTimeKey] = false;
                GameConfig.package.LoadAssetAsync<GameObject>("RewardResult").Completed += (handle) =>
                {
                    rewardResult.SetActive(true);
                    GameObject.Instantiate(handle.AssetObject as GameObject, rewardResult.transform).SendMessage("getRewardResultData", new RewardResultData("RedEnvelopeWar", (int)ResultModel.REWARD, rewordInfos));
                    // The static totals are reset only once the result page has been created, so
                    // they still hold this rain's values when it is built.
                    singleAllKnowledge = 0;
                    singleAllLearningCoin = 0;
                };
            });
        }

        const float redPaperHideTime = 3;
        // True only on the step where exactly 3 seconds remain. The popup stays up for 3 s, about
        // until the rain ends.
        if (rainContinueTimeIndex == redPaperHideTime)
        {
            redPaper.SetActive(true);
            DOTween.Sequence().SetDelay(redPaperHideTime).AppendCallback(() => { redPaper.SetActive(false); });
        }

        // Set before the wait, so the spawner keeps running across the step boundary.
        isContinueRedRain = true;
        yield return new WaitForSecondsRealtime(1);
        rainContinueTimeIndex--;
        showRedRainCoroutine = StartCoroutine(ShowRedRain());
    }

    /// <summary>
    /// 增加暴雨红包
    /// </summary>
    /// <returns></returns>
    private IEnumerator AddRedPacketItem()
    {
        // Stops spawning once the rain's timer reaches zero or isContinueRedRain is cleared by the
        // teardown or the compensation path.
        if (isContinueRedRain && rainContinueTimeIndex > 0)
        {
            GameConfig.package.LoadAssetAsync<GameObject>("RedWarItem").Completed += (handle) =>
            {
                // Items are created asynchronously under the fall container, and each receives the
                // current config by SendMessage.
                var item = GameObject.Instantiate(handle.AssetObject as GameObject,
                    redRainFall.transform);
                if (_currentRedConfig != null)
                {
                    item.SendMessage("getRedRainItemData", _currentRedConfig);
                }
            };

            // Scaled time, unlike the realtime rain timer. At normal speed this gives one item per
            // 0.55 s, about 18 to 19 over a 10-second rain.
            yield return new WaitForSeconds(0.55f);

            addRedPacketCoroutine = StartCoroutine(AddRedPacketItem());
        }
    }

    private void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so a disabled controller gets no
        // events.
        EventManager.instance.AddEvent(GameEvent.HideRewardResult, RewardResultValue);
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, HonourCompensateValue);
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);//销毁资源
        EventManager.instance.AddEvent(GameEvent.RemoveComboEffect, ComboEffectValue);//连击
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.HideRewardResult, RewardResultValue);
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, HonourCompensateValue);
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);//销毁资源
        EventManager.instance.RemoveEventFunc(GameEvent.RemoveComboEffect, ComboEffectValue);//连击
    }


    /// <summary>
    /// 退出红包雨
    /// </summary>
    /// <param name="data"></param>
    private void RewardResultValue(List<object> data)
    {
        // data[0] must be a string page name; the cast throws otherwise.
        string pageName = (string)data[0];

        // The same hide event is shared by pages. Only the one named RedEnvelopeWar is handled
        // here: the rain's result and the compensation page.
        if (string.IsNullOrEmpty(pageName) || !pageName.Equals("RedEnvelopeWar"))
        {
            return;
        }

        CommonData.WriteIntoTxt("补偿红包接口有奖励结果页完成", true);
        if (isHonourRed)
        {
            // Closing the compensation result page quits the game with the close type worked out
            // when the switch message arrived.
            BeforeClassQuitGame(switchType);
            isHonourRed = false;
        }
        else
        {
            LogLiveSnoEvent("102.1", "end");
            rewardResult.SetActive(false);
            // When no rains remain, closing the last result page moves the icon to the finished
            // state.
            if (redNumCount <= 0)
            {
                RedRainAllFinish();
            }
        }
    }

    /// <summary>
    /// 红包雨全部结束
    /// </summary>
    private void RedRainAllFinish()
    {
        // The count badge is hidden and the time badge is reused for the finished text.
        // isAllFinish makes a tap on the icon show the tip.
        redNumBg.SetActive(false);
        redTimeBg.SetActive(true);
        redTimeText.text = "已结束";
        isAllFinish = true;
    }

    /// <summary>
    /// 荣誉补偿红包雨
    /// </summary>
    /// <param name="data"></param>
    private void HonourCompensateValue(List<object> data)
    {
        //班牌内，收到荣誉退出切换消息
        if (data != null && data[0] != null)
        {
            // data[0] must be the class-switch message. If data is null, switchType keeps its
            // earlier value, 0 on first use.
            var sc = (ircmessage_sc_class_switch)data[0];
            // One specific switch key maps to CLOSE and every other key maps to LESSON.
            switchType = sc.key == ((int)Protocol.ClassroomSwitch.RkqdclsqzjA).ToString()
                ? (int)ToKClose.CLOSE
                : (int)ToKClose.LESSON;
        }

        //下课or结课
        if (PlayerData_BeforeClassGame.Instance.stuInfo != null && PlayerData_BeforeClassGame.Instance.stuInfo.gameStatus != 2)
        {
            // Compensation is requested only when student info exists and gameStatus is not 2;
            // otherwise the game quits at once.
            RedRainNet.getHonourCompensate((sc) =>
            {
                if (sc != null && sc.data != null && sc.data.boxList.Count != 0)
                {
                    var assetOperationHandle = GameConfig.package.LoadAssetSync<GameObject>("RewardResult");
                    CommonData.WriteIntoTxt("补偿红包接口有奖励请求完成,补偿结果=：" + assetOperationHandle, true);
                    assetOperationHandle.Completed += (handle) =>
                    {
                        CommonData.WriteIntoTxt("补偿红包接口有奖励请求完成", true);
                        // Ends any running rain: setting redNumCount to 0 means the countdown
                        // schedules no tick after its pending one, and the stored rain coroutines
                        // are stopped.
                        intervalTime = -1;
                        redNumCount = 0;
                        EventManager.instance.SendEvent(GameEvent.RemoveRedIcon);
                        isContinueRedRain = false;
                        warRoot.SetActive(false);
                        if (showRedRainCoroutine != null)
                        {
                            StopCoroutine(showRedRainCoroutine);
                        }
                        if (addRedPacketCoroutine != null)
                        {
                            StopCoroutine(addRedPacketCoroutine);
                        }
                        comboCount = 0;
                        rewardResult.SetActive(true);
                        GameObject.Instantiate(handle.AssetObject as GameObject, rewardResult.transform)
                            .SendMessage("getRewardResultData",
                                new RewardResultData("RedEnvelopeWar", (int)ResultModel.HONOUR, sc.data.boxList));
                        // Marks the open result page as the compensation page, so the hide event
                        // quits instead of returning to the rain.
                        isHonourRed = true;
                        CommonData.WriteIntoTxt("补偿红包接口有奖励请求完成===Eend", true);
                    };
                }
                else
                {
                    BeforeClassQuitGame(switchType);
                }
            });
        }
        else
        {
            BeforeClassQuitGame(switchType);
        }
    }


    private void BeforeClassQuitGame(int closeType)
    {
        // The quit request is serialized and passed to the native side, carrying the scene name
        // and the close type.
        var data = new unityToNative_QuitGame();
        data.sceneTag = GameConfig.scene_name;
        data.closeType = closeType;
        data.type = (int)NativeToUnity.UNITY_QUIT_GAME;
        NativeManager.QuitGame(data.SaveToString());
    }

    private void LogLiveSnoEvent(string sno, string logType, string ex = "")
    {
        // Every record uses the fixed event type "Classred_rain" and stable "1"; only sno, logType
        // and ex vary per call.
        LogLiveData_cn logEventData = new LogLiveData_cn();
        logEventData.eventtype = "Classred_rain";
        logEventData.sno = sno;
        logEventData.stable = "1";
        logEventData.logType = logType;
        logEventData.ex = ex;
        MonoSinglton<LogManager>.Instance.SendLiveSnoLog(logEventData);
    }

    /// <summary>
    /// 资源销毁
    /// </summary>
    /// <param name="list"></param>
    private void ClearAllResourceValue(List<object> list)
    {
        // The effect objects are destroyed first and then this controller's whole object, which
        // also stops its coroutines.
        if (redPaper != null)
        {
            Destroy(redPaper.gameObject);
        }

        if (redIconEffect != null)
        {
            Destroy(redIconEffect.gameObject);
        }

        if (accountEffect != null)
        {
            Destroy(accountEffect.gameObject);
        }

        if (startWarRainEffect != null)
        {
            Destroy(startWarRainEffect.gameObject);
        }

        if (transform != null)
        {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// 连击
    /// </summary>
    /// <param name="list"></param>
    private void ComboEffectValue(List<object> list)
    {
        if (comboUI == null)
        {
            return;
        }

        // Any pending hide and running scale tweens are cancelled, so the new combo is not closed
        // by an earlier one's timers.
        if (comboHideEffect != null)
        {
            comboHideEffect.Kill();
        }

        if (comboUI.transform != null)
        {
            comboUI.transform.DOKill();
        }

        getComboNumStyle();
        comboUI.SetActive(true);

        // isComboEffect is true while the badge is shown, so a repeat combo first shrinks it in
        // 0.05 s and then pops it back up.
        if (isComboEffect)
        {
            comboUI.transform.DOScale(0, 0.05f).OnComplete(() => { getShowComboEffect(); });
        }
        else
        {
            getShowComboEffect();
        }
    }

    private void getShowComboEffect()
    {
        isComboEffect = true;
        // The badge grows for 0.05 s, stays 0.5 s, then shrinks for 0.05 s and is hidden, clearing
        // isComboEffect.
        comboUI.transform.DOScale(1, 0.05f).OnComplete(() =>
        {
            comboHideEffect = DOTween.Sequence().SetDelay(0.5f).AppendCallback(() =>
            {
                comboUI.transform.DOScale(0, 0.05f).OnComplete(() =>
                {
                    comboUI.SetActive(false);
                    isComboEffect = false;
                });
            });
        });
    }

    /// <summary>
    /// 连击数字样式
    /// </summary>
    private void getComboNumStyle()
    {
        // numSprites is indexed by digit and needs at least 11 entries, e.g. 37 uses sprites 3 and
        // 7.
        if (comboCount < 10)
        {
            comboTens.SetActive(false);
            comboUnitsDigit.SetActive(true);
            comboUnitsDigit.GetComponent<Image>().sprite = numSprites[comboCount];
        }
        else if (comboCount >= 10 && comboCount < 100)
        {
            comboTens.SetActive(true);
            comboUnitsDigit.SetActive(true);
            comboTens.GetComponent<Image>().sprite = numSprites[comboCount / 10];
            comboUnitsDigit.GetComponent<Image>().sprite = numSprites[comboCount % 10];
        }
        else
        {
            comboTens.SetActive(true);
            comboUnitsDigit.SetActive(true);
            // For counts of 100 or more, both places show sprite 10.
            comboTens.GetComponent<Image>().sprite = numSprites[10];
            comboUnitsDigit.GetComponent<Image>().sprite = numSprites[10];
        }
    }
}
