/*
 * Runs the top bar: resource counters on the left, dress-up and egg buttons on the right, and
 * tap-to-show notices. SwitchTopBarMode sets which items show for a GameMode and is called by the
 * bar's own buttons and by OnEnable, which resets the layout to pet mode. Counters refresh on
 * Refresh_Backpack from PlayerData and on RefreshLocaFeedInfo from a locally computed cost. The
 * quit button leaves the game from pet mode and otherwise hands a return-to-pet action to
 * listeners of BackModeAction.
 */
using DG.Tweening;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using StaticConfig;
using System;
using System.Collections.Generic;
using TMPro;
using YooAsset;
using BeforeClassGame.Interaction.bean;
using Google.Protobuf.WellKnownTypes;

namespace UISystem
{
    /// <summary>
    /// 顶部栏
    /// </summary>
    public class TopBarPanel : PanelBase
    {
        /// <summary>
        /// Filled in Start with the asset package version.
        /// </summary>
        public TMP_Text version;

        //左侧
        public Button topLeftQuit;//退出
        public TopLeftItem energy;//能量
        public TopLeftItem studyCoin;//学习币
        public TopLeftItem fruit;//知识果实
        public TopLeftItem fragments;//碎片

        //右侧
        public TopRightBtn topRight_dressUp;//装扮
        public TopRightBtn topRight_egg;//蛋
        /// <summary>
        /// Shown only when eggs await hatching, no hatch is running and the hatch limit is off; may
        /// be left unset.
        /// </summary>
        public GameObject topRight_egg_tips;//蛋提示

        //点击展示
        public GameObject energyNotice;
        public GameObject fruitNotice;
        public GameObject studyCoinNotice;
        public GameObject fragmentsNotice;

        #region 点击按钮事件
        /// <summary>
        /// Plays the click sound in every mode; pet mode quits, shop and egg modes go back to pet,
        /// and any other mode does nothing more.
        /// </summary>
        private void OnClickTopLeftQuit()
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click", 0f);
            switch (MonoSinglton<GameManager>.Instance.gameMode)
            {
                case GameMode.Pet:
                    // The bar switches to the empty layout before the native quit call.
                    SwitchTopBarMode(GameMode.Noth);
                    NativeManager.QuitGame(new unityToNative_QuitGame()
                    {
                        type = 1,
                        onlineTime = GameConfig.online_time,//宠物在线时长
                        closeType = 4,//退出EnglishPetGame的方式
                        sceneTag = GameConfig.scene_name
                    }.SaveToString());
                    break;
                case GameMode.Shop:
                    // The return is wrapped in an action and broadcast, so a BackModeAction
                    // listener decides when it runs; this shop variant also raises
                    // Refresh_Backpack, which RefreshValues handles.
                    Action action = () =>
                    {
                        SwitchTopBarMode(GameMode.Pet);
                        MonoSinglton<GameManager>.Instance.SwitchGameMode(GameMode.Pet);
                        EventManager.instance.SendEvent(GameEvent.Refresh_Backpack, null);
                    };
                    EventManager.instance.SendEvent(GameEvent.BackModeAction, new List<object> { action });
                    break;
                case GameMode.Egg:
                    Action action2 = () =>
                    {
                        SwitchTopBarMode(GameMode.Pet);
                        MonoSinglton<GameManager>.Instance.SwitchGameMode(GameMode.Pet);
                    };
                    EventManager.instance.SendEvent(GameEvent.BackModeAction, new List<object> { action2 });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears guide tips, logs the click and reports the dress-up guide step, builds the in-use
        /// pet through PetCultivatePanel, then switches the bar and the game to shop mode.
        /// </summary>
        private void OnClickTopRight_dressUp()
        {
   
            GuideManager.Instance.ClearTips();
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click", 0f);
            var logData_ = new LogInfo();
            logData_.eventtype = "pet_click_equipment";
            MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, logData_);

            //装扮数系统
            PetCultivateNet.Onboardingreport_cs(new int[] { (int)GameConfig.Guide.DressUp });

            var pet = PlayerData.Instance.GetInUsePet();
            PetCultivatePanel.CreatePet(pet.pet_id, pet.resource_id, false);
            SwitchTopBarMode(GameMode.Shop);
            MonoSinglton<GameManager>.Instance.SwitchGameMode(GameMode.Shop);
        }

        private void OnClickTopRight_egg()
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click", 0f);
            var logData_ = new LogInfo();
            logData_.eventtype = "pet_click_pet_egg";
            MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, logData_);

            SwitchTopBarMode(GameMode.Egg);
            MonoSinglton<GameManager>.Instance.SwitchGameMode(GameMode.Egg);
        }
        #endregion

        /// <summary>
        /// Pet shows energy, study coin and fruit plus both right buttons; egg shows energy and
        /// fragments; shop and any other mode hide all four counters and both buttons.
        /// </summary>
        public void SwitchTopBarMode(GameMode gameMode)
        {
            energy.gameObject.SetActive(gameMode == GameMode.Pet || gameMode == GameMode.Egg);
            studyCoin.gameObject.SetActive(gameMode == GameMode.Pet);
            fruit.gameObject.SetActive(gameMode == GameMode.Pet);
            fragments.gameObject.SetActive(gameMode == GameMode.Egg);

            topRight_dressUp.gameObject.SetActive(gameMode == GameMode.Pet);
            topRight_egg.gameObject.SetActive(gameMode == GameMode.Pet);
            switch (gameMode)
            {
                case GameMode.Pet:
                    break;
                case GameMode.Shop:
                    break;
                case GameMode.Egg:
                    break;
            }

            // Null check because the tip object is optional.
            if (topRight_egg_tips != null) 
            { 
                topRight_egg_tips.SetActive(PlayerData.Instance.eggsToBeHatched && !PlayerData.Instance.eggsIng && !PlayerData.Instance.hatch_limit); 
            }
        }

        #region 事件监听回调
        /// <summary>
        /// Reads every counter from PlayerData and caps the shown value at 99999, e.g. 123456 coins
        /// show as 99999; the data argument is ignored.
        /// </summary>
        private void RefreshValues(List<object> data)
        {
            var maxValue = 99999;
            energy.SetValue(Math.Min(PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Energy), maxValue));
            studyCoin.SetValue(Math.Min(PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin), maxValue));
            fruit.SetValue(Math.Min(PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Fruit), maxValue));
            fragments.SetValue(Math.Min(PlayerData.Instance.GetResCountByType(Unity_ResourcesType.PetEggPiece), maxValue));

            if (topRight_egg_tips != null)
            {
                topRight_egg_tips.SetActive(PlayerData.Instance.eggsToBeHatched && !PlayerData.Instance.eggsIng && !PlayerData.Instance.hatch_limit);
            }
        }

        /// <summary>
        /// Shows counts after a feed without writing PlayerData: data[0] picks the kind and data[1]
        /// is the count. Example: type 1 with count 3 and 10 fruit shows 7 fruit, and study coin
        /// drops by 3 times foodNeedStudyCoin; type 2 lowers energy by count times accelerateNeed.
        /// Other types change nothing.
        /// </summary>
        private void RefreshLocalFeedValues(List<object> data)
        {
            // Null or empty data is ignored; types 1 and 2 also need data[1] as a boxed int.
            if (data == null || data.Count == 0) return;
            var maxValue = 99999;
            var type = (int)data[0];
            if (type == 1)
            {
                var feedCount = (int)data[1];
                var fruit_ = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Fruit);
                fruit_ -= feedCount;
                fruit.SetValue(Math.Min(fruit_, maxValue));
                var studyCoin_ = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin);
                studyCoin_ -= feedCount * GameConfig.foodNeedStudyCoin;
                studyCoin.SetValue(Math.Min(studyCoin_, maxValue));
            }
            else if (type == 2)
            {
                var feedCount = (int)data[1];
                var energy_ = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Energy);
                energy_ -= feedCount * GameConfig.accelerateNeed;
                energy.SetValue(Math.Min(energy_, maxValue));
            }
        }
        #endregion

        /// <summary>
        /// Hooks the refresh events, shows the package version and wires all buttons.
        /// </summary>
        private void Start()
        {


            EventManager.instance.AddEvent(GameEvent.Refresh_Backpack, RefreshValues);
            EventManager.instance.AddEvent(GameEvent.RefreshLocaFeedInfo, RefreshLocalFeedValues);

            version.text = YooAssets.GetPackage("DefaultPackage").GetPackageVersion();

            // 左侧	
            topLeftQuit.onClick.RemoveAllListeners();
            // Earlier listeners are removed first so each of these buttons has one handler; the
            // counter buttons below only add.
            topLeftQuit.onClick.AddListener(OnClickTopLeftQuit);

            // 右侧	
            topRight_dressUp.btn.onClick.RemoveAllListeners();
            topRight_dressUp.btn.onClick.AddListener(OnClickTopRight_dressUp);
            topRight_egg.btn.onClick.RemoveAllListeners();
            topRight_egg.btn.onClick.AddListener(OnClickTopRight_egg);

            // Each counter tap shows its own notice and broadcasts ClearAllResourceNotice with
            // false, which this panel's handler ignores, so open notices stay.
            energy.GetComponent<Button>().onClick.AddListener(() =>
            {
                energyNotice.SetActive(true);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object> { false });
            });

            fruit.GetComponent<Button>().onClick.AddListener(() =>
            {
                fruitNotice.SetActive(true);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object> { false });
            });

            studyCoin.GetComponent<Button>().onClick.AddListener(() =>
            {
                studyCoinNotice.SetActive(true);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object> { false });
            });

            fragments.GetComponent<Button>().onClick.AddListener(() =>
            {
                fragmentsNotice.SetActive(true);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object> { false });
            });
        }

        protected override void OnEnable()
        {
            // Each enable resets the layout to pet mode and starts listening for notice clearing.
            SwitchTopBarMode(GameMode.Pet);
            EventManager.instance.AddEvent(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);
        }

        protected override void OnDisable()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);
        }

        private void ClearAllResourceNoticeValue(List<object> data)
        {
            // Only true hides all four notices; false leaves them as they are. data[0] must be a
            // boxed bool.
            if ((bool)data[0])
            {
                energyNotice.SetActive(false);
                fruitNotice.SetActive(false);
                studyCoinNotice.SetActive(false);
                fragmentsNotice.SetActive(false);
            }
        }
    }

}
