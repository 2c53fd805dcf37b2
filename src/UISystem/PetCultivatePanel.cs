/*
 * Lets the player browse owned pets grouped by stage list, preview each of a list's three stages,
 * feed the selected pet and advance its stage. Selecting a scroll item sets the static
 * curStageListConfig and turns on the toggle for the owned stage. OnClickStage then sets
 * curPetResourcesID, redraws the left side (name, level bar, stars, info) and the right side (feed
 * or stage button, show state), and spawns the pet model. Feeding is predicted locally while the
 * button is held and sent to the server as one request on release. Start, the download callback
 * and Refresh_Backpack chain the loading, and each event added in RegisterEvent or OnEnable is
 * removed in OnDestroy or OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StaticConfig;
using Protocol;
using System.Linq;
using HotUpdate.Utils;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using DG.Tweening;
using YooAsset;

namespace UISystem
{
    /// <summary>
    /// Implements DownloadCallBack so Start can pass the panel itself to downloadAllImg, and
    /// OnDownloadResSuccess continues the loading chain once resources are ready.
    /// </summary>
    public class PetCultivatePanel : PanelBase, DownloadCallBack
    {
        [Header("left")]
        public Image lightBoard;
        public TMP_Text nameText;

        public List<GameObject> stars;

        /// <summary>
        /// The three stage toggles stand for indices 0, 1 and 2 of the selected list's
        /// Unity_stageIDList. RegisterEvent wires each one to OnClickStage, and
        /// OnScrollItemSelected sets which one is on.
        /// </summary>
        public CommonToggle stage_1;
        public CommonToggle stage_2;
        public CommonToggle stage_3;

        /// <summary>
        /// Filled by GetStageIcon from panelAtlas for the first three IDs of the selected stage
        /// list.
        /// </summary>
        public Image stageImage_1;
        public Image stageImage_2;
        public Image stageImage_3;

        /// <summary>
        /// Shown only when previewing the owned stage or a later one while the pet's stage_level is
        /// at most 1. It hosts either the advancement requirement text or the owned diamond count.
        /// </summary>
        public GameObject infoObj;
        public TMP_Text infoText;

        /// <summary>
        /// These three objects form the experience bar. setProgress slides the mask and the inner
        /// bar against each other and scales the gradient.
        /// </summary>
        public GameObject pureGreenMask;
        public GameObject pureGreen;
        public GameObject gradualChange;

        public TMP_Text expText;
        public TMP_Text levelText;
        /// <summary>
        /// Used for both the locally predicted level during feeding and the stored level in
        /// RefreshLeftInfo.
        /// </summary>
        private string levelTextFormat = "LV.{0}";

        //right
        [Header("right")] 
        public CommonButton foodCoinBtn;
        public TMP_Text foodFruitText;
        public TMP_Text foodCoinText;
        public TMP_Text foodCoinButtonText;

        /// <summary>
        /// Shown instead of the feed button when the pet has reached a stage level but not yet
        /// advanced past it.
        /// </summary>
        public CommonButton stageBtn;
        public TMP_Text stageBtnText;

        /// <summary>
        /// Sends the show request for the current pet. It is disabled while a pet from this stage
        /// list is in use or the stage preview is locked.
        /// </summary>
        public Button showBtn;
        public TMP_Text showNotBtnText;

        public TMP_Text stageText;

        /// <summary>
        /// Arguments are the diamond sprite name, the owned count and the needed count, so 3 owned
        /// of 5 renders the sprite followed by x3/5.
        /// </summary>
        private const string stageTextFormat = "<sprite name=\"{0}\">x{1}/{2}";

        /// <summary>
        /// For stars 2 and 3 RefreshLeftInfo combines a dark cover, an earned star and a blinking
        /// hint, depending on the pet's star count and the previewed stage.
        /// </summary>
        [Header("dark")]
        public GameObject dark_2;
        public GameObject dark_3;

        [Header("star")]
        public GameObject start_2;
        public GameObject start_3;

        [Header("blink")]
        public GameObject blink_2;
        public GameObject blink_3;

        [Header("scroll")]
        public PetCultivateLoopScroll scroll;

        public Button btnLeft;
        public Button btnRight;

        /// <summary>
        /// Triggered with the play trigger by the PetLevelUP event, with levelUpText set
        /// beforehand.
        /// </summary>
        public Animator levelUpAnimator;
        public TMP_Text levelUpText;

        /// <summary>
        /// Target rect for the feed guide registered in OnEnable.
        /// </summary>
        public RectTransform Feed;
        /// <summary>
        /// True while a feed request is in flight or the post-release cooldown runs. All three
        /// pointer handlers return early while it is set.
        /// </summary>
        private bool clickFrozing;
        /// <summary>
        /// Number of feed units predicted during the current press. It is reset on pointer down and
        /// again when the server replies, so until the reply arrives CheckCacheFeed still deducts
        /// the sent amount.
        /// </summary>
        private int cacheFoodFruit = 0;
        /// <summary>
        /// Levels gained by the local prediction during the current press. It offsets the level
        /// looked up in LocalCacheFood.
        /// </summary>
        private int cacheUpLevel = 0;
        /// <summary>
        /// Holds the lockedPreview value from the last OnClickStage. When true, the feed button
        /// stays disabled after any freeze ends and pointer up does nothing.
        /// </summary>
        private bool curFeedCoinZhiHui;
        public RectTransform StageUp;
        public GameObject ClearAllResourceNotice;

        /// <summary>
        /// RefreshRightInfo activates the first list and deactivates the second when a pet from the
        /// selected stage list is in use, and the reverse otherwise.
        /// </summary>
        public List<GameObject> inShowList = new List<GameObject>();
        public List<GameObject> notInShowList = new List<GameObject>();

        private TopBarPanel _topBarPanel;
        /// <summary>
        /// The topBarPanel getter fills _topBarPanel on first access, so the null test here also
        /// makes the following _topBarPanel read valid. Both DressUp and EggBtn are null when no
        /// TopBarPanel exists.
        /// </summary>
        private RectTransform DressUp => topBarPanel != null ? _topBarPanel.topRight_dressUp.GetComponent<RectTransform>() : null;
        private RectTransform EggBtn => topBarPanel != null ? topBarPanel.topRight_egg.GetComponent<RectTransform>() : null;

        /// <summary>
        /// Arguments are the target level, the number of diamonds needed, the diamond sprite name
        /// (passed twice, for {2} and {3}) and the owned diamond count.
        /// </summary>
        private const string infoTextFormat = "升级到<font=\"DIN-Bold SDF\">Lv.{0}</font>，使用<font=\"DIN-Bold SDF\">{1}</font>颗 <sprite name=\"{2}\"> 即可进阶，现有 <sprite name=\"{3}\"> x<font=\"DIN-Bold SDF\">{4}</font>颗";
        private const string infoCurOwnTextFormat = "现有 <sprite name=\"{0}\"> x<font=\"DIN-Bold SDF\">{1}</font>颗";

        /// <summary>
        /// 目前处于什么进阶列表下
        /// </summary>
        private int curStageItemIndex = 0;
        /// <summary>
        /// 当前点击宠物进阶
        /// </summary>
        private int curStageIndex = 0;
        /// <summary>
        /// 当前点击宠物ResourceID
        /// </summary>
        public static int curPetResourcesID = 0;

        /// <summary>
        /// iconAtlas supplies scroll item icons and panelAtlas supplies the stage images. Both are
        /// loaded in LoadAtlas.
        /// </summary>
        private SpriteAtlas iconAtlas;
        private SpriteAtlas panelAtlas;
        /// <summary>
        /// Static so that curPetID and IsSelectedGrade can read it without an instance. The list's
        /// Unity_stageIDList holds one resource ID per stage, and Unity_stageDiamond_ID names the
        /// diamond used for advancing. OnDestroy resets it to null.
        /// </summary>
        private static StaticConfig.ResourcesConfCfg curStageListConfig;

        /// <summary>
        /// Minimum gap between feed steps while the button is held. It also serves as the delay
        /// before the second backpack refresh in MobileNeedRefresh.
        /// </summary>
        private const float feedingInterval = 0.2f;
        private float feedingNextTime;
        /// <summary>
        /// Resting x positions of the two bar parts, captured on the first setProgress call. Zero
        /// is treated as not yet captured.
        /// </summary>
        private float pureGreenMaskX;
        private float pureGreenX;

        /// <summary>
        /// Looks up the TopBarPanel in the scene with FindObjectOfType on first use and caches it.
        /// The lookup is repeated while none is found.
        /// </summary>
        TopBarPanel topBarPanel
        {
            get
            {
                if (_topBarPanel == null)
                {
                    _topBarPanel = FindObjectOfType<TopBarPanel>();
                }
                return _topBarPanel;
            }
        }

        private List<PetCultivateLoopScrollData> scrollDataList = new List<PetCultivateLoopScrollData>();
        /// <summary>
        /// Recomputed on every read by mapping curPetResourcesID through the selected stage list.
        /// It changes whenever either static value changes.
        /// </summary>
        public static int curPetID
        {
            get
            {
                return PlayerData.Instance.ResourcesID2PetID(curPetResourcesID, curStageListConfig);
            }
        }
        /// <summary>
        /// Owned count of the selected list's stage diamond. It needs curStageListConfig to be set.
        /// </summary>
        private int curPetDiamond => PlayerData.Instance.GetResourcesIDCount(curStageListConfig.Unity_stageDiamond_ID);
        void OnClickBtnLeft()
        {
            scroll.MoveLeft();
        }

        void OnClickBtnRight()
        {
            scroll.MoveRight();
        }

        /// <summary>
        /// Acts only when a toggle turns on, so the off notification from the previously selected
        /// toggle is ignored. localForceRefresh is true only for the refresh from
        /// OnScrollItemSelected, which keeps any playing audio running.
        /// </summary>
        void OnClickStage(bool bo, int index, bool localForceRefresh = false)
        {
            if (bo)
            {
                if (!localForceRefresh)
                {
                    MonoSinglton<AudioManager>.Instance.stopPlay();
                }
                curStageIndex = index;
                // index is 0 to 2 and selects the previewed stage's resource ID from the list.
                curPetResourcesID = curStageListConfig.Unity_stageIDList[index];
                LogInfo info = new LogInfo();
                info.eventtype = "pet_click_preview";
                info.pet_id = curPetID;
                info.resources_id = curPetResourcesID;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, info);
                // lockedPreview is true when the previewed stage is beyond the stage the player
                // owns in this list.
                var lockedPreview = RefreshLeftInfo(curPetResourcesID, index);
                bool find;
                var data = PlayerData.Instance.GetPetInPetpackWithResId(curPetResourcesID, out find);
                if (find)
                {
                    RefreshRightInfo(data, lockedPreview);
                    // The model uses the backpack pet ID when the stage is owned, and -1 when no
                    // backpack entry has this resource ID.
                    CreatePet(data.pet_id, curPetResourcesID, lockedPreview);
                }
                else
                {
                    RefreshRightInfo(null, lockedPreview);
                    CreatePet(-1, curPetResourcesID, lockedPreview);
                }
                var select = !lockedPreview;
                // While a freeze runs, the feed button is left alone. The freeze restores it from
                // curFeedCoinZhiHui, which is set at the end of this method.
                if (!clickFrozing)
                    foodCoinBtn.button.interactable = select;
                StatusUtils.isCanButtonClick(select, foodCoinButtonText);
                stageBtn.button.interactable = !lockedPreview;
                StatusUtils.isCanButtonClick(!lockedPreview, stageBtnText);
                curFeedCoinZhiHui = lockedPreview;
            }
        }

        /// <summary>
        /// Performs one predicted feed step. It checks resources net of the cached feeds, then the
        /// level caps, then increments cacheFoodFruit, predicts the resulting level and redraws the
        /// bar and level text. Nothing reaches the server here; FoodCoinBtnOnPointerUp sends the
        /// total.
        /// </summary>
        private void LocalCacheFood()
        {
            CheckCacheFeed(out var fruit, out var studyCoin);
            if (!fruit)
            {
                TipsPanel.Instance.ShowTips("知识果实不足");
                AutoFrozenClick();
                LogInfo info1 = new LogInfo();
                info1.eventtype = "pet_click_feed";
                // type 1 marks a press that already cached more than one feed, and type 0 marks a
                // single feed. result 1 means fruit ran out, and result 2 means study coins ran
                // out.
                info1.type = cacheFoodFruit > 1 ? 1 : 0;
                info1.result = 1;
                info1.pet_id = curPetID;
                info1.resources_id = curPetResourcesID;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, info1);
                return;
            }
            if (!studyCoin)
            {
                TipsPanel.Instance.ShowTips("学习币不足");
                AutoFrozenClick();
                LogInfo info1 = new LogInfo();
                info1.eventtype = "pet_click_feed";
                info1.type = cacheFoodFruit > 1 ? 1 : 0;
                info1.result = 2;
                info1.pet_id = curPetID;
                info1.resources_id = curPetResourcesID;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, info1);
                return;
            }

            var pet = PlayerData.Instance.GetPetWithPetId(curPetID, out var find);
            // The defaults with maxLevel -1 apply when the pet is above thirdStageLevel. In that
            // case only the overall cap and the max-level check below limit feeding.
            var maxExp = GameConfig.beginLevelMaxTotalExp;
            var maxLevel = -1;
            // Chooses the experience cap of the band the pet is in. At or below secondStageLevel
            // the cap is beginSecondStageTotalExp, and between the two stage levels it is
            // beginThirdStageTotalExp.
            if (pet.level <= GameConfig.secondStageLevel)
            {
                maxExp = GameConfig.beginSecondStageTotalExp;
                maxLevel = GameConfig.secondStageLevel;
            }
            else if (pet.level <= GameConfig.thirdStageLevel)
            {
                maxExp = GameConfig.beginThirdStageTotalExp;
                maxLevel = GameConfig.thirdStageLevel;
            }
            // curMaxExp is the total experience of the previous level, and 0 for level 1. This
            // makes cumulativeExp an absolute total: level 3 with previous TotalExp 300, exp 50,
            // two cached feeds and foodExperience 40 gives 300 + 50 + 80 = 430.
            var curMaxExp = 0;
            if (pet.level > 1)
            {
                curMaxExp = PetLevelCfg.GetData(pet.level - 1).TotalExp;
            }
            var cumulativeExp = curMaxExp + pet.exp + (cacheFoodFruit * GameConfig.foodExperience);
            // At the maximum level with the cap reached, the feed is refused with the full-level
            // tip and the button is disabled.
            if (cumulativeExp >= maxExp && pet.level == GameConfig.maxPetLevel)
            {
                TipsPanel.Instance.ShowTips("等级已满");
                AutoFrozenClick();
                return;
            }
            // Exceeding the band cap below the band's stage level is refused with the advancement
            // tip. A pet exactly at the stage level is not stopped by this check.
            if (cumulativeExp > maxExp && maxLevel != -1 && pet.level != maxLevel)
            {
                TipsPanel.Instance.ShowTips("需要进阶");
                AutoFrozenClick();
                return;
            }
            cacheFoodFruit++;
            cumulativeExp = curMaxExp + pet.exp + (cacheFoodFruit * GameConfig.foodExperience);
            // Schedules the earliest time FoodCoinBtnOnPointerHold may run the next step.
            feedingNextTime = Time.realtimeSinceStartup + feedingInterval;

            // Predicts at most one level-up per step by comparing the new total against the
            // TotalExp of the level reached so far. If it is exceeded, cacheUpLevel moves the
            // prediction one level on.
            var nextLevelConfig = PetLevelCfg.GetData(pet.level + cacheUpLevel);
            if (cumulativeExp > nextLevelConfig.TotalExp)
            {
                cacheUpLevel++;
                nextLevelConfig = PetLevelCfg.GetData(pet.level + cacheUpLevel);
            }

            // These convert cumulative experience back into progress within the predicted level.
            // For example, with TotalExp 500, Exp 200 and cumulativeExp 430, lastExp is 70 and the bar
            // shows 130/200.
            var lastExp = nextLevelConfig.TotalExp - cumulativeExp;
            var curExp = nextLevelConfig.Exp - lastExp;
            var value = (float)curExp / nextLevelConfig.Exp;
            setProgress(value);
            expText.text = $"{nextLevelConfig.Exp - lastExp}/{nextLevelConfig.Exp}";
            levelText.text = string.Format(levelTextFormat, nextLevelConfig.Level);
            // Broadcasts the running feed count, with 1 as the first element, to listeners of
            // RefreshLocaFeedInfo.
            EventManager.instance.SendEvent(GameEvent.RefreshLocaFeedInfo,new List<object>(){1,cacheFoodFruit});
        }

        /// <summary>
        /// value is the fill fraction from 0 to 1. The mask moves right by value times its width
        /// while the inner bar moves left by the same fraction of its own width, and the gradient's
        /// x scale is set to value. For example, with width 200 and value 0.5, the mask moves +100
        /// and the bar moves -100 from their resting x.
        /// </summary>
        private void setProgress(float value)
        {
            if (pureGreenMaskX == 0f)
            {
                pureGreenMaskX = pureGreenMask.transform.localPosition.x;
            }

            if (pureGreenX == 0f)
            {
                pureGreenX = pureGreen.transform.localPosition.x;
            }

            pureGreenMask.transform.localPosition = new Vector3(pureGreenMaskX + value * pureGreenMask.GetComponent<RectTransform>().rect.width, pureGreenMask.transform.localPosition.y, pureGreenMask.transform.localPosition.z);
            pureGreen.transform.localPosition = new Vector3(pureGreenX - value * pureGreen.GetComponent<RectTransform>().rect.width, pureGreen.transform.localPosition.y, pureGreen.transform.localPosition.z);
            gradualChange.transform.localScale = new Vector3(value, gradualChange.transform.localScale.y, gradualChange.transform.localScale.z);
        }

        /// <summary>
        /// Used only as the feed guide condition. It is true when the player holds enough fruit and
        /// study coins for one feed, ignoring any cached feeds.
        /// </summary>
        private bool CheckFeed(out bool fruit, out bool studyCoin)
        {
            fruit = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Fruit) >= GameConfig.foodNeedFruit;
            studyCoin = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin) >= GameConfig.foodNeedStudyCoin;
            return fruit && studyCoin;
        }
        
        /// <summary>
        /// Same test, net of the feeds cached in this press. Fruit is reduced by cacheFoodFruit,
        /// and study coins by cacheFoodFruit times foodNeedStudyCoin: 10 coins, a need of 3 and 2
        /// cached feeds leave 10 - 6 = 4, which still passes.
        /// </summary>
        private bool CheckCacheFeed(out bool fruit, out bool studyCoin)
        {
            fruit = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Fruit) - cacheFoodFruit >= GameConfig.foodNeedFruit;
            studyCoin = PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin) - cacheFoodFruit * GameConfig.foodNeedStudyCoin >= GameConfig.foodNeedStudyCoin;
            return fruit && studyCoin;
        }

        /// <summary>
        /// Only disables the feed button and greys its text. clickFrozing is not touched, so
        /// ChangeFeedClickActionStatus or FrozenFeedClickAction restore the button.
        /// </summary>
        private void AutoFrozenClick()
        {
            foodCoinBtn.button.interactable = false;
            StatusUtils.isCanButtonClick(false, foodCoinButtonText);
        }

        /// <summary>
        /// Reports the feed guide step, clears the prediction from any earlier press, and runs the
        /// first feed step immediately instead of waiting for the hold interval.
        /// </summary>
        private void FoodCoinBtnOnPointerDown()
        {
            if (clickFrozing)
            {
                return;
            }

            PetCultivateNet.Onboardingreport_cs(new int[] { (int)GameConfig.Guide.Feed });

            cacheFoodFruit = 0;
            cacheUpLevel = 0;
            LocalCacheFood();
        }

        /// <summary>
        /// Called repeatedly while the button is held. It runs a feed step at most once per
        /// feedingInterval.
        /// </summary>
        private void FoodCoinBtnOnPointerHold()
        {
            if (clickFrozing)
            {
                return;
            }

            if (Time.realtimeSinceStartup > feedingNextTime)
            {
                LocalCacheFood();
            }
        }

        /// <summary>
        /// On release, all cached feeds are sent as one PetAttribute_cs request with the stage flag
        /// false. The button stays frozen until the pet animation and the delayed backpack refresh
        /// finish.
        /// </summary>
        private void FoodCoinBtnOnPointerUp()
        {
            if (curFeedCoinZhiHui)
            {
                return;
            }
            if (clickFrozing)
            {
                return;
            }
            // When no feed was cached because the first step was refused, only the 1.3 second
            // cooldown runs.
            if (cacheFoodFruit > 0)
            {
                LogInfo info1 = new LogInfo();
                info1.eventtype = "pet_click_feed";
                info1.type = cacheFoodFruit > 1 ? 1 : 0;
                info1.result = 0;
                info1.pet_id = curPetID;
                info1.resources_id = curPetResourcesID;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, info1);
                
                ChangeFeedClickActionStatus(false);
                PetCultivateNet.PetAttribute_cs(curPetID, curPetResourcesID, cacheFoodFruit, false, (sc, attributeData) =>
                {
                    // A status of 1 logs and plays the level-up animation. Any other reply plays
                    // the plain feeding animation. Both paths unfreeze the button only after
                    // PlayWaitAnimationRefresh has refreshed the backpack.
                    if (sc == 1)
                    {
                        LogInfo info = new LogInfo();
                        info.eventtype = "pet_show_level_up";
                        info.pet_id = curPetID;
                        info.resources_id = curPetResourcesID;
                        MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Show, info);
                        MonoSinglton<CharacterManager>.Instance.curPet.PlayeAnim(SpineController.InteractionController.AnimType.shengji, true,
                            () =>
                            {
                                StartCoroutine(PlayWaitAnimationRefresh((b => { ChangeFeedClickActionStatus(true); })));
                            });
                    }
                    else
                    {
                        MonoSinglton<CharacterManager>.Instance.curPet.PlayeAnim(SpineController.InteractionController.AnimType.weishi, true,
                            () =>
                            {
                                StartCoroutine(PlayWaitAnimationRefresh((b => { ChangeFeedClickActionStatus(true); })));
                            });
                    }

                    cacheFoodFruit = 0;
                });
            }
            else
            {
                StartCoroutine(FrozenFeedClickAction());
            }
        }

        /// <summary>
        /// Sends a stage-up request for the current pet. The stage button and guide stay disabled
        /// until the animations, the tips panel and the backpack refresh have run, and a status of
        /// -1 restores them at once.
        /// </summary>
        private void OnClickStageBtn()
        {
            if (!stageBtn.button.interactable)
            {
                return;
            }

            // Read before the guide step is reported below, so it reflects the guide list as it
            // was before this click.
            var firstStageUp = GuideDataManager.guideList.Contains((int)GameConfig.Guide.StageUp);

            PetCultivateNet.Onboardingreport_cs(new int[] { (int)GameConfig.Guide.StageUp });
            stageBtn.button.interactable = false;
            UpdateGuideEnable(false);
            PetCultivateNet.PetAttribute_cs(curPetID, curPetResourcesID, 1, true, (sc, attributeData) =>
            {
                if (sc == -1)
                {
                    stageBtn.button.interactable = true;
                    UpdateGuideEnable(true);
                }
                else
                {
                    LogInfo info = new LogInfo();
                    info.eventtype = "pet_show_evolution";
                    info.pet_id = curPetID;
                    info.resources_id = curPetResourcesID;
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Show, info);
                    float delayPlayAudio = 0f;
                    // When the StageUp guide is in the list, a voice line plays 4 seconds after
                    // loading, and the tips panel stays open 4 seconds longer to match.
                    if (firstStageUp)
                    {
                        delayPlayAudio = 4;
                        StartCoroutine(beginPlayPetAudio("g_stagesuccess", 4));
                    }
                    MonoSinglton<CharacterManager>.Instance.curPet.PlayeAnim(SpineController.InteractionController.AnimType.jinjie, true,
                        () =>
                        {
                            int targetIndex = 0;
                            // Finds the position of the current resource in the stage list and
                            // falls back to 0 when it is absent. The next stage's resource is the
                            // following entry, so the current stage must not be the last one in
                            // the list.
                            for (int i = 0; i < curStageListConfig.Unity_stageIDList.Count; i++)
                            {
                                if (curStageListConfig.Unity_stageIDList[i] == curPetResourcesID)
                                {
                                    targetIndex = i;
                                    break;
                                }
                            }

                            var nextStageResId = curStageListConfig.Unity_stageIDList[targetIndex + 1];
                            // The evolved model is created with pet ID -1, as for a stage not in
                            // the backpack.
                            CreatePet(-1, nextStageResId);
                            MonoSinglton<CharacterManager>.Instance.curPet.PlayeAnim(SpineController.InteractionController.AnimType.idle, true,
                                () =>
                                {
                                    MonoSinglton<UIManager>.Instance.OpenPanel(UIManager.PanelType.PetTips, new List<object>()
                                    {
                                        "stageUp",
                                        attributeData
                                    });

                                    // The tips panel closes after delayPlayAudio + 2 seconds: 6
                                    // seconds on the first stage-up path and 2 seconds otherwise.
                                    // The guide is re-enabled 1.2 seconds after that.
                                    DOTween.Sequence().AppendInterval(delayPlayAudio + 2).AppendCallback(() =>
                                    {
                                        MonoSinglton<CharacterManager>.Instance.PlayEffectBgAnimation(false);
                                        MonoSinglton<UIManager>.Instance.ClosePanel(UIManager.PanelType.PetTips);
                                        StartCoroutine(PlayWaitAnimationRefresh());
                                        stageBtn.button.interactable = true;
                                        DOTween.Sequence().AppendInterval(1.2f).AppendCallback(() =>
                                        {
                                            UpdateGuideEnable(true);
                                        });
                                    });
                                });
                        });
                }
            });
        }

        /// <summary>
        /// Condition for the stage-up guide. It is true only when the current pet is in the
        /// backpack, sits exactly at a stage level and holds at least that stage's diamond cost.
        /// </summary>
        private bool CheckStageUpEnable()
        {
            PetBackpack pet = PlayerData.Instance.GetPetWithPetId(curPetID, out var find);
            if (find)
            {
                // The diamond ID comes from the pet resource's own stage list config, not from
                // curStageListConfig.
                var diamondId = StaticConfig.ResourcesConfCfg.GetData(ResourcesConfCfg.GetData(curPetResourcesID).Unity_stageID).Unity_stageDiamond_ID;
                var ownDiamondCount = PlayerData.Instance.GetResourcesIDCount(diamondId);
                if (pet.level == GameConfig.secondStageLevel && ownDiamondCount >= GameConfig.secondStageCostDiamond)
                {
                    return true;
                }
                if (pet.level == GameConfig.thirdStageLevel && ownDiamondCount >= GameConfig.thirdStageCostDiamond)
                {
                    return true;
                }

                return false;
            }
            
            return false;
        }

        private void ShowBtnOnClick()
        {
            LogInfo info = new LogInfo();
            info.eventtype = "pet_click_select";
            info.pet_id = curPetID;
            info.resources_id = curPetResourcesID;
            MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click, info);
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
            var petId = curPetID;
            // A curPetID of 0 falls back to the first backpack pet. With an empty backpack no
            // request is sent.
            if (petId == 0)
            {
                var pets = PlayerData.Instance.pet_backpack;
                if (pets.Count == 0)
                {
                    return;
                }

                petId = pets[0].pet_id;
            }
            PetCultivateNet.PetShow_cs(petId);
        }

        /// <summary>
        /// Spawns the character through CharacterManager. When the object has an
        /// InteractionController, it plays the zhihui animation for a locked preview and idle
        /// otherwise.
        /// </summary>
        public static void CreatePet(int petID, int resourceId, bool zhiHuiAnim = false)
        {
            MonoSinglton<CharacterManager>.Instance.CreateCharacter(petID, resourceId, (obj) =>
            {
                SpineController.InteractionController controller = obj.GetComponent<SpineController.InteractionController>();
                if (controller != null)
                {
                    if (zhiHuiAnim)
                    {
                        controller.PlayeAnim(SpineController.InteractionController.AnimType.zhihui);
                    }
                    else
                    {
                        controller.PlayeAnim(SpineController.InteractionController.AnimType.idle); 
                    }
                }
            });
        }

        private void InitScroll()
        {
            
        }

        /// <summary>
        /// Shows the left button when f is above 0 and hides the right one when l is the last
        /// index. For example, count 5 and l 4 hide the right button.
        /// </summary>
        void RefreshScrollLeftRightBtn(int count, float f, float l)
        {
            btnLeft.gameObject.SetActive(f > 0);
            btnRight.gameObject.SetActive(l != count - 1);
        }

        /// <summary>
        /// Compares by Id. A null conf or no selected list gives false.
        /// </summary>
        public static bool IsSelectedGrade(StaticConfig.ResourcesConfCfg conf)
        {
            return conf == null ? false : (curStageListConfig == null ? false : curStageListConfig.Id == conf.Id);
        }

        /// <summary>
        /// Loads both atlases synchronously through YooAssets by their location names.
        /// </summary>
        void LoadAtlas()
        {
            AssetOperationHandle handle = YooAssets.LoadAssetSync<SpriteAtlas>("Icon");
            iconAtlas = handle.AssetObject as SpriteAtlas;
            handle = YooAssets.LoadAssetSync<SpriteAtlas>("StageIcon");
            panelAtlas = handle.AssetObject as SpriteAtlas;
        }

        /// <summary>
        /// Builds one scroll entry per backpack pet whose resource config and stage list config
        /// both exist. Pets missing either are skipped, and a null backpack leaves the list empty.
        /// </summary>
        void PrepareItemData()
        {
            scrollDataList.Clear();
            var pets = PlayerData.Instance.pet_backpack;

            if (pets == null)
            {
                return;
            }

            for (int i = 0; i < pets.Count; i++)
            {
                var pet = pets[i];
                var data = StaticConfig.ResourcesConfCfg.GetData(pet.resource_id);
                if (data == null)
                {
                    continue;
                }

                var stage = StaticConfig.ResourcesConfCfg.GetData(data.Unity_stageID);
                if (stage == null)
                {
                    continue;
                }

                // Loads the icon atlas on demand in case this runs before LoadAtlas.
                if (iconAtlas == null)
                {
                    AssetOperationHandle handle = YooAssets.LoadAssetSync<SpriteAtlas>("Icon");
                    iconAtlas = handle.AssetObject as SpriteAtlas;
                }
                var icon = iconAtlas.GetSprite(data.Unity_pet_iconPath);
                scrollDataList.Add(new PetCultivateLoopScrollData(icon, stage, pet.pet_id, false));
            }
        }

        /// <summary>
        /// Finds the first backpack pet whose resource belongs to the given stage list and returns
        /// its resource ID. stageIndex receives that resource's position in the list. With no match
        /// the result is -1 and stageIndex stays -1, and OnScrollItemSelected reads only
        /// stageIndex.
        /// </summary>
        int GetPlayerCurPet(StaticConfig.ResourcesConfCfg data, out int stageIndex)
        {
            stageIndex = -1;
            var pets = PlayerData.Instance.pet_backpack;
            for (int i = 0; i < pets.Count; i++)
            {
                var petData = ResourcesConfCfg.GetData(pets[i].resource_id);
                if (petData.Unity_stageID == data.Id)
                {
                    var list = data.Unity_stageIDList;
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j] == petData.Id)
                        {
                            stageIndex = j;
                        }
                    }

                    return pets[i].resource_id;
                }
            }

            return -1;
        }

        Sprite GetStageIcon(int id)
        {
            return panelAtlas.GetSprite(StaticConfig.ResourcesConfCfg.GetData(id).Unity_pet_stageIconPath);
        }

        /// <summary>
        /// showStage is true for a backpack pet at secondStageLevel whose stage_level is not 1, or
        /// at thirdStageLevel whose stage_level is not 2. In that case the stage button replaces
        /// the feed button and the stage guide tip is refreshed.
        /// </summary>
        void RefreshRightInfo(PetBackpack pet, bool zhihui)
        {
            bool showStage = null != pet && ((pet.level == GameConfig.secondStageLevel && pet.stage_level != 1) || (pet.level == GameConfig.thirdStageLevel && pet.stage_level != 2));
            foodCoinBtn.gameObject.SetActive(!showStage);
            stageBtn.gameObject.SetActive(showStage);

            if (showStage)
            {
                StartCoroutine(RefreshStageGuidTip());
            }

            int lv = -1;
            int needDiamond = -1;
            // Passes curStageIndex + 1, so previewing stage 0 shows the second-stage cost while
            // stages 1 and 2 show the third-stage cost.
            GetAdvanceStageInfo(curStageIndex + 1, out lv, out needDiamond);
            var iconUrl = StaticConfig.ResourcesConfCfg.GetData(curStageListConfig.Unity_stageDiamond_ID).Unity_stageDiamond_iconPath;
            stageText.text = string.Format(stageTextFormat, iconUrl, curPetDiamond, needDiamond);
            var curInUsePet = PlayerData.Instance.GetInUsePet();
            bool darkShow = false;
            // The in-use pet belonging to this stage list switches the in-show and not-in-show
            // object sets and disables the show button. With no pet in use, nothing is in show.
            foreach (var id in curStageListConfig.Unity_stageIDList)
            {
                if (curInUsePet != null && curInUsePet.resource_id == id)
                {
                    darkShow = true;
                    break;
                }
            }
            // The show button works only for an unlocked preview of a list with no pet in use.
            var showSelect = !zhihui && !darkShow;
            showBtn.interactable = showSelect;
            StatusUtils.isCanButtonClick(showSelect, showNotBtnText);
            foreach (var item in inShowList)
            {
                item.SetActive(darkShow);
            }

            foreach (var item in notInShowList)
            {
                item.SetActive(!darkShow);
            }
        }

        /// <summary>
        /// Hides the light board, then shows it for the first displayed LightPlate equipment of the
        /// current pet that has a prefab path. The image is loaded by a coroutine, and the board is
        /// activated before the load finishes.
        /// </summary>
        void ShowLight()
        {
            lightBoard.transform.gameObject.SetActive(false);
            var eqList = (PlayerData.Instance.playerDefaEquipments(curPetID)).ToArray();
            if (eqList == null || eqList.Length < 1)
            {
                return;
            }

            List<ResourcesConfCfg> selfCfgList = new List<ResourcesConfCfg>();
            for (int i = 0; i < eqList.Length; i++)
            {
                if (eqList[i].is_show == 1)
                {
                    selfCfgList.Add(StaticConfig.ResourcesConfCfg.GetData(eqList[i].resource_id));
                }
            }

            ResourcesConfCfg[] cfgList = selfCfgList.ToArray();
            if (cfgList == null || cfgList.Length < 1)
            {
                return;
            }

            for (int i = 0; i < cfgList.Length; i++)
            {
                ResourcesConfCfg cfg = cfgList[i];
                if (cfg.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
                {
                    if (!string.IsNullOrEmpty(cfg.Unity_equipment_prefabPath))
                    {
                        StartCoroutine(
                            HotUpdate.Utils.DownloadUtils.downloadImg(null,
                                lightBoard,
                                cfg.Id,
                                cfg.Unity_equipment_prefabPath, ""));
                        lightBoard.transform.gameObject.SetActive(true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the name, level bar, info text and stars for a stage, and returns true when
        /// curIndex lies beyond the owned stage index, which marks a locked preview. The bar is
        /// full at max level or while waiting to advance; otherwise it shows exp over the level's
        /// Exp.
        /// </summary>
        bool RefreshLeftInfo(int resource_id, int curIndex)
        {
            var curResData = StaticConfig.ResourcesConfCfg.GetData(resource_id);
            ShowLight();
            nameText.text = curResData.Name;
            var selectPetPackData = PlayerData.Instance.GetPetInPetpackWithResId(resource_id, out bool find);
            int curStageLevel = 0;
            if (find)
            {
                if (selectPetPackData.level == 0)
                {
                    // 0级显示1级
                    selectPetPackData.level = 1;
                }
                var selectLevelCfg = StaticConfig.PetLevelCfg.GetData(selectPetPackData.level);
                curStageLevel = selectPetPackData.stage_level;
                var showStage =
                    null != selectPetPackData && ((selectPetPackData.level == GameConfig.secondStageLevel && selectPetPackData.stage_level != 1) || (selectPetPackData.level == GameConfig.thirdStageLevel && selectPetPackData.stage_level != 2));
                if (selectPetPackData.level >= GameConfig.maxPetLevel || showStage)
                {
                    setProgress(1);
                    if (selectPetPackData.level >= GameConfig.maxPetLevel)
                    {
                        expText.text ="等级已满";
                    }
                    else
                    {
                        expText.text = showStage ? "待进阶" : string.Format("{0}/{1}", Mathf.Min(selectPetPackData.exp, selectLevelCfg.Exp), selectLevelCfg.Exp);
                    }
                }
                else
                {
                    var value = (float)selectPetPackData.exp / selectLevelCfg.Exp;
                    setProgress(value);
                    expText.text = string.Format("{0}/{1}", Mathf.Min(selectPetPackData.exp, selectLevelCfg.Exp), selectLevelCfg.Exp);
                }
                levelText.text = string.Format(levelTextFormat, selectPetPackData.level);
            }
            // A later stage shows the advancement requirement and the owned stage shows the owned
            // diamonds, each only while stage_level is at most 1. Earlier stages hide the info.
            if (curIndex > curStageItemIndex)
            {
                // 进阶Show
                if (curStageLevel > 1)
                {
                    infoObj.SetActive(false);
                }
                else
                {
                    infoObj.SetActive(true);
                    infoText.text = GetInfoText();
                }
            }
            else if (curIndex == curStageItemIndex)
            {
                // 未完成Show
                if (curStageLevel > 1)
                {
                    infoObj.SetActive(false);
                }
                else
                {
                    infoObj.SetActive(true);
                    infoText.text = GetCurOwnDiamond();
                }
            }
            else
            {
                infoObj.SetActive(false);
            }

            // Star 2 is lit when the pet has at least 2 stars. Otherwise it blinks under the dark
            // cover when stage index 1 or later is previewed, and stays dark for stage 0.
            if (selectPetPackData != null && selectPetPackData.star >= 2)
            {
                start_2.SetActive(true);
                blink_2.SetActive(false);
                dark_2.SetActive(false);
            }
            else if(curIndex >= 1)
            {
                start_2.SetActive(false);
                blink_2.SetActive(true);
                dark_2.SetActive(true);
                blink_2.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
            }
            else
            {
                start_2.SetActive(false);
                blink_2.SetActive(false);
                dark_2.SetActive(true);
            }

            // Same rule for star 3, with 3 stars earned or stage index 2 previewed.
            if (selectPetPackData != null && selectPetPackData.star >= 3)
            {
                start_3.SetActive(true);
                blink_3.SetActive(false);
                dark_3.SetActive(false);
            }
            else if(curIndex >= 2)
            {
                start_3.SetActive(false);
                blink_3.SetActive(true);
                dark_3.SetActive(true);
                blink_3.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
            }
            else
            {
                start_3.SetActive(false);
                blink_3.SetActive(false);
                dark_3.SetActive(true);
            }
            return curStageItemIndex < curIndex;
        }

        /// <summary>
        /// stageLevel 1 yields the second stage's level and diamond cost, and 2 or more yields the
        /// third's. 0 or a negative value leaves both at -1.
        /// </summary>
        private void GetAdvanceStageInfo(int stageLevel, out int lv, out int needDiamond)
        {
            lv = -1;
            needDiamond = -1;
            if (stageLevel == 1)
            {
                lv = GameConfig.secondStageLevel;
                needDiamond = GameConfig.secondStageCostDiamond;
            }
            else if (stageLevel >= 2)
            {
                lv = GameConfig.thirdStageLevel;
                needDiamond = GameConfig.thirdStageCostDiamond;
            }
        }
        
        /// <summary>
        /// Uses curStageIndex without the + 1 used in RefreshRightInfo, so previewing stage index 1
        /// shows the second-stage level and cost, and stage index 2 shows the third's.
        /// </summary>
        private string GetInfoText()
        {
            int lv = -1;
            int needDiamond = -1;
            GetAdvanceStageInfo(curStageIndex, out lv, out needDiamond);
            var iconUrl = StaticConfig.ResourcesConfCfg.GetData(curStageListConfig.Unity_stageDiamond_ID).Unity_stageDiamond_iconPath;
            return string.Format(infoTextFormat, lv, needDiamond, iconUrl, iconUrl, curPetDiamond);
        }
        
        private string GetCurOwnDiamond()
        {
            var iconUrl = StaticConfig.ResourcesConfCfg.GetData(curStageListConfig.Unity_stageDiamond_ID).Unity_stageDiamond_iconPath;
            return string.Format(infoCurOwnTextFormat, iconUrl, curPetDiamond);
        }

        /// <summary>
        /// list[0] is the selected stage list config, sent by the scroll or by Refresh_Backpack,
        /// and null is ignored. The list must hold at least three stage IDs for the three images.
        /// </summary>
        private void OnScrollItemSelected(List<object> list)
        {
            var stageListConfig = (StaticConfig.ResourcesConfCfg)list[0];
            if (stageListConfig == null)
            {
                return;
            }

            curStageListConfig = stageListConfig;
            stageImage_1.sprite = GetStageIcon(stageListConfig.Unity_stageIDList[0]);
            stageImage_2.sprite = GetStageIcon(stageListConfig.Unity_stageIDList[1]);
            stageImage_3.sprite = GetStageIcon(stageListConfig.Unity_stageIDList[2]);

            // Sets curStageItemIndex to the owned stage's index, or -1 when no backpack pet
            // belongs to this list. The -1 case falls through to the stage 3 branch.
            GetPlayerCurPet(curStageListConfig, out curStageItemIndex);
            var notifyUpdate = false;
            if (curStageItemIndex == 0)
            {
                // Records whether the target toggle was already on. Only then is OnClickStage
                // called directly below.
                notifyUpdate = stage_1.isOn;
                stage_1.isOn = true;
                stage_3.ResetDefaultState(false, true);
                stage_2.ResetDefaultState(false, true);
                stage_1.ResetDefaultState(true, true);
            }
            else if (curStageItemIndex == 1)
            {
                notifyUpdate = stage_2.isOn;
                stage_2.isOn = true;
                stage_3.ResetDefaultState(false, true);
                stage_2.ResetDefaultState(true, true);
                stage_1.ResetDefaultState(false, false);
            }
            else
            {
                notifyUpdate = stage_3.isOn;
                stage_3.isOn = true;
                stage_3.ResetDefaultState(true, true);
                stage_2.ResetDefaultState(false, false);
                stage_1.ResetDefaultState(false, false);
            }

            if (notifyUpdate)
            {
                // The forced refresh passes true so currently playing audio is not stopped. An
                // unowned list (-1) refreshes stage 3, the toggle set on above.
                OnClickStage(true, curStageItemIndex == -1 ? 2 : curStageItemIndex, true);
            }
        }

        /// <summary>
        /// Redraws both sides for the current selection without recreating the pet model.
        /// PlayWaitAnimationRefresh raises this after a backpack refresh.
        /// </summary>
        void RefreshPetInfo(List<object> list)
        {
            var lockedPreview = RefreshLeftInfo(curPetResourcesID, curStageIndex);
            bool find;
            var data = PlayerData.Instance.GetPetInPetpackWithResId(curPetResourcesID, out find);
            RefreshRightInfo(data, lockedPreview);
        }

        void RefreshPetShow(List<object> list)
        {
        }

        /// <summary>
        /// list[0] is the message text, shown in a box placed under this panel.
        /// </summary>
        void OnReceiveOverTimeTip(List<object> list)
        {
            MonoSinglton<OnLineTimeManager>.Instance.ShowOnLineMesBox(list[0] as string, this.transform);
        }

        private void SetPanel()
        {
            foodFruitText.text = string.Format("x{0}", GameConfig.foodNeedFruit);
            foodCoinText.text = string.Format("x{0}", GameConfig.foodNeedStudyCoin);
        }

        /// <summary>
        /// When no list is selected, one is derived from the in-use pet. The scroll is rebuilt and
        /// the selection is broadcast so OnScrollItemSelected runs. A list derived here triggers
        /// one more refresh after feedingInterval. That second call does not repeat it because
        /// curStageListConfig is then set.
        /// </summary>
        void Refresh_Backpack(List<object> data)
        {
            var getCurPet = false;
            if (curStageListConfig == null)
            {
                var pet = PlayerData.Instance.GetInUsePet();
                if (pet != null)
                {
                    curStageListConfig = ResourcesConfCfg.GetData(StaticConfig.ResourcesConfCfg.GetData(pet.resource_id).Unity_stageID);
                    getCurPet = true;
                }
            }
            PrepareItemData();
            scroll.RefreshList(scrollDataList, 0, true);

            EventManager.instance.SendEvent(GameEvent.OnSelectPetCultivateScrollItem, new List<object>() { curStageListConfig });
            if (getCurPet)
            {
                StartCoroutine(MobileNeedRefresh());
            }
        }
        
        IEnumerator MobileNeedRefresh()
        {
            yield return new WaitForSeconds(feedingInterval);
            Refresh_Backpack(new List<object>());
        }

        /// <summary>
        /// The level is formatted as two digits, so 7 becomes 07.
        /// </summary>
        void PetLevelUP(List<object> data)
        {
            var l = (petattribute_sc_Data)data[0];
            levelUpText.text = $"{l.level:D2}";
            levelUpAnimator.SetTrigger("play");
        }

        void RegisterEvent()
        {
            stage_1.onValueChanged = (bo) => { OnClickStage(bo, 0); };
            stage_2.onValueChanged = (bo) => { OnClickStage(bo, 1, false); };
            stage_3.onValueChanged = (bo) => { OnClickStage(bo, 2, false); };
            foodCoinBtn.onPointerDown = FoodCoinBtnOnPointerDown;
            foodCoinBtn.onPointerHold = FoodCoinBtnOnPointerHold;
            foodCoinBtn.onPointerUp = FoodCoinBtnOnPointerUp;
            stageBtn.onClick = OnClickStageBtn;
            showBtn.onClick.AddListener(ShowBtnOnClick);

            EventManager.instance.AddEvent(GameEvent.OnSelectPetCultivateScrollItem, OnScrollItemSelected);
            EventManager.instance.AddEvent(GameEvent.RefreshPetInfo, RefreshPetInfo);
            EventManager.instance.AddEvent(GameEvent.RefreshPetShow, RefreshPetShow);
            EventManager.instance.AddEvent(GameEvent.OverTimeTips, OnReceiveOverTimeTip);
        }

        /// <summary>
        /// Runs as a coroutine. It wires handlers and loads atlases, waits for the end of the
        /// frame, and then requests resource info and downloads every listed image with this panel
        /// as the callback.
        /// </summary>
        IEnumerator Start()
        {
            InitListener();
            RegisterEvent();
            LoadAtlas();
            SetPanel();
            yield return new WaitForEndOfFrame();
            PetCultivateNet.Resource_cs(sc =>
            {
                StartCoroutine(DownloadUtils.downloadAllImg(PlayerData.Instance.resourceDownDict(sc.resource_info), this));
            });
        }

        /// <summary>
        /// Hides the notice and broadcasts ClearAllResourceNotice with true.
        /// ClearAllResourceNoticeValue shows the notice only for false, so this broadcast does not
        /// reopen it.
        /// </summary>
        void InitListener()
        {
            ClearAllResourceNotice.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClearAllResourceNotice.SetActive(false);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object> { true });
            });
        }

        /// <summary>
        /// Continues the loading chain after the downloads by requesting backpack and guide data,
        /// then logs that the panel was shown.
        /// </summary>
        public void OnDownloadResSuccess()
        {
            PetCultivateNet.Backpack_cs();

            PetCultivateNet.Onboardingget_cs();

            LogInfo info = new LogInfo(); 
            info.eventtype = "pet_show";
            MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Show, info);
        }

        public void OnDownloadResFail()
        {
        }

        /// <summary>
        /// Asks for fresh guide data and waits 0.1 seconds before showing the first local step of
        /// the stage-up guide.
        /// </summary>
        IEnumerator RefreshStageGuidTip()
        {
            EventManager.instance.SendEvent(GameEvent.RefreshGuideData);
            yield return new WaitForSeconds(0.1f);
            refreshTipUI(GameConfig.Guide.StageUp, GameConfig.GuideLocalStep.Local_FirstStep);
        }
        
        /// <summary>
        /// The delay starts only after the asynchronous load completes, so the total wait is the
        /// load time plus delayPlayTime.
        /// </summary>
        IEnumerator<object> beginPlayPetAudio(string audioName, float delayPlayTime)
        {
            var handle = GameConfig.package.LoadAssetAsync<AudioClip>(audioName);
            yield return handle;
            yield return new WaitForSeconds(delayPlayTime);
            var clip = handle.AssetObject as AudioClip;
            MonoSinglton<AudioManager>.Instance.PlayAudio(clip, 0);
        }

        /// <summary>
        /// Waits 0.5 seconds, reloads the backpack, raises RefreshPetInfo and then invokes the
        /// optional callback with a fixed string.
        /// </summary>
        IEnumerator PlayWaitAnimationRefresh(Action<string> scallBack = null)
        {
            yield return new WaitForSeconds(0.5f);
            PetCultivateNet.Backpack_cs((sc =>
            {
                EventManager.instance.SendEvent(GameEvent.RefreshPetInfo);
                scallBack?.Invoke("返回成功");
            }));
        }

        /// <summary>
        /// Cooldown used when a release sent nothing. The button stays locked for 1.3 seconds and
        /// is then restored unless the preview is locked.
        /// </summary>
        IEnumerator FrozenFeedClickAction()
        {
            clickFrozing = true;
            AutoFrozenClick();
            yield return new WaitForSeconds(1.3f);
            clickFrozing = false;
            foodCoinBtn.button.interactable = !curFeedCoinZhiHui;
            StatusUtils.isCanButtonClick(!curFeedCoinZhiHui, foodCoinButtonText);
        }

        /// <summary>
        /// false freezes the feed button. true unfreezes it and re-enables it unless the current
        /// preview is locked.
        /// </summary>
        private void ChangeFeedClickActionStatus(bool active)
        {
            if (active)
            {
                clickFrozing = false;
                foodCoinBtn.button.interactable = !curFeedCoinZhiHui;
                StatusUtils.isCanButtonClick(!curFeedCoinZhiHui, foodCoinButtonText);
            }
            else
            {
                clickFrozing = true;
                AutoFrozenClick();
            }
        }

        /// <summary>
        /// Registers the backpack, level-up and clear handlers and five guides with their
        /// conditions and target rects. clickFrozing is reset so that a freeze interrupted by
        /// deactivation does not keep the feed button locked.
        /// </summary>
        protected override void OnEnable()
        {
            EventManager.instance.AddEvent(GameEvent.Refresh_Backpack, Refresh_Backpack);
            EventManager.instance.AddEvent(GameEvent.PetLevelUP, PetLevelUP);
            EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearResourceValue);
            EventManager.instance.AddEvent(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);
            AddGuide(GameConfig.Guide.Feed, () => CheckFeed(out bool f, out bool c), Feed);
            AddGuide(GameConfig.Guide.DressUp, () => true, DressUp);
            AddGuide(GameConfig.Guide.StageUp, CheckStageUpEnable, StageUp);
            AddGuide(GameConfig.Guide.EggCompound, EggPanel.CheckCombinedEnable, EggBtn);
            AddGuide(GameConfig.Guide.EggIncubate, EggPanel.CheckIncubation, EggBtn);

            clickFrozing = false;
            base.OnEnable();
            // On a re-enable after a list was already chosen, the list is re-derived from the
            // in-use pet when there is one, and the scroll is refreshed. While the list is still
            // null, the Start loading chain handles the first fill.
            if (curStageListConfig != null)
            {
                var pet = PlayerData.Instance.GetInUsePet();
                if (pet != null)
                {
                    curStageListConfig = StaticConfig.ResourcesConfCfg.GetData(StaticConfig.ResourcesConfCfg.GetData(pet.resource_id).Unity_stageID);
                } 
                Refresh_Backpack(new List<object>());
            }
        }

        protected override void OnDisable()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.Refresh_Backpack, Refresh_Backpack);
            EventManager.instance.RemoveEventFunc(GameEvent.PetLevelUP, PetLevelUP);
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearResourceValue);
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);
            base.OnDisable();
        }

        /// <summary>
        /// Clears the static stage list so a later instance starts without a stale selection.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.OnSelectPetCultivateScrollItem, OnScrollItemSelected);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshPetInfo, RefreshPetInfo);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshPetShow, RefreshPetShow);
            EventManager.instance.RemoveEventFunc(GameEvent.OverTimeTips, OnReceiveOverTimeTip);
            curStageListConfig = null;
        }

        /// <summary>
        /// Destroys the panel's whole GameObject, which also runs OnDisable and OnDestroy.
        /// </summary>
        void ClearResourceValue(List<object> list)
        {
            Destroy(transform.gameObject);
        }
        /// <summary>
        /// Shows the notice only when data[0] is false.
        /// </summary>
        void ClearAllResourceNoticeValue(List<object> data)
        {
            if (!(bool)data[0])
            {
                ClearAllResourceNotice.SetActive(true);
            }
        }
    }
}
