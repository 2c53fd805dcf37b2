/*
 * Runs spectator mode once the local player has crossed the finish. It picks a random rival who is
 * still racing, points RaceCameraManager at that boat and shows a panel with the rival's sprite
 * and name. Start loads the panel asynchronously and wires its buttons, ObservatePlayer starts the
 * picking coroutine, and Update starts it again whenever the watched rival finishes.
 * RaceConfigManager.ObservatePlayerDelay is shared state. A positive value delays the first pick
 * and adds the waiting audio and result-review prompt, while the change button and re-targeting
 * set it to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class RaceObservationManager : MonoBehaviour
{
    public static RaceObservationManager _instance;
    /// <summary>
    /// Rebuilt by GetGamePlayer on every pick. It holds rivals below the finish line who are not
    /// yet marked as reached.
    /// </summary>
    List<PlayerInfo> gamingPlayer;
    GameObject observatePanel;
    Image icon;
    Text nameText;
    Button evalResultBtn;
    public PlayerInfo target;
    /// <summary>
    /// Set instead of spectating when ObservatePlayer runs before the local player has reached the
    /// end.
    /// </summary>
    public bool isGetStartTimerCount=false;
    private void Awake()
    {
        _instance = this;
        gamingPlayer = new List<PlayerInfo>();
    }
    private void Start()
    {
        // The panel loads asynchronously. Until Completed fires, observatePanel, icon and nameText are
        // null, so ObservatePlayer must not run before then.
        if (observatePanel == null)
        {
            GameConfig.package.LoadAssetAsync<GameObject>("RaceUIObservatePanel").Completed +=
                (handle) =>
                {
                    observatePanel = Instantiate(handle.AssetObject as GameObject, RaceGameManager._instance.UIButtonParent2D.transform);
                    observatePanel.name = "UIObservatePanel";
                    observatePanel.transform.localPosition = Vector3.zero;
                    // Switching rivals sets the delay to 0 first, so the new pick happens at once
                    // without replaying the waiting audio or the review prompt.
                    observatePanel.transform.Find("bg/changeBtn").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        RaceAudioManager.Instance.RacePlayAudio("buttonClick", false);
                        CommonData.WriteIntoTxt("ObservatePlayerDelay=0", true);
                        RaceConfigManager.ObservatePlayerDelay = 0;
                        ObservatePlayer();
                        MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.7", "", "", "", "", "click_view", 0, 0);
                    });
                    evalResultBtn = observatePanel.transform.Find("evalResultBtn").GetComponent<Button>();
                    // Opens the result-review voice interaction on page 0, the same event the
                    // first delayed pick sends.
                    evalResultBtn.onClick.AddListener(() =>
                    {
                        RaceAudioManager.Instance.RacePlayAudio("buttonClick", false);
                        VoiceInteractEventData data = new VoiceInteractEventData();
                        data.pageNum = 0;
                        data.interactType = VoiceInteractType.VoiceInteractType_ResultReView;

                        EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new List<System.Object>() { data });
                    });
                    icon = observatePanel.transform.Find("bg/textbg/icon").GetComponent<Image>();
                    nameText = observatePanel.transform.Find("bg/textbg/name").GetComponent<Text>();
                    observatePanel.SetActive(false);
                };
        }
    }
    public void ObservatePlayer()
    {
        StartCoroutine(_ObservatePlayer());
    }
    IEnumerator _ObservatePlayer()
    {
        float timer = RaceConfigManager.ObservatePlayerDelay;
        CommonData.WriteIntoTxt("观战模式：延迟" + timer.ToString() + "", true);
        if (RaceGameManager._instance.isReached)
        {
  
            RaceGameManager._instance.SetActiveUIButton(false);
            // The wait uses real time, so the delay runs even if Time.timeScale is 0. If the game
            // stops during the wait, the coroutine ends before any camera change.
            yield return new WaitForSecondsRealtime(timer);
            if (RaceGameManager._instance.gameStop) yield break;
            if (timer > 0)
            {
                CommonData.WriteIntoTxt("本人达到终点，开启观战模式", true);
                MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_end_wait",0f);

                VoiceInteractEventData data = new VoiceInteractEventData();
                data.pageNum = 0;
                data.interactType = VoiceInteractType.VoiceInteractType_ResultReView;

                EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new List<System.Object>() { data });
            }
            GetGamePlayer();
            // Picks a random still-racing rival. Random.Range with ints excludes the upper bound.
            // If no rival is still racing, the camera stays on the last one and the target is
            // cleared, so Update stops re-targeting.
            if (gamingPlayer.Count == 0)
            {
                target = null;
                yield break;
            }
            target = gamingPlayer[UnityEngine.Random.Range(0, gamingPlayer.Count)];
            RaceCameraManager.instance.targetTransform = target.go.transform;
            SetActiveObservatePanel(true);
            icon.sprite = target.spriteRenderer.sprite;
            // Names longer than six characters are cut to five plus an ellipsis. For example,
            // "Alexander" (9 characters) shows as "Alexa...", while a six-letter name is shown
            // whole.
            nameText.text = target.nickName.Length > 6 ? (target.nickName.Substring(0, 5) + "...") : target.nickName;
        }
        else
        {
            isGetStartTimerCount = true; 
        }
    }
    private void Update()
    {
        // The watched rival's isReached is set in otherPlayersDic by that rival's collider.
        // Zeroing the delay makes the next pick immediate and skips the audio and prompt, since
        // those need a delay above 0.
        if (target != null && target.isReached)
        {
            CommonData.WriteIntoTxt(target.nickName + "已到达终点,切换观战用户", true);
            RaceConfigManager.ObservatePlayerDelay = 0;
            ObservatePlayer();
        }
    }
    /// <summary>
    /// Called without an argument it hides the panel. It needs the panel created by Start's load to
    /// exist.
    /// </summary>
    public void SetActiveObservatePanel(bool isActive = false)
    {
        observatePanel.SetActive(isActive);
    }
    void GetGamePlayer()
    {
        gamingPlayer.Clear();
        foreach (var playerInfo in RaceGameManager._instance.otherPlayersDic)
        {
            // A player counts as still racing while below the finish line and not yet marked as
            // reached (a classmate's boat is counted as finished half a unit before GameOverPos).
            if (playerInfo.Value.go.transform.localPosition.y < RaceConfigManager.GameOverPos && !playerInfo.Value.isReached)
            {
                gamingPlayer.Add(playerInfo.Value);
            }
        }
        CommonData.WriteIntoTxt("获取还在游戏中的玩家：" + gamingPlayer.Count.ToString(), true);
    }
}
