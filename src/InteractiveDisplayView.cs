/*
 * Drives the race's pop-up animations from GameEvent notifications: getInteractiveDisplayStatus
 * first lets ControllPanelStatus show only the panel tied to the event, then runs a per-event
 * handler that plays DOTween sequences, Spine animations or one-second countdown coroutines. Most
 * handlers end by destroying this GameObject through OnDestory, and many send the next GameEvent
 * through EventManager, so each instance serves one stage of the flow. The prepare countdown and
 * the 3-2-1 animation coordinate through the static InteractiveDisplayController.isIrc321Start
 * flag. The two fade coroutines keep their alpha steps in the lucency and lucencyLevel fields.
 */
using DG.Tweening;
using HotUpdate.Utils;
using HotUpdate.UI.RaceThrough.InteractiveView;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

// 交互动效显示 

public class InteractiveDisplayView : MonoBehaviour
{
    [Header("闯关准备")]
    public GameObject PreparePanel;
    public GameObject PrepareBg;
    public GameObject Content;
    public GameObject countDown;

    [Header("闯关结束")]
    public GameObject ReachTheEndPanel;

    public GameObject BallSuccess;
    public GameObject GameRank;

    [Header("结束倒计时")]
    public GameObject EndGameTimeStartPanel;
    public GameObject EndTime;
    public GameObject Remind;

    [Header("比赛结束")]
    public GameObject GameEnd;
    public GameObject Bg;
    public GameObject InfoLayout;
    public Text timerText;  // 闯关用时
    public Text levelText;  // 闯关数量
    public Text readCharText; // 全部词
    public GameObject GameUnfinish;

    [Header("即将到达答题警告")]
    public GameObject JingGaoPanel;

    [Header("答题通过")]
    public GameObject AnswerAreaFinish;
    public GameObject AnswerAdd;
    public Text AnswerAddText;
    public Text LevelAddText;
    public GameObject LevelAdd;

    [Header("业务参数")]
    public float delayTime = 1f;
    /// <summary>
    /// Starts at 5, but getBallPreparePanel replaces it with the configured wait and then with the
    /// seconds left; StartCountDownTime decrements it.
    /// </summary>
    private int countdownTime = 5;
    /// <summary>
    /// Loaded from RaceConfigManager.countEnddownTime inside a 3-second delayed callback and
    /// counted down by StartEndTime.
    /// </summary>
    private int countEnddownTime;

    [Header("比赛整体结束结果页")]
    public GameObject GameStatusPanel;

    /// <summary>
    /// Alpha step counters in tenths, one per fade coroutine, so the answer and level badges can
    /// fade at the same time without sharing a counter.
    /// </summary>
    private int lucency;
    private int lucencyLevel;
    private bool isEditorHasTimeStamp;

    public void getInteractiveDisplayStatus(GameEvent gameEvent)
    {
        // Visibility is set before the switch so each handler runs with only its own panel active;
        // InitRankList and GetIRCEndGameTimeEnd match none of the panel conditions, so they only
        // hide every panel.
        ControllPanelStatus(gameEvent);

        switch (gameEvent)
        {
            // 准备环节
            case GameEvent.InitPlayersComplete:
                getBallPreparePanel();
                break;
            // 开始倒计时
            case GameEvent.StudentsAreInPositionStart:
                getBallPrepareCountTimePanel();
                break;
            // 即将到达答题再
            case GameEvent.AboutToEnterAnswerArea:
                getJingGaoPanel();
                break;
            // 答题通过
            case GameEvent.EnterAnswerAreaEnd:
                getAnswerAreaFinish();
                break;
            // 到达终点
            case GameEvent.ReachTheEndGameStart:
                getReachTheEndGameEndPanel();
                break;
            case GameEvent.ReachTheEndGameEnd:
                getReachTheEndGameEnd();
                break;
            case GameEvent.EndGameTimeStart:
                getEndGameTimeStartPanel();
                break;
            case GameEvent.EndGameTimeEnd:
                getGameEndPanel();
                break;
            case GameEvent.InitRankList:
                break;
            case GameEvent.GetIRCEndGameTimeEnd:
                break;
        }
    }

    /// <summary>
    /// Shows the speed bonus earned by the last answer. Thresholds are checked from low to high and
    /// overwrite the text: 92 first sets the 70 text and then the 90 text, 85 ends on the 80 text,
    /// and below 70 the answer badge is hidden. The level bonus is read from LevelSpeed, indexed by
    /// the pet level.
    /// </summary>
    private void getAnswerAreaFinish()
    {
        CommonData.WriteIntoTxt("RaceGameManager._instance.evalScore:" + RaceGameManager._instance.evalScore.ToString(), true);

        if (RaceGameManager._instance.evalScore >= 70)
        {
            AnswerAdd.SetActive(true);
            AnswerAddText.text = "答对加成 + " + RaceConfigManager.addVelocityByScore70.ToString();

            if (RaceGameManager._instance.evalScore >= 90)
            {
                AnswerAddText.text = "答对加成 + " + RaceConfigManager.addVelocityByScore90.ToString();
            }
            else if (RaceGameManager._instance.evalScore >= 80)
            {
                AnswerAddText.text = "答对加成 + " + RaceConfigManager.addVelocityByScore80.ToString();
            }
        }
        else
        {
            AnswerAdd.SetActive(false);
        }
        LevelAddText.text = "等级加成 + " + RaceConfigManager.LevelSpeed[RaceGameManager._instance.stuInfo.petInfo.level];

        // The answer badge slides out first; the level badge starts 0.3 s later, and its
        // completion destroys the view, so the level animation ends this stage.
        AnimateAndDestroy(AnswerAdd, 189, () =>
        {
        });


        DOTween.Sequence().SetDelay(0.3f).AppendCallback(() =>
        {
            AnimateAndDestroy1(LevelAdd, 105, OnDestory);
        });

    }

    /// <summary>
    /// Fade step: every 0.005 s it moves lucency by one, sets alpha to lucency/10 and restarts
    /// itself while lucency is at most 10. Fading in from 0 gives 0.1, 0.2 … 1.0, then 1.1 on the
    /// eleventh step, which ends the chain.
    /// </summary>
    IEnumerator<object> setImageTransparency(Image objImage, bool isForward)
    {
        yield return new WaitForSeconds(0.005f);
        if (isForward)
        {
            lucency++;
        }
        else
        {
            lucency--;
        }

        objImage.color = new Color(1f, 1f, 1f, (float)lucency / 10);

        if (lucency <= 10)
        {
            StartCoroutine(setImageTransparency(objImage, isForward));
        }
    }


    /// <summary>
    /// Same stepping as setImageTransparency, but on lucencyLevel, so the level badge's fade runs
    /// independently of the answer badge's.
    /// </summary>
    IEnumerator<object> setImageLevelTransparency(Image objImage, bool isForward)
    {
        yield return new WaitForSeconds(0.005f);
        if (isForward)
        {
            lucencyLevel++;
        }
        else
        {
            lucencyLevel--;
        }

        objImage.color = new Color(1f, 1f, 1f, (float)lucencyLevel / 10);

        if (lucencyLevel <= 10)
        {
            StartCoroutine(setImageLevelTransparency(objImage, isForward));
        }
    }




    /// <summary>
    /// Slides obj left by its width plus value over 0.4 s while fading in, holds for 0.5 s, then
    /// fades out while sliding the same distance again over 0.3 s. Finally it deactivates obj and
    /// runs callback. With width 200, value 189 and x 0, it moves to -389 and then to -778.
    /// </summary>
    void AnimateAndDestroy(GameObject obj, int value, Action callback = null)
    {
        Image sourceImage = obj.GetComponent<Image>();
        StartCoroutine(setImageTransparency(sourceImage, true));


        RectTransform rectTransform = obj.transform.GetComponent<RectTransform>();
        float width = rectTransform.rect.width;

        float PositionX = obj.transform.localPosition.x - width - value;
        obj.transform.DOLocalMoveX(PositionX, 0.4f).SetEase(Ease.Linear).onComplete += () =>
        {
            DOTween.Sequence().SetDelay(0.5f).AppendCallback(() =>
            {
                StartCoroutine(setImageTransparency(sourceImage, false));
                // Recomputed from the current position, so the second leg travels another width
                // plus value beyond where the first leg stopped.
                PositionX = (obj.transform.localPosition.x - (width + value));
                obj.transform.DOLocalMoveX(PositionX, 0.3f).SetEase(Ease.Linear).onComplete += () =>
                {
                    obj.SetActive(false);
                    // 调用回调函数
                    callback?.Invoke();
                };

            });
        };
    }


    /// <summary>
    /// Same motion as AnimateAndDestroy, but it drives setImageLevelTransparency, keeping the level
    /// badge's alpha counter separate.
    /// </summary>
    void AnimateAndDestroy1(GameObject obj, int value, Action callback = null)
    {
        Image sourceImage = obj.GetComponent<Image>();
        StartCoroutine(setImageLevelTransparency(sourceImage, true));

        RectTransform rectTransform = obj.transform.GetComponent<RectTransform>();
        float width = rectTransform.rect.width;

        float PositionX = obj.transform.localPosition.x - width - value;
        obj.transform.DOLocalMoveX(PositionX, 0.4f).SetEase(Ease.Linear).onComplete += () =>
        {
            DOTween.Sequence().SetDelay(0.5f).AppendCallback(() =>
            {
                StartCoroutine(setImageLevelTransparency(sourceImage, false));
                PositionX = (obj.transform.localPosition.x - (width + value));
                obj.transform.DOLocalMoveX(PositionX, 0.3f).SetEase(Ease.Linear).onComplete += () =>
                {
                    obj.SetActive(false);
                    // 调用回调函数
                    callback?.Invoke();
                };

            });
        };
    }
    private void ControllPanelStatus(GameEvent gameEvent)
    {
        // Each panel's active state depends only on the event, so every call turns off all panels
        // not tied to it; PreparePanel and ReachTheEndPanel stay on across their two consecutive
        // events.
        PreparePanel.SetActive(gameEvent == GameEvent.InitPlayersComplete || gameEvent == GameEvent.StudentsAreInPositionStart);
        ReachTheEndPanel.SetActive(gameEvent == GameEvent.ReachTheEndGameStart || gameEvent == GameEvent.ReachTheEndGameEnd);
        EndGameTimeStartPanel.SetActive(gameEvent == GameEvent.EndGameTimeStart);
        JingGaoPanel.SetActive(gameEvent == GameEvent.AboutToEnterAnswerArea);
        AnswerAreaFinish.SetActive(gameEvent == GameEvent.EnterAnswerAreaEnd);
        GameStatusPanel.SetActive(gameEvent == GameEvent.EndGameTimeEnd);
    }

    /// <summary>
    /// Decides from server timestamps whether to skip, shorten or run the prepare countdown. With a
    /// 60 s wait and start stamp S: at S+70 the game is already running, so the student is reported
    /// back online and the view is destroyed; at S+57 only 3 s remain, so it jumps straight to
    /// StudentsAreInPositionStart; at S+20 it counts down the remaining 40 s.
    /// </summary>
    private void getBallPreparePanel()
    {
        // 准备倒数计时
        countdownTime = PlayerData_BeforeClassGame.Instance.gameConfig.gameWaitTime;
        int gameStartTimeStamp = PlayerData_BeforeClassGame.Instance.stuInfo.gameStartTimeStamp;
        // Local Unix seconds minus GameConfig.patchTime form the clock that is compared with the
        // server's gameStartTimeStamp.
        int currentTime = getCurrentTime() - (int)GameConfig.patchTime;
        int raceGameTime = currentTime - gameStartTimeStamp;

        CommonData.WriteIntoTxt("raceGameTime:" + raceGameTime.ToString() + " 准备时间:" + countdownTime.ToString() + " 当前时间:" + currentTime.ToString() + " 游戏开始时间:" + gameStartTimeStamp.ToString() + "自己的时间" + getCurrentTime().ToString(), true);
        if (raceGameTime > countdownTime)
        {
            CommonData.WriteIntoTxt("游戏已经开始,本人上线", true);
            // 游戏已经开始,不需要再准备了 本人上线
            PreparePanel.SetActive(false);
            Protocol.irc_online_status ircOnlineStatus = new Protocol.irc_online_status();
            ircOnlineStatus.online = true;
            ircOnlineStatus.stuIds = new List<int> { RaceGameManager._instance.stuInfo.stuId };
            // Announces this student's return as online through RaceReconnection, carrying only
            // their own id.
            EventManager.instance.SendEvent(GameEvent.RaceReconnection, new List<System.Object> { ircOnlineStatus });
            // 干掉自身
            OnDestory();

        }
        else if (gameStartTimeStamp + countdownTime - currentTime <= 5)
        {
            // 到时间了
            CommonData.WriteIntoTxt("游戏即将开始，3 2 1", true);
            // Destroy only takes effect at the end of the frame, so the event below is still sent
            // from this instance.
            OnDestory();
            EventManager.instance.SendEvent(GameEvent.StudentsAreInPositionStart);
        }
        else
        {
            // 正常倒计时
            CommonData.WriteIntoTxt("正常倒计时", true);
            countdownTime = gameStartTimeStamp + countdownTime - currentTime;
            if (DebugConfig.isEditor())
            {
                if (countdownTime < 5)
                {
                    countdownTime = 5;
                }
            }

            // The remaining seconds reach the coroutine through the countdownTime field.
            StartCoroutine(StartCountDownTime());
        }
    }

    // 开始倒计时
    private IEnumerator StartCountDownTime()
    {
        while (countdownTime >= 0)
        {
            // 获取Text组件，并更新UI上的时间显示
            Content.GetComponent<Text>().text = "闯关准备：" + TimeUtils.getMinuteSecond(countdownTime);

            // 等待一秒钟，以确保循环在每秒执行一次
            yield return new WaitForSeconds(1);

            // 减少计时器的秒数
            countdownTime--;
        }

        OnDestory();
        if (!InteractiveDisplayController.isIrc321Start)
        {
            EventManager.instance.SendEvent(GameEvent.StudentsAreInPositionStart);
        }
    }

    private int getCurrentTime()
    {

        // 计算从Unix纪元（1970年1月1日）到现在的总秒数
        return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

    private void getBallPrepareCountTimePanel()
    {
        // Set before the animation so a running prepare countdown does not send
        // StudentsAreInPositionStart a second time; it is cleared once the 3-2-1 animation
        // finishes.
        InteractiveDisplayController.isIrc321Start = true;
        Content.GetComponent<Text>().text = "同学已就位";

        // After 2 s the prepare background is swapped for the one-shot 3-2-1 Spine animation,
        // whose completion starts the race with StudentsAreInPositionEnd.
        DOTween.Sequence().SetDelay(2).AppendCallback(() =>
        {
            // 倒数321
            PrepareBg.SetActive(false);
            countDown.SetActive(true);

            RaceAudioManager.Instance.RacePlayAudio("gamePrepare321");
            SkeletonGraphic ballPetSkeletonGraphic = countDown.GetComponent<SkeletonGraphic>();
            ballPetSkeletonGraphic.AnimationState.SetAnimation(0, "idle", false).Complete += (trackEntry) =>
            {
                // 干掉自身
                OnDestory();
                // 开始游戏 初始化timer
                EventManager.instance.SendEvent(GameEvent.StudentsAreInPositionEnd);
                InteractiveDisplayController.isIrc321Start = false;
            };

        });

    }
    private void getJingGaoPanel()
    {
        // The warning stays for one second, and then the view removes itself.
        DOTween.Sequence().SetDelay(1).AppendCallback(() =>
        {

            OnDestory();
        });
    }
    private void getReachTheEndGameEndPanel()
    {
        // Requests this student's game record; getReachTheEndGameEnd and HandleAnimationStateEvent
        // later read the rank, time and counts from RaceNetManager.Instance.
        RaceNetManager.Instance.GetGameRecord(RaceGameManager._instance.stuInfo.stuId, RaceGameManager._instance.stuInfo.groupId, 1, false, null);
        BallSuccess.SetActive(true);
        RaceAudioManager.Instance.RacePlayAudio("CongratulationsVictory");
        DOTween.Sequence().SetDelay(3).AppendCallback(() =>
        {
            OnDestory();
        });
    }

    // 闯关成功
    private void getReachTheEndGameEnd()
    {
        CommonData.WriteIntoTxt("展示名次", true);
        //  在unity编辑器里登录账号无法进入IRC220这个命令，只能使用登录号进入IRC220
        if (DebugConfig.isEditor())
        {
            EventManager.instance.SendEvent(GameEvent.EndGameTimeStart);
        }
        BallSuccess.SetActive(false);
        GameRank.SetActive(true);
        SkeletonGraphic ballRankSkeletonGraphic = Bg.GetComponent<SkeletonGraphic>();

        Spine.TrackEntry ballRankTrackEntry = ballRankSkeletonGraphic.AnimationState.SetAnimation(0, "appear", false);
        // Subscribed so the result text fills in at the animation's "text-appear" event rather
        // than at the start.
        ballRankSkeletonGraphic.AnimationState.Event += HandleAnimationStateEvent;

        // 查找并更改插槽和附件
        Spine.Slot slot = ballRankSkeletonGraphic.Skeleton.FindSlot("1");
        Spine.Attachment attachment = ballRankSkeletonGraphic.Skeleton.GetAttachment("1", RaceNetManager.Instance.rank.ToString());
        slot.Attachment = attachment;

        // After the one-shot appear, idle loops, the display is logged, and 3 s later the view is
        // destroyed; InitRankList is sent only when RaceObservationManager reports
        // isGetStartTimerCount.
        ballRankTrackEntry.Complete += (trackEntry) =>
        {
            ballRankSkeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.6", "show", "", RaceNetManager.Instance.rank.ToString());

            DOTween.Sequence().SetDelay(3).AppendCallback(() =>
            {
                OnDestory();

                if (RaceObservationManager._instance.isGetStartTimerCount)
                {
                    EventManager.instance.SendEvent(GameEvent.InitRankList);
                }

            });
        };
    }

    private void HandleAnimationStateEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {

        if (e.Data.Name == "text-appear")
        {
            InfoLayout.SetActive(true);
            // The numbers are wrapped in rich-text size and bold tags, so these Text components
            // need rich text enabled.
            timerText.text = "<size=100><b>" + RaceNetManager.Instance.usedTime.ToString() + "</b></size>" + " 秒";
            levelText.text = "<size=100><b>" + RaceNetManager.Instance.passNum.ToString() + "</b></size>" + " 个";
            readCharText.text = "<size=100><b>" + RaceNetManager.Instance.wordCount.ToString() + "</b></size>" + " 个";
        }
    }

    // 结束闯关倒计时
    private void getEndGameTimeStartPanel()
    {
        CommonData.WriteIntoTxt("闯关结束倒计时开始:" + RaceConfigManager.countEnddownTime.ToString(), true);
        // 计时开始
        DOTween.Sequence().SetDelay(3).AppendCallback(() =>
        {
            countEnddownTime = RaceConfigManager.countEnddownTime;
            if (countEnddownTime == 57)
            {
                if (!RaceGameManager._instance.isReached)
                {
                    Remind.SetActive(true);
                    SkeletonGraphic remindSkeletonGraphic = Remind.GetComponent<SkeletonGraphic>();

                    remindSkeletonGraphic.AnimationState.SetAnimation(0, "appear", false).Complete += (trackEntry) =>
                    {
                        Remind.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                        DOTween.Sequence().SetDelay(2).AppendCallback(() =>
                        {
                            Remind.SetActive(false);
                        });
                    };
                }
            }
            EndTime.transform.parent.gameObject.SetActive(true);
            EndTime.SetActive(true);
            EndTime.GetComponent<Text>().text = "";

            // The countdown field is set inside the same delayed callback, so StartEndTime always
            // reads the freshly loaded value.
            StartCoroutine(StartEndTime());

        }); ;
    }

    // 开始倒计时
    private IEnumerator StartEndTime()
    {
        // Counts down to 0 inclusive, once a second. When gameStop is set, OnDestory is called,
        // and destroying the object at the end of the frame also stops this coroutine, so the wait
        // below does not resume.
        while (countEnddownTime >= 0)
        {
            // 获取Text组件，并更新UI上的时间显示
            EndTime.GetComponent<Text>().text = "倒计时：" + TimeUtils.getMinuteSecond(countEnddownTime);
            if (RaceGameManager._instance.gameStop)
            {
                OnDestory();
            }

            // 等待一秒钟，以确保循环在每秒执行一次
            yield return new WaitForSeconds(1);

            // 减少计时器的秒数
            countEnddownTime--;
        }

        OnDestory();

        //  在unity编辑器里登录账号无法进入IRC220这个命令，只能使用登录号进入IRC220
        if (DebugConfig.isEditor())
        {
            EventManager.instance.SendEvent(GameEvent.EndGameTimeEnd);
        }
    }

    public void Awake()
    {
        // The end countdown and its parent start hidden until getEndGameTimeStartPanel turns them
        // on.
        EndTime.transform.parent.gameObject.SetActive(false);
        EndTime.SetActive(false);
    }

    // 结束比赛页
    private void getGameEndPanel()
    {
        CommonData.WriteIntoTxt("getGameEndPanel", true);
        // 到达终点
        if (RaceGameManager._instance.isReached)
        {
            CommonData.WriteIntoTxt("Display View 完成，去调接口GetRankingList", true);
            GameEnd.SetActive(true);

            DOTween.Sequence().SetDelay(3.5f).AppendCallback(() =>
            {
                GameEnd.SetActive(false);
                // 去拉排位接口
                EventManager.instance.SendEvent(GameEvent.GetRankingList);

                OnDestory();
            });
        }
        // 一个点也没有点亮 继续加油
        else
        {
            CommonData.WriteIntoTxt("Display View未完成，去调接口GetRankingList", true);
            AudioManager.Instance.PlayCommonAudio("race_xiacijiayou", 0);
            GameUnfinish.SetActive(true);
            SkeletonGraphic gameUnfinishSkeletonGraphic = GameUnfinish.GetComponent<SkeletonGraphic>();
            gameUnfinishSkeletonGraphic.AnimationState.SetAnimation(0, "idle", false).Complete += (trackEntry) =>
            {
                GameUnfinish.SetActive(false);

                // 去拉排位接口
                EventManager.instance.SendEvent(GameEvent.GetRankingList);
                OnDestory();
            };


        }

    }


    public void OnEnable()
    {
        // Paired with OnDisable so the class-switch listener lives only while this view is
        // enabled; a class switch destroys the view at any stage.
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, ClassSwitch);
    }
    public void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, ClassSwitch);
    }

    public void ClassSwitch(List<object> data)
    {
        OnDestory();
    }

    public void OnDestory()
    {
        // Logs the object's name and queues its GameObject for destruction at the end of the
        // frame; most handlers call this when their stage ends.
        if (transform != null && transform.gameObject != null)
        {
            CommonData.WriteIntoTxt("Destroy " + gameObject.name);
            Destroy(transform.gameObject);
        }
    }
}
