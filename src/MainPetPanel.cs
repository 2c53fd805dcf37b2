/*
 * Runs the main pet screen. Start lays the panel out for the screen, shows a full-screen loading
 * image and requests a resource table. A coroutine downloads that table's images and reports back
 * through the DownloadCallBack methods. On success, when plan_id is zero, only the native side is
 * notified. Otherwise a report is fetched, and its reply either starts the first-time guide or
 * builds the pet, vehicle panel, student pages and race UI. Other students are split into pages
 * held in mainPetLoopScrollDatas, which the join, group and chat handlers edit before pushing the
 * whole list back to mainPetLoopScroll.
 */
using HotUpdate.Utils;
using DG.Tweening;
using Google.Protobuf;
using Protocol;
using StaticConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Implements DownloadCallBack so the download coroutine started in Start can report success or
/// failure to this panel.
/// </summary>
public class MainPetPanel : MonoBehaviour, DownloadCallBack
{
    [Header("NewUserGuide")]
    public GameObject guidMonkey;
    public RectMaskControl rectMask;
    public Button continueBtn;

    [Header("TopAirVehicle")]
    public GameObject airVehiclePanel;
    public GameObject airVParent;
    
    private MainPetAirvehiclePanel airvehiclePanelCompont;

    [Header("PCPageButton")]
    public Button lastPageBtn;
    public Button nextPageBtn;

    [Header("LoopScroll")]
    public MainPetLoopScroll mainPetLoopScroll;

    [Header("MyPet")]
    public GameObject myPet;

    [Header("CountDown")]
    public GameObject countDown;

    [Header("ErrorPanel")]
    public GameObject errorPanel;

    /// <summary>
    /// The pages shown by mainPetLoopScroll. Each entry holds at most mainPetPagePetItemCount
    /// students and an 18-element shuffled index array. InitMainPetScroll rebuilds the list,
    /// OnRefreshStudentInfos and OnReceiveGroupIRcMessage edit it in place, and each of them passes
    /// the whole list to RefreshList.
    /// </summary>
    List<MainPetLoopScrolData> mainPetLoopScrollDatas = new List<MainPetLoopScrolData>();

    public GameObject fullLoadingImg;//加载一个本地的背景

    private Sequence guidShowSequence;
    private Sequence continueBtnShowSequence;
    /// <summary>
    /// Kept so OnDestroy can stop the download if the panel goes away before the download finishes.
    /// </summary>
    private IEnumerator downLoadAllImg;

    void Start()
    {
        MonoSinglton<CharacterManager>.Instance.errorPanel = errorPanel;
        // Sets mainPetPreferredWidth, the width by which the wheel tracks lay out and wrap their
        // panels.
        ScenePixelLayOut();
        airvehiclePanelCompont = airVehiclePanel.GetComponent<MainPetAirvehiclePanel>();
        InitTurnPageButton();
        // Stays visible until OnDownloadResSuccess hides it.
        fullLoadingImg.SetActive(true);
        ScreenAspectRatio();
        //请求页面资源表
        MainPetNet.Resource_cs((sc) =>
        {
            // Turns resource_info into the dictionary handed to downloadAllImg, with this panel as
            // its callback.
            Dictionary<string, string> dict = PlayerData.Instance.resourceDownDict(sc.resource_info);
            downLoadAllImg = DownloadUtils.downloadAllImg(dict,this);
            StartCoroutine(downLoadAllImg);
        });
    }
    void OnDestroy()
    {
        if (downLoadAllImg != null)
        {
            StopCoroutine(downLoadAllImg);
        }
        // Added by RefreshMainPetPanel for an unopened box; removed here so a class switch after
        // this panel is gone does not reach it.
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, OnReceiveSwitchModel);
        // The guide's timers would otherwise run on the destroyed panel.
        continueBtnShowSequence?.Kill();
        guidShowSequence?.Kill();
    }
    public void OnDownloadResSuccess()
    {
        fullLoadingImg.SetActive(false);
        // With plan_id zero, no report is requested and neither the guide nor RefreshMainPetPanel
        // runs. In the other branch, SceneMesPipelineLoaded is sent only at the end of
        // RefreshMainPetPanel.
        if (GameConfig.plan_id == 0)
        {
            NativeManager.SceneLoaded("1");//给主点录播场景发消息
            NativeManager.SceneMesPipelineLoaded();//给主点录播消息通道 
        }
        else
        {
            MainPetNet.MainPetReport_cs((sc)=>
            {
                NativeManager.SceneLoaded("1");//给主点录播场景发消息
                // A true result means the guide has started, and the panel is then built later
                // from the report that GuideContinue requests.
                if (!ShowNewUserGuide())
                {
                    RefreshMainPetPanel(sc);
                }
            });
        }
    }
    //屏幕宽高比
    private void ScreenAspectRatio()
    {
        // Sizes the 16:9 loading image to cover the canvas, cropping the longer side. For example,
        // a 1920x1440 canvas (ratio 1.33 < 1.78) takes the first branch and gives 2560x1440, while
        // a 2400x1080 canvas takes the second branch and gives 2400x1350.
        Vector2 canvasScreenSize = transform.GetComponent<RectTransform>().sizeDelta;
        float sceneRatio = canvasScreenSize.x / canvasScreenSize.y;
        Vector2 imgBCSize = new Vector2(1920, 1080);
        float imgbcRatio = imgBCSize.x / imgBCSize.y;
        RectTransform fullLoadingImgTran = (RectTransform)fullLoadingImg.transform;
        if (imgbcRatio > sceneRatio)
        {
            int height = Mathf.CeilToInt(canvasScreenSize.y);
            int width = Mathf.CeilToInt(height / imgBCSize.y * imgBCSize.x);
            fullLoadingImgTran.sizeDelta = new Vector2(width, height);
        }
        else
        {
            int width = Mathf.CeilToInt(canvasScreenSize.x);
            int height = Mathf.CeilToInt(width / imgBCSize.x * imgBCSize.y);
            fullLoadingImgTran.sizeDelta = new Vector2(width, height);
        }
    }
    public void OnDownloadResFail()
    { 
    }
    private void ScenePixelLayOut()
    {
        Vector3 canvasScale = gameObject.GetComponentInParent<Canvas>().transform.localScale;
        if (transform == null) return;
        // Screen width in canvas units. For example, 2340 pixels under a canvas scale of 1.5 gives
        // 1560.
        BeforeCalssGameConfig.mainPetPreferredWidth = Screen.width / canvasScale.x;

        double screenRatio = Screen.height * 1.0 / Screen.width * 1.0;

        // The ratio is height over width. A 2048x1536 screen (0.75) scales the vehicle area to
        // 1.1, while a 2340x1080 screen (about 0.46) scales it to 0.78.
        if (screenRatio > 0.7)
        {
            airVParent.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else
        {
            airVParent.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
        }
    }
    void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.RefreshBeforeClassStudents, OnRefreshStudentInfos);
        EventManager.instance.AddEvent(GameEvent.IrcChatNativeToUnity, OnReceiveIrcChatMessage);
        EventManager.instance.AddEvent(GameEvent.RaceUpdateStuGroupd, OnReceiveGroupIRcMessage);
    }

    void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.RefreshBeforeClassStudents, OnRefreshStudentInfos);
        EventManager.instance.RemoveEventFunc(GameEvent.IrcChatNativeToUnity, OnReceiveIrcChatMessage);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceUpdateStuGroupd, OnReceiveGroupIRcMessage);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Each time the app regains focus, task times are requested again, and the countdown
            // and task views are refreshed from the reply.
            RefreshTaskStartTimes();
        }
    }

    /// <summary>
    /// Builds the panel from a report reply. The pet, vehicle panel, countdown portal and student
    /// pages are refreshed, and then the race UI. Called from the report callbacks in
    /// OnDownloadResSuccess and GuideContinue.
    /// </summary>
    private void RefreshMainPetPanel(mainpetreport_sc sc)
    {
        PetController pc = myPet.GetComponent<PetController>();
        if (pc != null)
        {
            pc.RefreshPet();
        }
        airvehiclePanelCompont.RefreshAirvehiclePanel();
        airvehiclePanelCompont.PortalPanel(countDown);

        InitMainPetScroll();

        // When boxState is 0, the box panel is requested two seconds later, and class switches are
        // listened for so OnReceiveSwitchModel can open the box. The same condition makes
        // MainPetRaceLogic hold its end-game tip until that panel closes.
        if (sc.data.boxState == 0)
        {
            StartCoroutine(LoadBoxSource());
            EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, OnReceiveSwitchModel);
        }

        MainPetRaceLogic raceLogic = gameObject.GetComponent<MainPetRaceLogic>();
        if (raceLogic != null)
        {
            raceLogic.RefreshRaceGameUI(sc.data.boxState == 0);
        }
        EventManager.instance.SendEvent(GameEvent.StartInteraction, new List<object>());
        NativeManager.SceneMesPipelineLoaded();//给主点录播消息通道
    }


    /// <summary>
    /// The guide starts only when IntervalBeginTaskTime(2) is at least 10 and the isAlreayPlayUser
    /// pref is not 1. The pref is set and saved as soon as the guide starts, so the guide is not
    /// shown again on this device even if it is cut short.
    /// </summary>
    private bool ShowNewUserGuide()
    {
        if (PlayerData_BeforeClassGame.Instance.IntervalBeginTaskTime(2) < 10)
        {
            return false;
        }
        if (PlayerPrefs.GetInt("isAlreayPlayUser") == 1)
        {
            return false;
        }
        guidMonkey.SetActive(true);
        rectMask.gameObject.SetActive(true);
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("before_class_opening_remarks", 0f);
        // After 11 s, guidShowSequence calls GuideContinue by itself if the continue button has
        // not been pressed.
        float time = 11.0f;
        float continueBtnShowDelay = 1.5f;
        // The continue button appears after 1.5 s. The sequence is stored so OnDestroy can kill
        // it.
        continueBtnShowSequence = DOTween.Sequence()
            .SetDelay(continueBtnShowDelay)
            .AppendCallback(() =>
            {
                continueBtn.gameObject.SetActive(true);
                // The listener is added only when the button appears. The press and the 11 s timer
                // both end in GuideContinue.
                continueBtn.onClick.AddListener(GuideContinue);
            });
        guidShowSequence = DOTween.Sequence()
            .SetDelay(time)
            .AppendCallback(() =>
            {
                GuideContinue();
            });
        PlayerPrefs.SetInt("isAlreayPlayUser", 1);
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Kills the automatic timer so it cannot call this method again after a press. The guide UI
    /// stays up until a fresh report arrives, and then it is hidden and the panel is built.
    /// </summary>
    private void GuideContinue()
    {
        if (guidShowSequence != null)
        {
            guidShowSequence.Kill();
            guidShowSequence = null;
        }
        MonoSinglton<AudioManager>.Instance.stopPlay();
        MainPetNet.MainPetReport_cs((sc)=>
        {
            guidMonkey.SetActive(false);
            rectMask.gameObject.SetActive(false);
            continueBtn.gameObject.SetActive(false);
            RefreshMainPetPanel(sc);
        });
    }

    /// <summary>
    /// Both page buttons start hidden. The scroll's callbacks then show next unless on the last
    /// page and previous unless on the first, and onNextPageBtnChange can set the next button
    /// directly.
    /// </summary>
    void InitTurnPageButton()
    {
        nextPageBtn.gameObject.SetActive(false);
        lastPageBtn.gameObject.SetActive(false);
        nextPageBtn.onClick.AddListener(()=> {
            mainPetLoopScroll.TurnScrollPageValue(true);
        });

        lastPageBtn.onClick.AddListener(()=> {
            mainPetLoopScroll.TurnScrollPageValue(false);
        });

        mainPetLoopScroll.onPageIndxValueChange += (firstPageIndex, finalPageIndex)=> {
            nextPageBtn.gameObject.SetActive(!finalPageIndex);
            lastPageBtn.gameObject.SetActive(!firstPageIndex);
        };

        mainPetLoopScroll.onNextPageBtnChange += (show) => {
            nextPageBtn.gameObject.SetActive(show);
        };
    }

    /// <summary>
    /// Only ever shows the next button, and only when the students fill more than one page. It
    /// never hides it.
    /// </summary>
    void RefreshPageBtn(List<StuInfo> otherStuInfos)
    {
        if (otherStuInfos.Count > BeforeCalssGameConfig.mainPetPagePetItemCount)
        {
            nextPageBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After 2 s, asks for PetBoxPanel to be shown through RefreshBeforeClassPanel.
    /// MainPetRaceLogic listens to the same event and replays deferred actions when this panel is
    /// reported closed.
    /// </summary>
    IEnumerator LoadBoxSource()
    {
        yield return new WaitForSeconds(2);
        EventManager.instance.SendEvent(GameEvent.RefreshBeforeClassPanel, new List<object>() { UIManager.PanelType.PetBoxPanel ,true});
    }

    /// <summary>
    /// On a class switch while boxOpened is false, sends an open-box request with no reply handler,
    /// followed by a submit log entry.
    /// </summary>
    private void OnReceiveSwitchModel(List<object> data)
    {
        if (!BeforeCalssGameConfig.boxOpened)
        {
            MainPetNet.MainPetOpenBox_cs(null);
            LogLiveData_cn logData = new LogLiveData_cn
            {
                eventtype = "Class_box",
                sno = "100.3",
                stable = "1",
                logType = "submit",
                ex = "Y",
                extra = new LogLiveExtraData_cn
                {
                    type = "2",
                },
                type = 1
            };
            MonoSinglton<LogManager>.Instance.SendLiveSnoLog(logData);
        }
    }

    /// <summary>
    /// Fills pages in two passes. The first creates one empty page per started block of
    /// mainPetPagePetItemCount students; the second puts student i on page i / size. For example,
    /// with 11 students and a size of 4, the first pass makes 3 pages, filled 4, 4 and 3. If
    /// allOtherStuInfos returns null, the list stays cleared and the scroll is not refreshed.
    /// </summary>
    void InitMainPetScroll()
    {
        mainPetLoopScrollDatas.Clear();
        List<StuInfo> otherStuInfos = PlayerData_BeforeClassGame.Instance.allOtherStuInfos();
        if (otherStuInfos == null)
        {
            return;
        }
        RefreshPageBtn(otherStuInfos);
        for (int i = 0; i < otherStuInfos.Count; i += BeforeCalssGameConfig.mainPetPagePetItemCount)
        {
            List<StuInfo> stuInfosList = new List<StuInfo>();
            mainPetLoopScrollDatas.Add(new MainPetLoopScrolData(stuInfosList, RandomArrayGenerator(0, 18), false));
        }
        for (int i = 0; i < otherStuInfos.Count; i++)
        {
            int scrollDatasIndex = i / BeforeCalssGameConfig.mainPetPagePetItemCount;
            mainPetLoopScrollDatas[scrollDatasIndex].stuInfos.Add(otherStuInfos[i]);
        }
        mainPetLoopScroll.RefreshList(mainPetLoopScrollDatas);
    }


    /// <summary>
    /// For each student other than the local one, a new student is added to player data, flagged
    /// isNewStu, and put on the first page with room or on a new page. A known student is refreshed
    /// in player data and on its page.
    /// </summary>
    private void OnRefreshStudentInfos(List<object> data)
    {
        if (data == null || data.Count == 0)
        {
            return;
        }


        ircmessage_sc_students ircmessage = data[0] as ircmessage_sc_students;
        StuInfo localStuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
        // With no local student yet, the whole message is ignored, including currentTop.
        if (localStuInfo == null)
        {
            return;
        }

        foreach (StuInfo stuInfo in ircmessage.stuInfos)
        {
            if (stuInfo.stuId != localStuInfo.stuId)
            {
                int index = PlayerData_BeforeClassGame.Instance.FindNewJoinStudentIndex(stuInfo);
                if (index == -1)
                {
                    PlayerData_BeforeClassGame.Instance.AddNewStudent(stuInfo);
                    //派对显示新加入动效
                    stuInfo.isNewStu = true;
                    int useingIndx = -1;

                    for (int i = 0; i < mainPetLoopScrollDatas.Count; i++)
                    {
                        if (mainPetLoopScrollDatas[i].stuInfos.Count < BeforeCalssGameConfig.mainPetPagePetItemCount)
                        {
                            useingIndx = i;
                            break;
                        }
                    }
                    if (useingIndx == -1)
                    {
                        List<StuInfo> newStuInfosList = new List<StuInfo>();
                        newStuInfosList.Add(stuInfo);
                        mainPetLoopScrollDatas.Add(new MainPetLoopScrolData(newStuInfosList, RandomArrayGenerator(0, 18), false));
                    }
                    else
                    {
                        mainPetLoopScrollDatas[useingIndx].stuInfos.Add(stuInfo);
                    }
                }
                else
                {
                    PlayerData_BeforeClassGame.Instance.RefreshStudent(stuInfo, index);
                    // The page is found the way InitMainPetScroll lays pages out; stored index 9
                    // with a page size of 4 gives page 2. If no student on that page has the id,
                    // nothing on the page is replaced.
                    int dataClassIndx = index / BeforeCalssGameConfig.mainPetPagePetItemCount;
                    if (dataClassIndx < mainPetLoopScrollDatas.Count)
                    {
                        MainPetLoopScrolData pageData = mainPetLoopScrollDatas[dataClassIndx];
                        for (int i = 0; i < pageData.stuInfos.Count; i++)
                        {
                            if (pageData.stuInfos[i].stuId == stuInfo.stuId)
                            {
                                pageData.stuInfos[i] = StuInfo.CreateFromJSON(stuInfo.SaveToString());
                                break;
                            }
                        }
                    }
                }
            }
        }


        // Pushes the list once after all students are handled, then updates the top value and the
        // vehicle panel's view of it.
        mainPetLoopScroll.RefreshList(mainPetLoopScrollDatas);
        PlayerData_BeforeClassGame.Instance.RefreshCurrentTop(ircmessage.currentTop);
        airvehiclePanelCompont.UpdateCurrentTop();
    }

    /// <summary>
    /// Copies gameStatus by stuId from the RaceUpdateStuGroupd payload onto matching page entries,
    /// taking the first match for each entry, and then redraws the scroll.
    /// </summary>
    void OnReceiveGroupIRcMessage(List<object> data)
    {
        List<StuInfo> stuInfos = data[0] as List<StuInfo>;
        foreach (MainPetLoopScrolData mainPetLoopScrolData in mainPetLoopScrollDatas)
        {
            foreach (StuInfo stuInfo in mainPetLoopScrolData.stuInfos)
            {
                foreach (StuInfo info in stuInfos)
                {
                    if (info.stuId == stuInfo.stuId)
                    {
                        stuInfo.gameStatus = info.gameStatus;
                        break;
                    }
                }
            }
        }
        mainPetLoopScroll.RefreshList(mainPetLoopScrollDatas);
    }

    // One generator for every page: instances made in the same tick would share a time seed.
    static System.Random rand = new System.Random();

    /// <summary>
    /// The second argument of Enumerable.Range is a count, so (0, 18) yields 0 to 17, ordered by a
    /// random key per element.
    /// </summary>
    int[] RandomArrayGenerator(int min, int max)
    {
        return Enumerable.Range(min, max).OrderBy(x => rand.Next()).ToArray();
    }

    /// <summary>
    /// Handles chatType 2 only. The local student's message goes to their own pet as a hot word,
    /// and any other student's message goes to the loop scroll.
    /// </summary>
    private void OnReceiveIrcChatMessage(List<object> data)
    {
        ircmessage_sc_chat chat = data[0] as ircmessage_sc_chat;
        if (chat.messageInfo.chatType == 2)
        {
            if (int.Parse(chat.messageInfo.stuId) == GameConfig.stu_id)
            {
                PetController pc = myPet.GetComponent<PetController>();
                if (pc != null)
                {
                    pc.RefreshHotWord(chat.messageInfo.msg);
                    return;
                }
            }
            else
            {
                mainPetLoopScroll.UpDateHotWords(chat.messageInfo);
            }
        }
    }
    
    /// <summary>
    /// Stores the task reply, restarts the countdown timer and broadcasts RefreshTask so task views
    /// reload.
    /// </summary>
    private void RefreshTaskStartTimes()
    {
        MainPetNet.MainPetGetTaskInfo_cs((sc)=>
        {
            PlayerData_BeforeClassGame.Instance.RefreshTaskStartTimes(sc);
            airvehiclePanelCompont.RefreshCountDownTimer();
            EventManager.instance.SendEvent(GameEvent.RefreshTask, new List<object>());
        });
    }

}
