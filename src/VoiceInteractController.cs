/*
 * Runs a reading-aloud panel. In preview and result-review modes it lets the user page through
 * topic texts; in answer mode it records one topic, scores it and reports the result.
 * LoadVoiceInteractUI sets the panel up for the mode. In answer mode it checks microphone
 * permission, runs a 3-second ready countdown, and then BeginRead sends a start command to native
 * code and starts a 120-second countdown. Native replies arrive through VoiceRecNativeMessage
 * while the panel is enabled, and voiceRecStatus decides which replies are used and what the read
 * button does. A scored result redraws the text with scores and shows a grade; a score under 60
 * starts another reading, and a higher one is submitted and announced.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UISystem;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using YooAsset;
using SpineController;
using HotUpdate.UI.RaceThrough.DynamicMap.bean;
using HotUpdate.Tools;

/// <summary>
/// currentPageNum is 1-based, and every lookup into PlayerData_RaceThrough.Instance.topicList uses
/// currentPageNum - 1.
/// </summary>
public class VoiceInteractController : MonoBehaviour
{

    [Header("UI组件")]
    public Button closeBtn;
    public Button leftBtn;
    public Button rightBtn;
    public GameObject bgObj;

    [Header("播放引导音频")]
    public Button speakerBtn;
    public GameObject speakerSpineObj;

    [Header("文本组件")]
    VoiceInteractLoopScrooll contentScroll_;
    // Each content refresh instantiates ContentLoopScroll under bgObj; its handles are held until
    // the panel goes.
    List<AssetOperationHandle> scrollHandles = new List<AssetOperationHandle>();

    /// <summary>
    /// Passed unchanged to HanZiCharTools.ParseWords on every content refresh.
    /// </summary>
    public GameObject calculatorWidthWordItem;  //计算文字前的虚拟对象
    /// <summary>
    /// Word items of the current page. RefreshContent clears and refills it; ReadControlClick
    /// reuses it with showScore turned off to redraw the text without scores.
    /// </summary>
    List<VoiceWordScrollData> dataList = new List<VoiceWordScrollData>();

    [Header("录音组件")]
    public GameObject readCountDownObj;
    public Image readCountNum;
    public Text titleText;
    public Image titleImage;
    /// <summary>
    /// Indexed 0, 1 and 2. Index 0 is the answer-mode title and the grade for scores under 60,
    /// index 1 is for 60 to 79, and index 2 is for 80 and above, so at least three sprites are
    /// needed.
    /// </summary>
    public Sprite[] titleSprites;
    public SkeletonGraphic evalResult;
    public GameObject volumeObj;
    public Button controlReadBtn;
    public Image recordProgressImg;
    /// <summary>
    /// Built on first use by GetPermissionBean and then reused.
    /// </summary>
    PermissionBean permissionBean; // 语音权限

    /// <summary>
    /// Moves WaitSpeech -&gt; Speech -&gt; WaitEnd -&gt; End during a reading. ReadControlClick,
    /// VoiceRecNativeMessage, ReadCountDown and RefreshContent all branch on it.
    /// </summary>
    VoiceRecNativeSatus voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_None;

    /// <summary>
    /// Stays 0 until LoadVoiceInteractUI sets it. The answer-mode value is clamped to
    /// 1..topics.Count.
    /// </summary>
    int currentPageNum = 0; // 开始0
    VoiceInteractType currentInteractType = VoiceInteractType.VoiceInteractType_Preview;

    /// <summary>
    /// The running 120-second ReadCountDown. BeginRead stops the previous one before starting a new
    /// one.
    /// </summary>
    Coroutine recordProgressCoroutine;

    //统计参数
    int _retryNum;   //重复尝试次数
    /// <summary>
    /// Sum of speech_duration over every recognition result received in answer mode.
    /// </summary>
    int _totalAnswerTime;   //总答题时长
    /// <summary>
    /// Set true by the first volume reply above 15 and never set back to false here, so it stays
    /// true for later readings on this panel.
    /// </summary>
    bool isVolumeSuccess;   //音量是否检测通过过

    /// <summary>
    /// Hides the title text, title image and grade animation; LoadVoiceInteractUI then shows the
    /// ones its mode needs.
    /// </summary>
    void Awake()
    {
        titleText.gameObject.SetActive(false);
        titleImage.gameObject.SetActive(false);
        evalResult.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.VoiceRecNativeMessage, VoiceRecNativeMessage);
    }

    /// <summary>
    /// Native voice messages reach this panel while it is enabled; a panel enabled again for
    /// another reading gets them again.
    /// </summary>
    void OnDisable()
    {
        // Only this panel's handler is removed; other listeners of the event stay.
        EventManager.instance.RemoveEventFunc(GameEvent.VoiceRecNativeMessage, VoiceRecNativeMessage);
    }

    void OnDestroy()
    {
        foreach (AssetOperationHandle handle in scrollHandles)
        {
            handle?.Release();
        }
    }

    /// <summary>
    /// Entry point that configures the panel for eventData.interactType and draws the first page.
    /// It returns before any setup when topicList is empty.
    /// </summary>
    public void LoadVoiceInteractUI(VoiceInteractEventData eventData)
    {
        CommonData.WriteIntoTxt("语音答题面板加载");

        //加载题目数据
        List<RaceMaterialTopic> topics = PlayerData_RaceThrough.Instance.topicList;
        if (topics.Count < 1)
        {
            return;
        }
        //处理ui按钮事件
        SpeakerSpineAnimationHandle(false);
        // Listeners are added with AddListener, so each call adds one more handler to the button.
        speakerBtn.onClick.AddListener(SpeakTextAudio);

        // Stored before RefreshContent runs, because RefreshContent uses it to decide whether
        // scores are shown.
        currentInteractType = eventData.interactType;
        // 选择模式
        if (eventData.interactType == VoiceInteractType.VoiceInteractType_Preview
            || eventData.interactType == VoiceInteractType.VoiceInteractType_ResultReView)
        {
            // Browsing always starts at page 1; eventData.pageNum is not used in these modes.
            currentPageNum = 1;

            leftBtn.gameObject.SetActive(false);
            // The right arrow only appears when there is a second topic.
            rightBtn.gameObject.SetActive(topics.Count > 1);
            leftBtn.onClick.AddListener(() =>
            {
                ChangeToPageNum(currentPageNum - 1);
            });
            rightBtn.onClick.AddListener(() =>
            {
                ChangeToPageNum(currentPageNum + 1);
            });

            titleText.gameObject.SetActive(true);
            titleImage.gameObject.SetActive(false);
            evalResult.gameObject.SetActive(false);

            // Page count is the smaller of the topic count and evalEndPos.Length. With 5 topics
            // and 3 entries the title reads 1/3, and ChangeToPageNum stops paging at 3.
            int totalPage = Math.Min(topics.Count, RaceConfigManager.evalEndPos.Length);
            titleText.text = string.Format("<color=#FF7D20>第</color><color=#FA5F38>{0}</color><color=#F95938>/</color><color=#F93834>{1}题</color>", currentPageNum, totalPage);

            // Only the browse modes wire the close button; answer mode hides it.
            closeBtn.onClick.AddListener(() =>
            {
                EventManager.instance.SendEvent(GameEvent.VoiceInteractEnded);
            });

            if (eventData.interactType == VoiceInteractType.VoiceInteractType_ResultReView)
            {
                // 日志上报
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.7", "", "", "", "", "reading_panel", 0, 0);
            }
            else if (eventData.interactType == VoiceInteractType.VoiceInteractType_Preview)
            {
                // 日志上报
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100", "ready", "", PlayerData_BeforeClassGame.Instance.stuInfo.batchId.ToString(), "", "reading_panel", 0, 0);
            }
        }
        // 上报和答题模式
        else if (eventData.interactType == VoiceInteractType.VoiceInteractType_Answer)
        {
            leftBtn.gameObject.SetActive(false);
            rightBtn.gameObject.SetActive(false);
            closeBtn.gameObject.SetActive(false);
            // In answer mode the panel shows exactly the page given by the event.
            currentPageNum = eventData.pageNum;
            // 初始化统计参数
            _retryNum = 0;   //重复尝试次数
            _totalAnswerTime = 0;   //总答题时长
            // 切换到当前题目
            if (currentPageNum > topics.Count)
            {
                currentPageNum = topics.Count;
                DebugLogger.LogError("展示题目异常===" + eventData.pageNum);
            }
            if (currentPageNum < 1)
            {
                DebugLogger.LogError("互动答题业务逻辑异常，currentPageNum == " + currentPageNum);
                currentPageNum = 1;
            }

            titleText.gameObject.SetActive(false);
            titleImage.gameObject.SetActive(true);
            titleImage.sprite = titleSprites[0];
            evalResult.gameObject.SetActive(false);
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.2", "show", "", "", "", "", currentPageNum, 0);

            // After the permission check succeeds, the 3-second countdown runs, and then recording
            // starts and the guide panel is shown. On failure the volume object is shown in its
            // no-click state.
            CanvasMaskController.Instance.CheckPermission(GetPermissionBean(), (success) =>
            {
                CommonData.WriteIntoTxt("语音测评权限检测结果：" + success + " ,展示倒计对象" + readCountDownObj?.ToString() + " ,展示按钮对象" + controlReadBtn?.ToString());
                if (success)
                {
                    readCountDownObj.SetActive(true);

                    // The read button is only wired after permission is granted.
                    controlReadBtn.onClick.AddListener(ReadControlClick);
                    MonoSinglton<AudioManager>.Instance.PlayCommonAudio("gamePrepare321", 0f);
                    StartCoroutine(ReadReadyCountDown(3, () =>
                    {
                        BeginRead();
                        CanvasMaskController.Instance.ShowVoiceRecGuidePanel();
                    }));
                }
                else
                {
                    ReadPermissionFailed();
                }
            });
        }

        // 刷新题目内容
        if (currentPageNum <= topics.Count)
        {
            RefreshContent(topics[currentPageNum - 1]);
        }
    }

    #region 录音测评环节

    // 强制停止当前测评
    public void ForceStopVoiceInteract()
    {
        if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_Speech || voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech)
        {
            // 强制终止
            StopRead(true);
        }
    }

    // 朗读按钮点击：录音中则停止，否则检测权限后开始录音
    void ReadControlClick()
    {
        //强制停止朗读
        StopPlayContentAudio();

        if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_Speech || voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech)
        {
            // 主动终止
            StopRead(false);
            return;
        }
        else if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitEnd || readCountDownObj.activeSelf)
        {
            // While the ready countdown shows, a reading is already on its way: no second one.
            return;
        }
        else if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_End && VoiceInteractType.VoiceInteractType_Answer == currentInteractType)
        {
            // 把前面评测的标签去掉
            foreach (VoiceWordScrollData data in dataList)
            {
                data.showScore = false;
            }
            // The previous scroll instance is destroyed so the new one replaces it under bgObj.
            for (int i = 0; i < bgObj.transform.childCount; i++)
            {
                Destroy(bgObj.transform.GetChild(i).gameObject);
            }
            // Same prefab load as RefreshContent, but the existing dataList is reused instead of
            // parsing the topic again.
            AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>(ResName.ContentLoopScroll.ToString());
            scrollHandles.Add(handle);
            if (handle != null && handle.AssetObject != null)
            {
                GameObject loopScrollObj = handle.InstantiateSync(bgObj.transform);
                VoiceInteractLoopScrooll scroll = loopScrollObj?.GetComponent<VoiceInteractLoopScrooll>();
                if (scroll != null)
                {
                    contentScroll_ = scroll;
                    scroll.RefreshList(dataList);
                }
            }
        }

        // Permission is checked again before each new reading.
        CanvasMaskController.Instance.CheckPermission(GetPermissionBean(), (success) =>
        {
            if (success)
            {
                readCountDownObj.SetActive(true);
                //1.展示倒计时动画
                volumeObj.SetActive(false);
                // Puts the volume animation into its no-click state while the ready countdown
                // shows.
                VolumeSpinePlayIdle(false);
                MonoSinglton<AudioManager>.Instance.PlayCommonAudio("gamePrepare321", 0f);
                StartCoroutine(ReadReadyCountDown(3, () =>
                {
                    BeginRead();
                }));
            }
            else
            {
                ReadPermissionFailed();
            }
        });
    }

    // 播报问题音频
    void SpeakTextAudio()
    {
        List<RaceMaterialTopic> topics = PlayerData_RaceThrough.Instance.topicList;
        if (currentPageNum > topics.Count)
        {
            return;
        }
        RaceMaterialTopic topic = topics[currentPageNum - 1];
        if (topic == null)
        {
            return;
        }
        if (topic.audioUrl == null)
        {
            return;
        }
        MonoSinglton<AudioManager>.Instance.PlayOnlineAudio(topic.audioUrl);
        SpeakerSpineAnimationHandle(true);

        MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.3", "click", "", "", "", "", 0, 0);
        // 倒计时状态下，点击播报，因为上一题还在录音模式，要将录音状态改为初始化状态
        if (currentInteractType == VoiceInteractType.VoiceInteractType_Answer)
        {
            StopRead(true);
        }


    }
    /// <summary>
    /// 切换leftbtn和rightbtn展示的语言题目
    /// </summary>
    /// <param name="pageNum"></param>
    void ChangeToPageNum(int pageNum)
    {
        List<RaceMaterialTopic> topics = PlayerData_RaceThrough.Instance.topicList;
        int totalPage = Math.Min(topics.Count, RaceConfigManager.evalEndPos.Length);
        if (pageNum < 1)
        {
            pageNum = 1;
        }
        if (pageNum > totalPage)
        {
            pageNum = totalPage;
        }
        currentPageNum = pageNum;

        leftBtn.gameObject.SetActive(currentPageNum > 1);
        rightBtn.gameObject.SetActive(totalPage > currentPageNum);
        titleText.text = string.Format("<color=#FF7D20>第</color><color=#FA5F38>{0}</color><color=#F95938>/</color><color=#F93834>{1}题</color>", currentPageNum, totalPage);

        // 刷新内容
        RefreshContent(topics[currentPageNum - 1]);

        // Stops the guide audio of the page just left and resets the speaker animation.
        StopPlayContentAudio();
    }

    void StopPlayContentAudio()
    {
        MonoSinglton<AudioManager>.Instance.stopPlay();
        SpeakerSpineAnimationHandle(false);
    }
    /// <summary>
    ///  切换题目的话，一定要先清理数据，再刷新
    /// </summary>
    /// <param name="topic"></param>
    /// <param name="recoginzeResultData"></param>
    void RefreshContent(RaceMaterialTopic topic, RecoginzeResultData recoginzeResultData = null)
    {
        if (topic == null || topic.audioUrl == null || topic.audioUrl.Length == 0)
        {
            speakerSpineObj.gameObject.SetActive(false);
        }
        else
        {
            speakerSpineObj.gameObject.SetActive(true);
        }

        // 内容滚动区域
        dataList.Clear();
        // Scores are drawn in result review, or in answer mode once the reading has reached End;
        // only then can recoginzeResultData contribute scores.
        bool isResult = currentInteractType == VoiceInteractType.VoiceInteractType_ResultReView || (currentInteractType == VoiceInteractType.VoiceInteractType_Answer && voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_End);
        var words = HanZiCharTools.ParseWords(topic.contentPinYin, PlayerData_RaceThrough.Instance.postCharacter, topic.contentHanZiArr, currentInteractType, isResult, topic.id, calculatorWidthWordItem, recoginzeResultData);
        dataList.AddRange(words);
        for (int i = 0; i < bgObj.transform.childCount; i++)
        {
            Destroy(bgObj.transform.GetChild(i).gameObject);
        }
        AssetOperationHandle handle = GameConfig.package.LoadAssetSync<GameObject>(ResName.ContentLoopScroll.ToString());
        scrollHandles.Add(handle);
        if (handle != null && handle.AssetObject != null)
        {
            GameObject loopScrollObj = handle.InstantiateSync(bgObj.transform);
            VoiceInteractLoopScrooll scroll = loopScrollObj?.GetComponent<VoiceInteractLoopScrooll>();
            if (scroll != null)
            {
                contentScroll_ = scroll;
                scroll.RefreshList(words);
            }
        }

    }

    // 播放问题引导音频,播放图片
    void SpeakerSpineAnimationHandle(bool play)
    {
        var speakerObj = speakerSpineObj.GetComponent<InteractionController>();
        var speakerHandle = speakerObj.GetComponent<SpineController.SkeletonAnimationHandle>();
        if (play)
        {
            speakerHandle.PlayAnimationForState("play");
        }
        else
        {
            speakerHandle.PlayAnimationForState("idle");
        }
    }


    // 开始录音，3秒后上报音量是否检测通过过
    void BeginRead()
    {
        // The participation log fires 3 seconds after the start and reports Y if any earlier reply
        // passed the volume check.
        DOTween.Sequence().SetDelay(3).AppendCallback(() =>
        {
            // 成功日志上报
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.4", "participate", isVolumeSuccess ?"Y":"N", "", "", "", 0, 0);
        });

        _retryNum++;
        readCountDownObj.SetActive(false);
        volumeObj.SetActive(true);
        VolumeSpinePlayIdle(true);
        var recoginze = new VoiceRecoginzeData()
        {
            content = PlayerData_RaceThrough.Instance.topicList[currentPageNum - 1].contentHanZi,
            isChinese = true,
            timeOutLength = 120,
            type = 1,
        };
        NativeManager.SendNativeCommonMessage(GameApiConfig.VoiceRecAPI, recoginze.SaveToString());

        // Volume replies can only move the state to Speech from WaitSpeech, so this enables that
        // step.
        voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech;
        if (recordProgressCoroutine != null)
        {
            StopCoroutine(recordProgressCoroutine);
            recordProgressCoroutine = null;
        }

        //开启倒计时关闭语音倒计时
        recordProgressCoroutine = StartCoroutine(ReadCountDown(120, () =>
        {
            StopRead(false);
        }));
    }


    // 权限检测失败
    void ReadPermissionFailed()
    {
        readCountDownObj.SetActive(false);
        volumeObj.SetActive(true);
        VolumeSpinePlayIdle(false);
    }


    // 停止录音
    void StopRead(bool isForce = false)
    {
        VolumeSpinePlayIdle(false);
        voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_WaitEnd;
        if (!isForce)
        {
            // Fallback if no result arrives. A result 2 seconds after the stop sets End itself,
            // and this callback then changes nothing. With no reply within 5 seconds the state
            // becomes End, and a later result is ignored.
            DOTween.Sequence().AppendInterval(5).AppendCallback(() =>
            {
                if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitEnd)
                {
                    voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_End;
                }
            });
        }
        else
        {
            voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_End;
        }
        var stopRecoginze = new VoiceRecoginzeData()
        {
            isChinese = true,
            timeOutLength = 120,
            type = 2,
            discardResult = isForce,
        };
        NativeManager.SendNativeCommonMessage(GameApiConfig.VoiceRecAPI, stopRecoginze.SaveToString());
    }

    /// <summary>
    /// Handles native replies: type 2 is a recognition result, type 3 an error, type 1 a volume
    /// report. Replies whose first element is not a VoiceRecoginzeResult are ignored.
    /// </summary>
    void VoiceRecNativeMessage(List<object> data)
    {
        VoiceRecoginzeResult responseMsg = data[0] as VoiceRecoginzeResult;
        if (responseMsg == null)
        {
            return;
        }

        // A result arriving after End (forced stop, error or 5-second fallback) is dropped.
        if (responseMsg.type == 2 && voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_End)
        {
            return;
        }

        if (responseMsg.type == 2)
        {
            // 处理识别结果
            ReceiveRecResult(responseMsg);
        }
        else if (responseMsg.type == 3)
        {
            CanvasMaskController.Instance.ShowTips("测评服务异常,请检查麦克风或网络，请重试！", 1.5f);
            ReceiveRecError(responseMsg);
        }
        else if (responseMsg.type == 1 && responseMsg.volume > 15 && voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech)
        {
            voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_Speech;
            isVolumeSuccess = true;
        }
    }

    /// <summary>
    /// Sets End first, so the RefreshContent below draws the words with their scores. It then
    /// caches the result by topic id and disables the read button until ShowEvaResult finishes.
    /// </summary>
    void ReceiveRecResult(VoiceRecoginzeResult result)
    {
        voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_End;
        _totalAnswerTime += result.recResult.asr_content.speech_duration;//总答题时长
        VolumeSpinePlayIdle(false);
        List<RaceMaterialTopic> topics = PlayerData_RaceThrough.Instance.topicList;
        if (currentPageNum <= topics.Count)
        {
            RaceMaterialTopic topic = topics[currentPageNum - 1];
            //缓存评测记录结果
            RecoginzeResultFile.WriteRecoginzeResultFile(result.SaveToString(), topic.id);
            // 加载结果显示
            RefreshContent(topic, result.recResult);
        }
        controlReadBtn.enabled = false;
        StartCoroutine(ShowEvaResult(result));
    }
    /// <summary>
    /// After 1 second it shows the grade. Under 60 it plays "again", and 2 seconds later it
    /// re-enables the button and calls ReadControlClick, which in End and answer mode clears the
    /// scores and starts a new countdown. Otherwise it shows "great" (60-79) or "very-good" (80+);
    /// for example, 75 uses sprite 1. It then submits after 3 seconds.
    /// </summary>
    IEnumerator ShowEvaResult(VoiceRecoginzeResult result)
    {
        yield return new WaitForSeconds(1);
        titleText.gameObject.SetActive(false);
        titleImage.gameObject.SetActive(true);

        RaceAudioManager.Instance.RacePlayAudio("EvalResult");

        if (result.recResult.asr_content.total_score < 60)
        {
            // 上报评测结果等级
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.5", "submit", "", "", "", "", 0, 1);
            titleImage.sprite = titleSprites[0];
            evalResult.gameObject.SetActive(true);
            evalResult.AnimationState.SetAnimation(0, "again", false);
            DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
            {
                evalResult.gameObject.SetActive(false);
                controlReadBtn.enabled = true;
                // 再来一次
                ReadControlClick();
            });
        }
        else
        {
            if (result.recResult.asr_content.total_score < 80)
            {
                // 上报评测结果等级
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.5", "submit", "", "", "", "", 0, 2);
                titleImage.sprite = titleSprites[1];
                evalResult.gameObject.SetActive(true);
                evalResult.AnimationState.SetAnimation(0, "great", false);
            }
            else
            {
                // 上报评测结果等级
                MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.5", "submit", "", "", "", "", 0, 3);
                titleImage.sprite = titleSprites[2];
                evalResult.gameObject.SetActive(true);
                evalResult.AnimationState.SetAnimation(0, "very-good", false);
            }
            // The submit carries the total time, this reading's duration and the attempt count,
            // plus fluency, total and pronunciation scores.
            DOTween.Sequence().AppendInterval(3).AppendCallback(() =>
            {
                // 把题目id保存到评测记录列表里,方便在回看结果时，取答题当时加载的数据而不是用最新的数据加载
                List<RaceMaterialTopic> topics = PlayerData_RaceThrough.Instance.topicList;
                evalResult.gameObject.SetActive(false);
                //答题场景数据
                var recScene = new RecScene()
                {
                    totalAnswerTime = _totalAnswerTime,
                    ts = result.recResult.asr_content.speech_duration,
                    answerNum = _retryNum
                };
                //上报语音评测答题结果
                var voiceRecSubmitResult = VoiceRecSubmitResult.GetSubmitResultBaseParams();
                voiceRecSubmitResult.fluencyScore = result.recResult.asr_content.cont_score;
                voiceRecSubmitResult.totalScore = result.recResult.asr_content.total_score;
                voiceRecSubmitResult.pronScore = result.recResult.asr_content.pron_score;
                voiceRecSubmitResult.topicId = topics[currentPageNum - 1].id;
                voiceRecSubmitResult.scene = recScene;
                //缓存答题结果
                RaceTrougNet.RaceTroughVoiceRecSubmit_cs(voiceRecSubmitResult.SaveToString(),(sc)=>
                {
                    if (!sc)
                    {
                        MonoSinglton<NetCacheManager>.Instance.AddCache(NetCacheManager.CacheKeyType.CacheKeyType_VoiceSubmit, voiceRecSubmitResult.SaveToString());
                    }
                    ShowVoiceRecAward(result.recResult.asr_content.total_score);
                });
            });
        }
    }

    /// <summary>
    /// Ends the reading so the next button press starts a fresh one.
    /// </summary>
    void ReceiveRecError(VoiceRecoginzeResult result)
    {
        voiceRecStatus = VoiceRecNativeSatus.VoiceRecNativeSatus_End;
        VolumeSpinePlayIdle(false);
    }
    // 测评过程中的音量变化展示
    void VolumeSpinePlayIdle(bool isIdle)
    {

        var volumeController = volumeObj.GetComponent<InteractionController>();
        var volumeHandle = volumeController.GetComponent<SpineController.SkeletonAnimationHandle>();
        if (isIdle)
        {
            volumeHandle.PlayAnimationForState("idle");
        }
        else
        {
            volumeHandle.PlayAnimationForState("no-click");
        }
        CommonData.WriteIntoTxt("语音测评: VolumeSpinePlayIdle" + isIdle+" ,隐藏了倒计时！ ");
        recordProgressImg.gameObject.SetActive(false);
    }


    /// <summary>
    /// 语音结果通过通知
    /// </summary>
    /// <param name="score"></param>
    void ShowVoiceRecAward(int score)
    {

        MonoSinglton<AudioManager>.Instance.stopPlay();
        if (contentScroll_ != null)
        {
            Destroy(contentScroll_);
        }
        volumeObj.SetActive(false);
        controlReadBtn.enabled = true;

        irc_message_evalSucceed message = new irc_message_evalSucceed();
        message.evalIndex = currentPageNum;
        message.stuId = PlayerData_BeforeClassGame.Instance.stuInfo.stuId;
        message.roomId = PlayerData_BeforeClassGame.Instance.roomId;
        message.type = (int)StaticConfig.IRCEventType.IRCEventType_RaceGame_EvalSucceed;
        message.score = score;
        CommonData.WriteIntoTxt("答题通过:" + message.SaveToString());

        if (!RaceGameManager._instance.gameStop)
        {
            RaceGameManager._instance.evalScore = score;
            EventManager.instance.SendEvent(GameEvent.VoiceInteractEnded);
            EventManager.instance.SendEvent(GameEvent.EnterAnswerAreaEnd, new List<object> { message });
            MonoSinglton<IRCManager>.Instance.SendMessage(GameApiConfig.IRCEvalSuccessAPI, message.SaveToString());
        }
    }


    /// <summary>语音倒计时
    /// 倒计时进度
    /// </summary>
    IEnumerator PlayCountDownRecordProgress()
    {
        float progress = 0;
        recordProgressImg.fillAmount = progress;
        recordProgressImg.gameObject.SetActive(true);
        CommonData.WriteIntoTxt("语音倒计时展示中");
        while (progress < 1)
        {
            progress += 0.1f;
            recordProgressImg.fillAmount = progress;
            yield return new WaitForSeconds(1);
        }
    }


    // 朗读倒计时
    IEnumerator ReadCountDown(int countDownNum, Action finishCallBack = null)
    {
        int countDownStep = 0;
        while (countDownNum > 0)
        {
            // 没有声音
            if (countDownStep == 5 && voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech)
            {
                CanvasMaskController.Instance.ShowTips("请大声朗读哦");
            }
            else if (countDownStep == 10 && voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech)
            {
                CanvasMaskController.Instance.ShowTips("没有听到声音");
            }
            if (countDownNum == 10)
            {
                if (voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_Speech
                || voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitSpeech
                || voiceRecStatus == VoiceRecNativeSatus.VoiceRecNativeSatus_WaitEnd)
                {
                    StartCoroutine(PlayCountDownRecordProgress());
                }
            }

            yield return new WaitForSeconds(1);
            countDownNum--;
            countDownStep++;
            CommonData.WriteIntoTxt("语音倒计时: ReadCountDown：" + countDownNum + " ,状态 :" + voiceRecStatus + " ,倒计时步数：" + countDownStep);
        }
        finishCallBack?.Invoke();

    }


    // 朗读就绪倒计时
    IEnumerator ReadReadyCountDown(int countDownNum, Action finishCallBack = null)
    {
        while (countDownNum > 0)
        {
            string spName = "voice_down_" + countDownNum;
            AssetOperationHandle handle = GameConfig.package.LoadAssetSync<Sprite>(spName);
            if (handle != null && handle.AssetObject != null)
            {
                readCountNum.sprite = (Sprite)handle.AssetObject;
            }
            yield return new WaitForSeconds(1);
            countDownNum--;
        }
        finishCallBack?.Invoke();
    }

    #endregion

    /// <summary>
    /// Builds the microphone permission request once (forced check) and returns the same instance
    /// on every call.
    /// </summary>
    PermissionBean GetPermissionBean()
    {
        permissionBean ??= new PermissionBean()
        {
            permissionType = (int)PermissionType.Microphone,
            description = "闯关过程中需要使用麦克风，请打开麦克风权限",
            forcePermission = true,
            actionType = (int)PermissionActionType.Check,
        };
        return permissionBean;
    }


}
