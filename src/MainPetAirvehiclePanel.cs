/*
 * Drives a Unity UI panel shown before class. It first shows the student's own pet on a stage.
 * Once at least three students are in the top list and more than 180 seconds remain, it fades the
 * pet out and shows a top-three board of pets, then returns to the pet under a countdown title and
 * plays a begin-class sequence. The owner calls RefreshAirvehiclePanel to start, UpdateCurrentTop
 * when the top list changes, and PortalPanel to hand over the countdown panel; data comes from
 * PlayerData_BeforeClassGame. airPanelState is shared by the title text, the rank refresh and the
 * once-per-second countdown coroutine, which also tracks race status when race games are
 * supported. Pet prefabs load asynchronously, so the board chains its steps through callbacks that
 * fire after the third pet or animation, and objPool passes the loaded rank pets between those
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HotUpdate.Utils;
using UniFramework.Event;
using DG.Tweening;
using Protocol;
using Spine;
using Spine.Unity;
using SpineController;
using StaticConfig;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class MainPetAirvehiclePanel : MonoBehaviour
{
    [Header("Title")]
    public Text title;

    [Header("WelCome")]
    public GameObject myPet;
    public GameObject myPetPos;
    public Image stage;
    public Image light;

    [Header("RankList")]
    public GameObject rankNum1;
    public GameObject petPos1;
    public GameObject spineNum1;
    public GameObject rankNum2;
    public GameObject petPos2;
    public GameObject spineNum2;
    public GameObject rankNum3;
    public GameObject petPos3;
    public GameObject spineNum3;
    public GameObject titleImg;

    [Header("DeskBook")]
    public GameObject deskBookObj;
    
    /// <summary>
    /// Cached in Start from myPetPos; RefreshAirvehiclePanel parents the welcome pet to it, so
    /// Start must have run before that call.
    /// </summary>
    private Transform petPosTransform;
    /// <summary>
    /// The welcome pet instance, set when its load finishes; fading, hiding and reshowing the pet
    /// all go through this reference.
    /// </summary>
    private GameObject curPetObj;
    /// <summary>
    /// True for 3 seconds after a rank refresh starts; top-list changes arriving meanwhile only set
    /// needUpdateRefreshTop and are replayed by DelayRefreshRankList.
    /// </summary>
    private bool isRefreshTopIng;
    private bool needUpdateRefreshTop;


    /// <summary>
    /// Alpha removed per second while the welcome pet fades: going from 1 down to 0.05 takes about
    /// 0.95 / 4 ≈ 0.24 seconds.
    /// </summary>
    private float fadeSpeed = 4.0f;

    /// <summary>
    /// Current step of the panel; the welcome, rank, countdown and class-begin code switch it, and
    /// the title and timer logic read it.
    /// </summary>
    BeforeCalssGameConfig.ClassTime airPanelState;

    /// <summary>
    /// Filled only after a whole rank show chain has finished, and compared with the new list by
    /// NeedRrefashRank.
    /// </summary>
    private List<StuInfo> lastCurrentop = new List<StuInfo>(); //上次播放状态动画的top数据
    /// <summary>
    /// Selects the first-time path in RefreshRankList (load then show) over the later path (down
    /// animation, reload, up animation).
    /// </summary>
    private bool firstShowAirPanel = true;

    /// <summary>
    /// Whole seconds, from BeginTaskTimeStamp(2) minus the corrected clock; the coroutine
    /// decrements it each second and resyncs it at fixed points.
    /// </summary>
    private int countDownTime; //距离上课的倒计时
    /// <summary>
    /// Seconds before class at which the board gives way to the countdown; WelcomePetNext only goes
    /// to the board while more than this remains.
    /// </summary>
    private int intervalShowDownPanelLength = 180;

    /// <summary>
    /// Cached by GetIntervalRaceToClassTimeLength and recomputed on every call while it is not
    /// positive.
    /// </summary>
    private int intervalStartRace; //间隔游戏倒计时

    /// <summary>
    /// Set by PortalPanel; BeginClass skips its sequence when this is null, but
    /// RefreshCountDownTimer uses it without a check.
    /// </summary>
    GameObject countDownPanel;
    //实时倒计时刷新开始游戏
    private Coroutine timeCountCoroutine = null;

    /// <summary>
    /// Rank pets under the keys "rank1" to "rank3"; each is added when its pet finishes loading and
    /// removed once its idle or board animation has run.
    /// </summary>
    private Dictionary<string, GameObject> objPool = new Dictionary<string, GameObject>();
    /// <summary>
    /// Set when WelcomePetNext found fewer than three top entries; UpdateCurrentTop then retries
    /// WelcomePetNext.
    /// </summary>
    private bool waitRankJoinEnough = false;


    /// <summary>
    /// While true, RefreshTitleText does nothing, so the race status text keeps the title.
    /// </summary>
    private bool isInRaceGameInterval = false; //是否闯关中
    /// <summary>
    /// StartRaceGame is sent only while this is 0, and sending it sets this to 1.
    /// </summary>
    private int defualtStuGameState = 0;
    
    void Start()
    {


        petPosTransform = myPetPos.GetComponent<RectTransform>();
    }

    public void RefreshAirvehiclePanel()
    {
        // Sync the countdown first: the coroutine below loops only while countDownTime is
        // positive, and WelcomePetNext later compares it with 180.
        RefreshBeginTimeInterval();

        if ((PlayerData_BeforeClassGame.Instance.SupportRaceGame()) && PlayerData_BeforeClassGame.Instance.stuInfo != null)
        {
            // Recording the status at open means a student who is already racing does not trigger
            // StartRaceGame again.
            defualtStuGameState = PlayerData_BeforeClassGame.Instance.stuInfo.gameStatus;
        }
        
        // Only one countdown coroutine is kept; DestoryCoroutine clears the handle when it stops
        // it.
        if (timeCountCoroutine == null)
        {
            timeCountCoroutine = StartCoroutine(StartClassCountdownTimer());
        }
        
        var stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
        if (stuInfo == null)
        {
            return;
        }

        airPanelState = BeforeCalssGameConfig.ClassTime.BeforeClass_Welcome;
        RefreshTitleText();
        var petInfo = stuInfo.petInfo;

        var data = ResourcesConfCfg.GetData(petInfo.resourceId);
        if (data != null)
        {
            // Pets in this panel use the UI variant of the configured prefab, named by appending
            // "_UI".
            var petPath = data.Unity_pet_prefabPath + "_UI";
            StartCoroutine(CreatePet(petPath, petPosTransform, (obj) =>
            {
                //大小位置这里必须新建立
                obj.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                obj.transform.localPosition = new Vector3(40, 100, 0);
                curPetObj = obj;
            }));

            // Without an equipment list the panel stays at the welcome step: the stage is not set
            // up and CheckWelecomPetNext never starts.
            if (petInfo.eqInfos == null)
            {
                return;
            }

            CreateEquip();

            // After 3 seconds of welcome, try to move on to the board or the countdown.
            StartCoroutine(CheckWelecomPetNext());
        }
    }

    public void UpdateCurrentTop()
    {
        // Outside the rank step a top-list change cannot redraw the board; it only retries a
        // welcome transition that was waiting for three entries.
        if (airPanelState != BeforeCalssGameConfig.ClassTime.BeforeClass_Rank)
        {
            //如果退出高阶等待中，退出等待
            if (waitRankJoinEnough)
            {
                WelcomePetNext();
            }

            return;
        }

        // Mark the change even when busy, so DelayRefreshRankList redraws with the latest list
        // when the current window ends.
        needUpdateRefreshTop = true;
        if (isRefreshTopIng)
        {
            return;
        }

        RefreshRankList();
    }

    public void PortalPanel(GameObject panel)
    {
        // Must be called before RefreshCountDownTimer runs.
        countDownPanel = panel;
    }

    public void RefreshCountDownTimer()
    {
        // Resync from the clock; only an exact 0 leads to the class-begin display, and a negative
        // value changes nothing here.
        RefreshBeginTimeInterval();
        if (countDownTime == 0)
        {
            if (airPanelState == BeforeCalssGameConfig.ClassTime.BeforeClass_Rank)
            {
                // Bring the welcome pet back and hide the board before switching to ClassBegin.
                ReShowMyPet();
            }

            airPanelState = BeforeCalssGameConfig.ClassTime.ClassBegin;
            countDownPanel.transform.Find("BeginClass").gameObject.SetActive(true);
            RefreshTitleText();
        }
    }

    /// <summary>
    /// Only equipment whose configured type is Stage is used: the stage image is shown and its
    /// picture is downloaded into it.
    /// </summary>
    private void CreateEquip()
    {
        var petInfo = PlayerData_BeforeClassGame.Instance.stuInfo.petInfo;
        foreach (var eqInfo in petInfo.eqInfos)
        {
            var data = ResourcesConfCfg.GetData(eqInfo.resourceId);
            if (data.Unity_ResourcesType == Unity_ResourcesType.Stage)
            {
                stage.gameObject.SetActive(true);

                string imgUrl = PlayerData.Instance.GetPetEquipUrlWithEquipId(data.Id, false);
                StartCoroutine(DownloadUtils.downloadImg(null, stage, data.Id, imgUrl));
            }
        }
    }

    /// <summary>
    /// Undoes the fade of WelcomePetToRankList: the pet material gets alpha 1, and the stage and
    /// light take that same color, RGB included.
    /// </summary>
    private void ReShowMyPet()
    {
        if (curPetObj != null)
        {
            SkeletonGraphic graphicOld = curPetObj.GetComponent<SkeletonGraphic>();
            Color colorOld = graphicOld.material.color;
            colorOld.a = 1;
            graphicOld.material.color = colorOld;
            stage.color = colorOld;
            light.color = colorOld;
        }

        ReRankListActive(false);
        titleImg.gameObject.SetActive(false);
        curPetObj.gameObject.SetActive(true);
    }

    private void ReShowDeskBook()
    {
        ReRankListActive(false);
        titleImg.gameObject.SetActive(false);
        curPetObj.gameObject.SetActive(false);
        deskBookObj.SetActive(true);
        var skeleHandler = deskBookObj.GetComponent<SkeletonAnimationHandle>();
        skeleHandler.PlayAnimationForState("1-up",0,false);
        bool endPlay = false;
        skeleHandler.eventCallBack = (string eventName) =>
        {
            if (!endPlay)
            {
                endPlay = true;
                skeleHandler.PlayAnimationForState("2-loop",0,false);
            }
               
        };
    }

    private void ReRankListActive(bool show)
    {
        rankNum1.gameObject.SetActive(show);
        rankNum2.gameObject.SetActive(show);
        rankNum3.gameObject.SetActive(show);
    }
    

    IEnumerator CheckWelecomPetNext()
    {
        yield return new WaitForSeconds(3f);
        WelcomePetNext();
    }

    /// <summary>
    /// 欢迎我的宠物下一步流程：倒计时小于3防止后显示排行榜，需要直接切换到上课倒计时，不然直接跳转闯关了
    /// </summary>
    private void WelcomePetNext()
    {
        //文档，需要保证top榜有3个数据后才进行下一步
        List<StuInfo> currentTop = PlayerData_BeforeClassGame.Instance.currentTop;
        // With fewer than three entries only the flag is set; UpdateCurrentTop calls back here
        // when the list changes.
        if (currentTop == null || currentTop.Count < 3)
        {
            waitRankJoinEnough = true;
            return;
        }

        waitRankJoinEnough = false;
        // Example: with 300 seconds left the pet fades to the board; with 150 left the board is
        // skipped and the coroutine refreshes the countdown title each second.
        if (countDownTime > intervalShowDownPanelLength)
        {
            StartCoroutine(WelcomePetToRankList());
        }
        else
        {
            airPanelState = BeforeCalssGameConfig.ClassTime.BeforeClass_BeginClassCountDown;
        }
    }

    private void RefreshRankList()
    {
        var currentTop = PlayerData_BeforeClassGame.Instance.currentTop;
        // Cleared up front, so a change that arrives during the animations sets it again and is
        // replayed.
        needUpdateRefreshTop = false;

        // If the students and pets are unchanged, nothing is redrawn and the state and title stay
        // as they were.
        if(!NeedRrefashRank())
        {
            return;
        }

        airPanelState = BeforeCalssGameConfig.ClassTime.BeforeClass_Rank;
        RefreshTitleText();
        // Blocks UpdateCurrentTop from starting another refresh until DelayRefreshRankList clears
        // it 3 seconds later, however long the animations run.
        isRefreshTopIng = true;
        if (firstShowAirPanel)
        {
            // First show: the slots are empty, so the pets are loaded, then the board is shown and
            // the idle animations start.
            RankListCreatePet(currentTop, p =>
            {
                RankListShow(currentTop, q =>
                {
                    // The snapshot is taken only at the end of the chain, so comparisons made
                    // during the animations still see the previous board.
                    lastCurrentop.Clear();
                    lastCurrentop.AddRange(currentTop);
                });
            });
        }
        else
        {
            // Later shows: the old pets leave with the down animation, which destroys them, new
            // ones load, then the up animation plays.
            RankListPlayDownAni(currentTop, p =>
            {
                RankListCreatePet(currentTop, q =>
                {
                    RankListPlayUpAni(currentTop, o =>
                    {
                        lastCurrentop.Clear();
                        lastCurrentop.AddRange(currentTop);
                    });
                });
            });
        }

        firstShowAirPanel = false;

        StartCoroutine(DelayRefreshRankList());
    }

    private void RankListCreatePet(List<StuInfo> currentTop, Action<bool> callBack)
    {
        int rankListPetNum = 0;
        foreach (var top in currentTop.Select((value, index) => new { value, index }))
        {
            var stuInfo = top.value;

            // Higher ranks get larger pets: index 0 gives 0.2 and a scale of 0.6, index 1 gives
            // 0.5, and index 2 gives 0.4.
            float scalePadding = (2 - top.index) * 0.1f;
            var petPath = GetPrefabPath(stuInfo.petInfo);
            GetPetPos(top.index, out var parent, out var spineObj, out var parentObj);
            // Loaded without the idle animation (last argument false); ShowPlayIdle or
            // RankListPlayUpAni starts it later.
            StartCoroutine(CreatePet(petPath, parent, (obj) =>
            {
                //需要滑动延迟改变spine中文本信息
                rankListPetNum++;
                // The key number is the count of finished loads, so it follows the order in which
                // the loads complete, not the rank index.
                CacheRankListObj(rankListPetNum, obj);
                
                obj.transform.localScale = new Vector3(0.4f + scalePadding, 0.4f + scalePadding, 0.4f + scalePadding);
                obj.transform.localPosition = new Vector3(10, -70, 0);
                // The name and level labels are found by the names of the Text objects inside the
                // rank's spine object.
                foreach (var text in spineObj.GetComponentsInChildren<Text>())
                {
                    if (text.name.Contains("NumName"))
                    {
                        text.text = stuInfo.name;
                    }
                    else if (text.name.Contains("Lv"))
                    {
                        text.text ="Lv." +stuInfo.petInfo.level;
                    }
                }
                // The callback fires only when the third pet has loaded; a shorter list never
                // continues the chain.
                if (rankListPetNum ==3)
                {
                    callBack?.Invoke(true);
                }
            }, false));
        }
    }

    private void RankListShow(List<StuInfo> currentTop, Action<bool> callBack)
    {
        int showRankListCount = 0;
        foreach (var top in currentTop.Select((value, index) => new { value, index }))
        {
            var stuInfo = top.value;
            GetPetPos(top.index, out var parent, out var spineObj, out var parentObj);
            // Each rank container is made visible; with three entries the idle animations start at
            // the end of the frame.
            parentObj.gameObject.SetActive(true);
            showRankListCount++;
        }

        if (showRankListCount == 3)
        {
            StartCoroutine(ShowPlayIdle(currentTop, callBack));
        }
    }

    IEnumerator ShowPlayIdle(List<StuInfo> currentTop, Action<bool> callBack)
    {
        yield return new WaitForEndOfFrame();
        int playIdleCount = 0;
        foreach (var top in currentTop.Select((value, index) => new { value, index }))
        {
            GetRankListObj(top.index + 1, out var obj);
            // Each cached pet starts its idle animation and is then dropped from objPool under the
            // loop index plus one.
            obj.GetComponent<InteractionController>().PlayeAnim(InteractionController.AnimType.idle, false);
            playIdleCount++;
            DeleteRankListObj(top.index + 1);
        }

        if (playIdleCount == 3)
        {
            callBack?.Invoke(true);
        }
    }


    private void RefreshTitleText()
    {
        // The race status owns the title while a race is running.
        if (isInRaceGameInterval)
        {
            return;
        }

        // At 1 second or less the welcome line is shown in every state.
        if (countDownTime <= 1)
        {
            var stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
            title.text = stuInfo.name + "，欢迎进入课堂";
        }
        else if (airPanelState == BeforeCalssGameConfig.ClassTime.BeforeClass_BeginClassCountDown)
        {
            title.text = "距离上课还有：" + TimeUtils.getMinuteSecond(countDownTime);
        }
        else if (airPanelState == BeforeCalssGameConfig.ClassTime.BeforeClass_Rank)
        {
            title.text = "本场最佳";
            titleImg.gameObject.SetActive(true);
        }
        else
        {
            var stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
            title.text = stuInfo.name + "，欢迎进入课堂";
        }
    }


    //游戏闯关状态
    private void RefreshGameRaceStatus()
    {
        // Student status 2 ends the race and 1 means racing; any other value falls back to the
        // group config.
        var gameState = PlayerData_BeforeClassGame.Instance.stuInfo.gameStatus;
        bool wasIngame = isInRaceGameInterval;
        if (gameState == 2)
        {
            CommonData.WriteIntoTxt("闯关状态：游戏结束", true);
            isInRaceGameInterval = false;
        }
        else if (gameState == 1)
        {
            isInRaceGameInterval = true;
            if (defualtStuGameState == 0)
            {
                // When status 1 is seen while 0 is recorded, StartRaceGame is broadcast and 1 is
                // recorded, so later ticks show the elapsed time instead.
                EventManager.instance.SendEvent(GameEvent.StartRaceGame, new List<object>());
                defualtStuGameState = 1;
                CommonData.WriteIntoTxt("闯关状态：开始游戏", true);
                isInRaceGameInterval = true;
            }
            else if (defualtStuGameState == 1)
            {
                var startTimeStamp = PlayerData_BeforeClassGame.Instance.stuInfo.gameStartTimeStamp;
                var time = getCurrentTime() - GameConfig.patchTime;
                // Start stamp minus corrected now is negative once the race is running, so
                // Math.Abs gives the elapsed time: start 1000 and now 1065 give -65, shown as 65
                // seconds.
                var interval = startTimeStamp - (int)time;
                title.text = "闯关进行中：" + TimeUtils.getMinuteSecond(Math.Abs(interval));
                titleImg.gameObject.SetActive(false);
                CommonData.WriteIntoTxt($"闯关进行中：游戏开始{interval}=={startTimeStamp}", true);
                isInRaceGameInterval = true;
            }
            else
            {
                CommonData.WriteIntoTxt($"闯关结束中：自己已经结束，但又收到开始的消息{defualtStuGameState}", true);
            }
        }
        else
        {
            isInRaceGameInterval = false;
            var gameConfig = PlayerData_BeforeClassGame.Instance.gameConfig;
            if (gameConfig.gameStatus == 0)
            {
                CommonData.WriteIntoTxt("闯关未开始,本组游戏状态也未开始！！！", true);
            }
            else if (gameConfig.gameStatus == 1)
            {
                // Countdown to the group's next race, written only while it is not negative: next
                // start 2000 and now 1880 give 120 seconds.
                var startTimeStamp = gameConfig.gameNextStartTimeStamp;
                var time = getCurrentTime() - GameConfig.patchTime;
                var interval = startTimeStamp - (int)time;
                CommonData.WriteIntoTxt($"闯关状态：游戏已经开始开始 还需要等待{interval}=={startTimeStamp}", true);
                if (interval >= 0)
                {
                    title.text = "距下场闯关游戏还有：" + TimeUtils.getMinuteSecond(interval);
                }

                titleImg.gameObject.SetActive(false);
            }
            else
            {
                CommonData.WriteIntoTxt("闯关状态：全场游戏已经结束，本组游戏也结束", true);
            }
        }

        // Leaving a race hands the title back to the normal state text, which RefreshTitleText
        // skipped while racing.
        if (wasIngame && !isInRaceGameInterval)
        {
            RefreshTitleText();
        }
    }


    private void RankListPlayDownAni(List<StuInfo> currentTop, Action<bool> callBack)
    {
        int aniPlayNum = 0;
        foreach (var top in currentTop.Select((value, index) => new { value, index }))
        {
            var stuInfo = top.value;
            GetPetPos(top.index, out var parent, out var spineObj, out var parentObj);
            parentObj.gameObject.SetActive(true);
            var handle = spineObj.GetComponent<SkeletonAnimationHandle>();
            handle.PlayAnimationForState("2-down", 0, false);
            var endPlay = false;
            handle.eventCallBack = (string eventName) =>
            {
                // Only the spine event named "no" counts, and endPlay keeps each slot from
                // counting twice.
                if (eventName != "no") return;
                if (endPlay) return;
                endPlay = true;
                aniPlayNum++;
                // Destroys only the first child of the pet slot, which is the pet from the
                // previous show.
                foreach (Transform child in parent)
                {
                    Destroy(child.gameObject);
                    break;
                }
                // Entries are removed by completion count, not by slot; the third completion
                // continues the chain.
                DeleteRankListObj(aniPlayNum);
                if (aniPlayNum ==3)
                {
                    callBack?.Invoke(true);
                }
              
            };
        }
    }

    private void RankListPlayUpAni(List<StuInfo> currentTop, Action<bool> callBack)
    {
        int aniPlayNum = 0;
        foreach (var top in currentTop.Select((value, index) => new { value, index }))
        {
            GetPetPos(top.index, out var parent, out var spineObj, out var parentObj);
            // Expects RankListCreatePet to have just filled objPool under keys 1 to 3.
            GetRankListObj(top.index + 1, out var obj);
            obj.GetComponent<InteractionController>().PlayeAnim(InteractionController.AnimType.idle, false);
            var handle = spineObj.GetComponent<SkeletonAnimationHandle>();
            handle.PlayAnimationForState("1-up", 0, false);
            var endPlay = false;
            // Any event name counts here, but only the first one per slot.
            handle.eventCallBack = (string eventName) =>
            {
                if (endPlay) return;
                endPlay = true;
                aniPlayNum++;
                
                DeleteRankListObj(aniPlayNum);
                if (aniPlayNum ==3)
                {
                    callBack?.Invoke(true);
                }
            };
        }
    }


    //游戏开始 开始为0
    void BeginClass()
    {
        airPanelState = BeforeCalssGameConfig.ClassTime.ClassBegin;
        // Without a countdown panel, only the state changes.
        if (countDownPanel != null)
        {
            RefreshTitleText();
            countDownPanel.gameObject.SetActive(true);
            AudioManager.Instance.PlayCommonAudio("count_down_321");
            // Timeline: count_down_321 plays; after 3.6 s the CountDown321 child is swapped for
            // BeginClass and class_begin plays; 1 s later the panel hides.
            DOTween.Sequence().SetDelay(3.6f).AppendCallback(() =>
            {
                GameObject countDown321 = countDownPanel.transform.Find("CountDown321").gameObject;
                GameObject beginClass = countDownPanel.transform.Find("BeginClass").gameObject;
                countDown321.SetActive(false);
                beginClass.SetActive(true);
                AudioManager.Instance.PlayCommonAudio("class_begin");
                DOTween.Sequence().SetDelay(1f).AppendCallback(() =>
                {
                    countDownPanel.gameObject.SetActive(false);
                });
            });
        }
    }

    

    #region 排行榜对比数据

    private bool NeedRrefashRank()
    {
        var currentTop = PlayerData_BeforeClassGame.Instance.currentTop;
        // A missing or empty list never redraws, so the board keeps the last pets shown.
        if (currentTop == null || currentTop.Count == 0)
        {
            return false;
        }

        // A different length always redraws; the first show starts with an empty snapshot, so any
        // non-empty list counts.
        if (currentTop.Count != lastCurrentop.Count)
        {
            return true;
        }

        bool needRefreah = false;
        for (int i = 0; i < currentTop.Count; i++)
        {
            StuInfo a = currentTop[i];
            StuInfo lastinfo = lastCurrentop[i];
            // Only the student id and the pet resource id are compared; a changed name or level
            // alone does not redraw.
            if (a.stuId != lastinfo.stuId || a.petInfo.resourceId != lastinfo.petInfo.resourceId)
            {
                needRefreah = true;
                break;
            }
        }

        return needRefreah;
    }

    #endregion

    #region Utils

    /// <summary>
    /// Index 0 and 1 map to the first two slots; every other index maps to slot 3.
    /// </summary>
    private void GetPetPos(int i, out Transform parentTransform, out GameObject spineObj, out GameObject parentObj)
    {
        if (i == 0)
        {
            parentTransform = petPos1.GetComponent<RectTransform>();
            spineObj = spineNum1;
            parentObj = rankNum1;
        }
        else if (i == 1)
        {
            parentTransform = petPos2.GetComponent<RectTransform>();
            spineObj = spineNum2;
            parentObj = rankNum2;
        }
        else
        {
            parentTransform = petPos3.GetComponent<RectTransform>();
            spineObj = spineNum3;
            parentObj = rankNum3;
        }
    }

    private IEnumerator<object> CreatePet(string resPath, Transform parent, Action<GameObject> callback, bool playAnim = true)
    {
        // Loads the asset through GameConfig.package without blocking, then instantiates it under
        // parent.
        var op = GameConfig.package.LoadAssetAsync<GameObject>(resPath);
        yield return op;
        var findObj = op.InstantiateSync(parent.transform);
        // The callback runs before the idle animation and the alpha reset, so it can place and
        // cache the object first.
        callback?.Invoke(findObj);
        if (playAnim)
        {
            findObj.GetComponent<InteractionController>().PlayeAnim(InteractionController.AnimType.idle, false);
        }

        // Forces full alpha on the new instance's material.
        var graphic = findObj.GetComponent<SkeletonGraphic>();
        var color = graphic.material.color;
        color.a = 1;
        graphic.material.color = color;
    }

    IEnumerator WelcomePetToRankList()
    {
        SkeletonGraphic graphic = curPetObj.GetComponent<SkeletonGraphic>();
        // The fade writes to a copy of the material rather than to the one the graphic had;
        // ReShowMyPet later restores the alpha on this copy.
        Material cloned = Instantiate(graphic.material);
        graphic.material = cloned;
        Color color = cloned.color;
        while (color.a > 0.05f)
        {
            color.a -= fadeSpeed * Time.deltaTime;
            graphic.material.color = color;
            // The stage and light follow the same color each frame.
            stage.color = color;
            light.color = color;
            yield return null;
        }

        curPetObj.gameObject.SetActive(false);
        // The board is drawn only after the fade has finished.
        RefreshRankList();
        titleImg.gameObject.SetActive(true);
    }

    IEnumerator DelayRefreshRankList()
    {
        yield return new WaitForSeconds(3f);
        // Ends the 3-second window; a top-list change recorded during it is drawn now.
        isRefreshTopIng = false;
        if (needUpdateRefreshTop)
        {
            RefreshRankList();
        }
    }

    IEnumerator StartClassCountdownTimer()
    {
        while (countDownTime > 0)
        {
            // In the last 5 seconds the class-begin sequence plays and the timer is stopped; the
            // ClassBegin check keeps it from repeating.
            if (countDownTime <= 5 && airPanelState != BeforeCalssGameConfig.ClassTime.ClassBegin)
            {
                BeginClass();
                DestoryCoroutine();
                countDownTime = 0;
            }

            yield return new WaitForSeconds(1f);
            countDownTime--;
            // Resync from the clock at the points chosen by NeedRefreshLocalTimer, so the counter
            // follows real time again.
            if (NeedRefreshLocalTimer())
            {
                RefreshBeginTimeInterval();
            }

            if (PlayerData_BeforeClassGame.Instance.SupportRaceGame())
            {
                RefreshGameRaceStatus();
            }

            // At 180 seconds or less a shown board is replaced by the welcome pet and countdown
            // title, and that title then updates every tick.
            if (countDownTime <= intervalShowDownPanelLength)
            {
                if (countDownTime < 0)
                {
                    countDownTime = 0;
                }

                if (airPanelState == BeforeCalssGameConfig.ClassTime.BeforeClass_Rank)
                {
                    ReShowMyPet();
                    airPanelState = BeforeCalssGameConfig.ClassTime.BeforeClass_BeginClassCountDown;
                    RefreshTitleText();
                }
                else if (airPanelState == BeforeCalssGameConfig.ClassTime.BeforeClass_BeginClassCountDown)
                {
                    RefreshTitleText();
                }
            }

            if (countDownTime < 1)
            {
                DestoryCoroutine();
                countDownTime = 0;
                RefreshTitleText();
            }
        }
    }

    private void OnDestroy()
    {
        DestoryCoroutine();
    }

    void DestoryCoroutine()
    {
        // Also called from inside the coroutine; clearing the handle lets RefreshAirvehiclePanel
        // start a new one.
        if (timeCountCoroutine != null)
        {
            //游戏开始导致的销毁不影响
            StopCoroutine(timeCountCoroutine);
            timeCountCoroutine = null;
        }
    }

    /// <summary>
    /// 倒数剩余时间 单位秒
    /// </summary>
    private void RefreshBeginTimeInterval()
    {
        // Both sides are seconds: class start 10000 and corrected now 9700.4 give 299.6, truncated
        // to 299.
        var timeBgeinClassStamp = PlayerData_BeforeClassGame.Instance.BeginTaskTimeStamp(2);
        var time = getCurrentTime() - GameConfig.patchTime;
        countDownTime = (int)(timeBgeinClassStamp - time);
    }

    private int GetIntervalRaceToClassTimeLength()
    {
        if (intervalStartRace > 0)
        {
            return intervalStartRace;
        }

        var timeClassBeginStamp = PlayerData_BeforeClassGame.Instance.BeginTaskTimeStamp(2);
        var timeRaceStartTimeStamp = PlayerData_BeforeClassGame.Instance.BeginTaskTimeStamp(3);
        // BeginTaskTimeStamp(3) minus BeginTaskTimeStamp(2), cached once it is positive.
        intervalStartRace = timeRaceStartTimeStamp - timeClassBeginStamp;
        return intervalStartRace;
    }

    private string GetPrefabPath(PetItemInfo pet)
    {
        var petCfg = ResourcesConfCfg.GetData(pet.resourceId);
        return petCfg.Unity_pet_prefabPath + "_UI";
    }

    private double getCurrentTime()
    {
        // Seconds since the Unix epoch in UTC, with fractions; callers subtract
        // GameConfig.patchTime before comparing with the timestamps.
        DateTime now = DateTime.Now;
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan toNow = now.ToUniversalTime().Subtract(dtStart);
        return toNow.TotalSeconds;
    }

    private void CacheRankListObj(int num, GameObject obj)
    {
        var key = "rank" + num;
        // An existing live object under the key is kept; a missing key, or one whose object Unity
        // reports as destroyed, takes the new object.
        if (objPool.TryGetValue(key, out var findObj))
        {
            if (findObj != null)
            {
                return;
            }
        }

        objPool[key] = obj;
    }

    private void DeleteRankListObj(int num)
    {
        var key = "rank" + num;
        // Only an entry whose object is still alive is removed.
        if (objPool.TryGetValue(key, out var findObj))
        {
            if (findObj != null)
            {
                objPool.Remove(key);
            }
        }
    }

    private void GetRankListObj(int num, out GameObject obj)
    {
        var key = "rank" + num;
        // obj stays null when the key is absent.
        objPool.TryGetValue(key, out obj);
    }

    private bool NeedRefreshLocalTimer()
    {
        // Example: if the race starts 300 s after class start, resyncs happen at 195 and at 315
        // seconds left.
        if (countDownTime == intervalShowDownPanelLength + 15)
        {
            return true;
        }

        if (PlayerData_BeforeClassGame.Instance.SupportRaceGame() &&
            countDownTime == GetIntervalRaceToClassTimeLength() + 15)
        {
            return true;
        }

        return false;
    }

    #endregion
}
