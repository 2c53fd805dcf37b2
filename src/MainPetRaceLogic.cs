/*
 * Controls entry to the race game on the main pet screen. When the local student's gameStatus is
 * 1, the jump button and pet icon are shown; when the game is over, an end-game toast is shown.
 * The RaceThrough scene loads on a button press or a StartRaceGame event. While the pet box panel
 * is open, a start request or toast is held in a flag and replayed when a RefreshBeforeClassPanel
 * event reports that panel closed. Race messages update player data and are re-sent as
 * RaceUpdateStuGroupd for MainPetPanel's pages.
 */
using DG.Tweening;
using Protocol;
using StaticConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class MainPetRaceLogic : MonoBehaviour
{
    [Header("jumpToGame")]
    public Button jumpToGame;
    public Image petIcon;


    /// <summary>
    /// Set when a start or a toast arrives while the box panel is open, and cleared in
    /// OnReceiveClassPanel when it closes.
    /// </summary>
    private bool waitBoxCloseToStartGame = false;
    private bool waitBoxCloseToShowTip = false;
    void Start()
    {
        // In the editor, the jump button is always shown.
        if (DebugConfig.isEditor())
        {
            jumpToGame.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing unless SupportRaceGame is true. The icon stays hidden until LoadPetIcon
    /// finishes. isShowBox comes from MainPetPanel and is true when boxState is 0, which defers the
    /// tip.
    /// </summary>
    public void RefreshRaceGameUI(bool isShowBox)
    {
        if (!PlayerData_BeforeClassGame.Instance.SupportRaceGame())
        {
            return;
        }
        petIcon.gameObject.SetActive(false);
        StuInfo stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
        if (stuInfo == null)
        {
            return;
        }
        StartCoroutine(LoadPetIcon(stuInfo));
        // The listener of an earlier refresh is dropped first, so one press jumps once.
        jumpToGame.onClick.RemoveAllListeners();
        jumpToGame.onClick.AddListener(() => { 
            JumpToRaceGame();
        });
        GameConfigData gameConfig = PlayerData_BeforeClassGame.Instance.gameConfig;
        CommonData.WriteIntoTxt("展示游戏按钮 状态：" + stuInfo.gameStatus + "游戏状态：" + gameConfig.gameStatus, true);
        if (stuInfo.gameStatus == 1)
        {
            jumpToGame.gameObject.SetActive(true);
            CommonData.WriteIntoTxt("展示游戏按钮 ", true);
        }
        else if(stuInfo.gameStatus == 0 && gameConfig.gameStatus == 2)
        {
            if (isShowBox)
            {
                waitBoxCloseToShowTip = true;
            }
            else
            {
                ShowEndGameTip();
            }
        }
    }

    void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.StartRaceGame, OnReceiveStartRaceGame);
        EventManager.instance.AddEvent(GameEvent.RefreshBeforeClassPanel, OnReceiveClassPanel);
        EventManager.instance.AddEvent(GameEvent.RaceGameLogic, OnReceiveRaceGameLogic);
        EventManager.instance.AddEvent(GameEvent.GetIRCEndGameTimeEnd, GetIRCPetEndGameTimeEnd);
    }

    void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.StartRaceGame, OnReceiveStartRaceGame);
        EventManager.instance.RemoveEventFunc(GameEvent.RefreshBeforeClassPanel, OnReceiveClassPanel);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceGameLogic, OnReceiveRaceGameLogic);
        EventManager.instance.RemoveEventFunc(GameEvent.GetIRCEndGameTimeEnd, GetIRCPetEndGameTimeEnd);
    }
    //马车排名更新逻辑
    private void OnReceiveRaceGameLogic(List<object> data)
    {
        ircmessage_sc_game ircMessage = data[0] as ircmessage_sc_game;
        if (ircMessage == null)
        {
            return;
        }
        PlayerData_BeforeClassGame.Instance.RefreshStusRaceGameInfo(ircMessage);
        EventManager.instance.SendEvent(GameEvent.RaceUpdateStuGroupd, new List<object>() { ircMessage.stuList});
    }

    private void OnReceiveStartRaceGame(List<object> data)
    {
        // An open box panel defers the jump, which OnReceiveClassPanel replays.
        if (MonoSinglton<UIManager>.Instance.GetPanel(UIManager.PanelType.PetBoxPanel) != null)
        {
            waitBoxCloseToStartGame = true;
        }
        else
        {
            JumpToRaceGame();
        }
    }

    private void GetIRCPetEndGameTimeEnd(List<object> data)
    {
        ircmessage_sc_game ircMessage = (ircmessage_sc_game)data[0];
        // Only a message for the local student's group hides the button, and the editor keeps it.
        // Player data is updated for every message.
        if (ircMessage.groupId == PlayerData_BeforeClassGame.Instance.stuInfo.groupId)
        {
            if (!DebugConfig.isEditor())
            {
                jumpToGame.gameObject.SetActive(false);
            }
        }
        //设置运行时间 设置停止状态
        PlayerData_BeforeClassGame.Instance.RefreshStusRaceGameInfo(ircMessage);
        EventManager.instance.SendEvent(GameEvent.RaceUpdateStuGroupd, new List<object>() { ircMessage.stuList});
    }

    private void OnReceiveClassPanel(List<object> data)
    {
        if (!PlayerData_BeforeClassGame.Instance.SupportRaceGame())
        {
            return;
        }
        // The payload is a PanelType followed by a bool, the same shape sent by LoadBoxSource and
        // ShowEndGameTip. Only a false value for PetBoxPanel replays deferred actions.
        if ((UIManager.PanelType)data[0] == UIManager.PanelType.PetBoxPanel)
        {
            bool state = (bool)data[1];
            if (!state)
            {
                if (waitBoxCloseToStartGame)
                {
                    MonoSinglton<UIManager>.Instance.ClosePanel(UIManager.PanelType.PetBoxPanel);
                    // The flag is cleared before the replay so the panel check in
                    // OnReceiveStartRaceGame runs again instead of repeating the deferral.
                    waitBoxCloseToStartGame = false;
                    OnReceiveStartRaceGame(new List<object>());
                }
                if (waitBoxCloseToShowTip)
                {
                    // Cleared first because ShowEndGameTip returns at once while this flag is set.
                    waitBoxCloseToShowTip = false;
                    ShowEndGameTip();
                }
            }
        }
    }
    private void JumpToRaceGame()
    {
        MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("103", "click", "", "", "", "2", 0, 0);
        
        // With fewer than 6 team members, a report is requested again before loading. The scene
        // loads from that callback whatever the reply contains.
        if (PlayerData_BeforeClassGame.Instance.teamStuInfos().Count < 6)
        {
            CommonData.WriteIntoTxt("小组人数不够6个人 重新请求小组消息！！！", true);
            MainPetNet.MainPetReport_cs((sc) =>
            {
                MonoSinglton<SceneManager>.Instance.LoadScene("RaceThrough");
                GC.Collect();
            });
        }
        else
        {
            MonoSinglton<SceneManager>.Instance.LoadScene("RaceThrough");
            GC.Collect();
        }
    }

    /// <summary>
    /// Shows RaceGameEndToast, then hides it 2 s later through the same event with false.
    /// </summary>
    void ShowEndGameTip() { 
        if (waitBoxCloseToShowTip)
        {
            return;
        }
        EventManager.instance.SendEvent(GameEvent.RefreshBeforeClassPanel, new List<object>() { UIManager.PanelType.RaceGameEndToast, true });
        DOTween.Sequence()
            .AppendInterval(2)
            .OnComplete(()=> {
                EventManager.instance.SendEvent(GameEvent.RefreshBeforeClassPanel, new List<object>() { UIManager.PanelType.RaceGameEndToast, false });
            });
    }


    /// <summary>
    /// Finds the sprite name through the pet's resourceId in ResourcesConfCfg and takes that sprite
    /// from the Icon atlas.
    /// </summary>
    private IEnumerator LoadPetIcon(StuInfo stuInfo)
    {
        PetItemInfo petInfo = stuInfo.petInfo;
        ResourcesConfCfg conf = ResourcesConfCfg.GetData(petInfo.resourceId);
        var handle = YooAssets.LoadAssetSync<UnityEngine.U2D.SpriteAtlas>("Icon");
        yield return handle;
        UnityEngine.U2D.SpriteAtlas spriteAtlas = handle.AssetObject as UnityEngine.U2D.SpriteAtlas;

        petIcon.sprite = spriteAtlas.GetSprite(conf.Unity_pet_iconPath);
        petIcon.gameObject.SetActive(true);
    }



}
