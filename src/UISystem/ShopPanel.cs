/*
 * Builds a pet dress-up shop with two tabs, stages and light plates, and shows the active tab's
 * list in a loop scroll. PrepareData fills both lists from four sources in a fixed order: the
 * default stage, the in-use pet's equipment, the player's prop backpack, then the shop list. A
 * shared id cache stops any id from appearing twice. The current selection lives in static fields,
 * so scroll items can read and change it; each change sends RefreshPanelBtnStatus, which decides
 * whether the buy or the save button shows. Start registers UI and loads the atlas before
 * requesting the mall list, and buy and quit confirmations share one dialog whose yes listener is
 * replaced each time.
 */
namespace UISystem
{
    using HotUpdate.Tools;
    using HotUpdate.Utils;
    using Protocol;
    using StaticConfig;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using YooAsset;

    public class ShopPanel : PanelBase
    {
        public CommonToggle stageToggle;
        public CommonToggle lightToggle;
        public TMP_Text studyCoinText;
        public Button buyBtn;
        public Text allow_buy_time;
        public TMP_Text allow_saveBtn_title;
        public Image allow_buy_tipimage;
        public Button saveBtn;
        public ShopLoopScroll loopScroll;
        public GameObject tips;
        public TMP_Text tip_content;
        public Button tips_no;
        public TMP_Text tips_no_title;
        public Button tips_yes;
        public TMP_Text tips_yes_title;

        /// <summary>
        /// Which tab is active. OnRefreshShopList uses it to turn the same tab back on, and
        /// OnDisable resets it to the stage tab.
        /// </summary>
        bool curSelectdIsStage = true;
        List<ShopLoopScrollData> lightList = new List<ShopLoopScrollData>();
        List<ShopLoopScrollData> stageList = new List<ShopLoopScrollData>();
        /// <summary>
        /// Ids already placed in either list during PrepareData. Each Add step checks it, so an
        /// item appears once, at the position chosen by the first step that added it.
        /// </summary>
        List<int> cacheShopResourList = new List<int>();
        /// <summary>
        /// The highlighted item across both tabs, static so ShopScrollItem can test it without a
        /// panel reference; OnDisable sets it to -1.
        /// </summary>
        private static int selectedID;
        /// <summary>
        /// The stage and light plate chosen on each tab. They persist while switching tabs, and
        /// OnClickSaveBtn sends both together. -1 means nothing chosen yet; PrepareData sets them
        /// to the pet's shown equipment.
        /// </summary>
        private static int curSelectStageId = -1;
        private static int curSelectLightId = -1;
        UnityEngine.U2D.SpriteAtlas atlas;
        /// <summary>
        /// Id 0 stands for wearing no light plate. GetPetShowEquipIdWithPetId returning 0 for the
        /// light slot is treated the same way.
        /// </summary>
        const int nullLightID = 0;
        public static bool IsNullLight(int id)
        {
            return id == nullLightID;
        }
        public static bool IsSelected(int id)
        {
            return selectedID == id;
        }
        /// <summary>
        /// Sets selectedID and sends the button-status event before classifying the id, so buttons
        /// refresh even for ids missing from config. The null light goes to the light slot without
        /// a config lookup. Other ids go to the stage or light slot by their config type, and any
        /// other type only changes selectedID.
        /// </summary>
        public static void RefreshSelected(int resource_id)
        {
            selectedID = resource_id;
            EventManager.instance.SendEvent(GameEvent.RefreshPanelBtnStatus);
            if (IsNullLight(resource_id))
            {
                curSelectLightId = resource_id;
                return;
            }
            var conf = ResourcesConfCfg.GetData(resource_id);
            if (conf == null)
            {
                return;
            }
            if (conf.Unity_ResourcesType == Unity_ResourcesType.Stage)
            {
                curSelectStageId = resource_id;
                return;
            }
            if (conf.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
            {
                curSelectLightId = resource_id;
                return;
            }
        }
        /// <summary>
        /// Runs when a tab is turned on and resolves both the stage and the light choice against
        /// what the pet shows. The active tab's type is resolved last, so its RefreshSelected call
        /// normally leaves selectedID on that tab's item. On the stage tab, for example, the light
        /// is resolved first and then the stage, so selectedID ends as the stage id.
        /// </summary>
        void SetDefaultID(bool isStage)
        {
            curSelectdIsStage = isStage;
            var curPetBackpack = PlayerData.Instance.GetInUsePet();
            if (curPetBackpack == null)
            {
                DebugLogger.LogError("SetDefaultID 刷新数据异常，找不到正在展示的宠物");
                return;
            }

            //当前宠物展示的道具
            var curPetShowStageResId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.Stage);
            var curPetShowLightResId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.LightPlate);
            if (isStage)
            {
                //切换舞台，默认选择规则，舞台参加和灯牌互不干扰
                setDefaultLight(curPetShowStageResId, curPetShowLightResId);
                setDefaultStage(curPetShowStageResId, curPetShowLightResId);
            }
            else
            {
                //先刷出舞台
                setDefaultStage(curPetShowStageResId, curPetShowLightResId);
                setDefaultLight(curPetShowStageResId, curPetShowLightResId);
            }
        }
        /// <summary>
        /// Keeps the current stage choice if it equals the shown stage, is in the prop backpack, or
        /// is the default stage. Otherwise it falls back to the shown stage. Right after
        /// PrepareData the first test always holds, because curSelectStageId was just set to the
        /// shown id.
        /// </summary>
        void setDefaultStage(int curPetShowStageResId, int curPetShowLightResId)
        {
            //优先当前已经选择的
            if (curSelectStageId == curPetShowStageResId || PlayerData.Instance.isInProBackPack(curSelectStageId) || curSelectStageId == GameConfig.defaultStageID)
            {
                RefreshSelected(curSelectStageId);
                return;
            }

            //没在使用，就用展示的
            var resConf = ResourcesConfCfg.GetData(curPetShowStageResId);
            if (resConf == null)
            {
                return;
            }
            RefreshSelected(resConf.Id);

            // On the light tab no stage item is clicked, so the model is given the fallback stage
            // here to match the selection.
            if (!curSelectdIsStage)
            {
                //穿上界面中的舞台道具，将模型换上防止穿帮
                var conf = ResourcesConfCfg.GetData(resConf.Id);
                if (conf == null)
                {
                    return;
                }
                CharacterManager.Instance.CreateEquipment(conf);
            }
        }
        /// <summary>
        /// Has three cases. If the current light choice equals the shown one or is owned, it is
        /// kept, and the empty plate is reapplied when it is the null light. Otherwise, if the pet
        /// wears a plate, that plate is selected and, on the stage tab, put on the model. Otherwise
        /// the choice becomes the null light and the plate is cleared, and selectedID is not
        /// touched.
        /// </summary>
        void setDefaultLight(int curPetShowStageResId, int curPetShowLightResId)
        {
            //有没穿灯牌
            var hasLight = curPetShowLightResId != 0;
            // When both ids are 0, this first test holds, so the null light stays selected.
            if (curSelectLightId == curPetShowLightResId || PlayerData.Instance.isInProBackPack(curSelectLightId))
            {
                RefreshSelected(curSelectLightId);
                if (IsNullLight(curSelectLightId))
                {
                    CharacterManager.Instance.SetEmptyLightPlate();
                }
            }
            else if (hasLight)
            {
                //优先展示穿戴的
                var resConf = ResourcesConfCfg.GetData(curPetShowLightResId);
                if (resConf == null)
                {
                    return;
                }
                RefreshSelected(resConf.Id);
                if (curSelectdIsStage)
                {
                    var conf = ResourcesConfCfg.GetData(resConf.Id);
                    if (conf == null)
                    {
                        return;
                    }
                    CharacterManager.Instance.CreateEquipment(conf);
                }
            }
            else
            {
                curSelectLightId = nullLightID;
                CharacterManager.Instance.SetEmptyLightPlate();
            }
        }

        /// <summary>
        /// Decides buy versus save for selectedID. For the null light, save is enabled only when
        /// the pet has a light plate equipped, since saving then removes it. An item already on the
        /// pet shows a disabled save button with the display-state title. Any other item shows buy
        /// if it is not owned and save if it is, and the default stage always counts as owned.
        /// </summary>
        void RefreshPanelBtnStatus(List<object> data)
        {
            var curPetBackpack = PlayerData.Instance.GetInUsePet();
            if (curPetBackpack == null)
            {
                DebugLogger.LogError("RefreshMode 刷新数据异常，找不到对应展示的宠物");
                return;
            }
            if (IsNullLight(selectedID))
            {
                var isOwn = PlayerData.Instance.isContainsEquipInPetBackPack(curPetBackpack, Unity_ResourcesType.LightPlate);
                buyBtn.gameObject.SetActive(false);
                saveBtn.gameObject.SetActive(true);

                saveBtn.interactable = isOwn;
                // Disabled state uses the display-state title, the same text shown for items
                // already on the pet.
                allow_saveBtn_title.text = isOwn ? "保存" : "展示中";
                StatusUtils.isCanButtonClick(isOwn, allow_saveBtn_title);
            }
            else
            {
                if (PlayerData.Instance.isInPetBackPack(curPetBackpack, selectedID))
                {
                    buyBtn.gameObject.SetActive(false);
                    saveBtn.gameObject.SetActive(true);
                    saveBtn.interactable = false;
                    allow_saveBtn_title.text = "展示中";
                    StatusUtils.isCanButtonClick(false, allow_saveBtn_title);
                }
                else
                {
                    // Example: a shop-only stage gives notInBag true, so buy shows and save hides.
                    // The default stage is forced to false, so save shows.
                    bool notInBag = !PlayerData.Instance.isInProBackPack(selectedID);
                    if (selectedID == GameConfig.defaultStageID)
                    {
                        notInBag = false;
                    }
                    buyBtn.gameObject.SetActive(notInBag);
                    saveBtn.gameObject.SetActive(!notInBag);

                    saveBtn.interactable = true;
                    allow_saveBtn_title.text = "保存";
                    StatusUtils.isCanButtonClick(true, allow_saveBtn_title);
                }
            }
        }

        /// <summary>
        /// Logs the click and blocks when the weekly allowance is below 1. It then compares the
        /// study-coin count with conf.Price. Enough coins opens the buy dialog; too few shows a tip
        /// and logs action 2.
        /// </summary>
        void OnClickBuyBtn()
        {
            AudioManager.Instance.PlayCommonAudio("btn_click");
            var shopLog = new LogInfo()
            {
                eventtype = "pet_equipment_click_purchase",
            };
            LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, shopLog);
            if (PlayerData.Instance.allow_buy_time < 1)
            {
                TipsPanel.Instance.ShowTips("本周购买次数已经用完！", 1f, true);
                return;
            }
            var conf = ResourcesConfCfg.GetData(selectedID);
            if (conf == null)
            {
                return;
            }
            //学习币是否足够
            if (PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin) >= conf.Price)
            {
                OpenTips(TipsConfig.Tips_Buy);
                // tips_yes is shared with the quit dialog, so earlier handlers are cleared;
                // otherwise one press would also run a stale quit or buy handler.
                tips_yes.onClick.RemoveAllListeners();
                tips_yes.onClick.AddListener(() =>
                {
                    DebugLogger.LogError("购买");
                    // selectedID is read when yes is pressed, not when the dialog opened.
                    ShopNet.PersonalBuy_cs(selectedID);
                    CloseTips(true, (int)TipsClick.TipsClick_Buy);
                }
                );
            }
            else
            {
                TipsPanel.Instance.ShowTips("学习币不足", 1f, false);
                var confirmLog = new LogInfo()
                {
                    eventtype = "pet_equipment_click_confirm_purchase",
                    action = 2,
                    pet_id = PlayerData.Instance.GetInUsePet().pet_id,
                    resources_id = selectedID
                };
                LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, confirmLog);
            }
        }
        /// <summary>
        /// With the null light selected, only an unload request for the light slot is sent.
        /// Otherwise the stage and, if it has a positive id, the light go out in one equip request.
        /// If the current light is the null light, an unload request follows the equip request.
        /// </summary>
        void OnClickSaveBtn()
        {
            AudioManager.Instance.PlayCommonAudio("btn_click");
            var curPetBackpack = PlayerData.Instance.GetInUsePet();
            if (IsNullLight(selectedID))
            {
                ShopNet.UnloadEquip_cs(curPetBackpack.pet_id, (int)Unity_ResourcesType.LightPlate);
            }
            else
            {
                var resource_infoList = new List<ResourceInfo>();
                var stageInfo = new ResourceInfo()
                {
                    resource_id = curSelectStageId,
                    resource_type = (int)Unity_ResourcesType.Stage,
                };
                resource_infoList.Add(stageInfo);
                var log = new LogInfo()
                {
                    eventtype = "pet_equipment_click_save",
                    stage_id = curSelectStageId,
                    light_id = curSelectLightId,
                };
                // Ids of 0 or below are left out. 0 is handled by the unload below, and -1 means
                // no light was chosen, so neither request touches the light.
                if (curSelectLightId > 0)
                {
                    ResourceInfo resourceInfo = new ResourceInfo
                    {
                        resource_id = curSelectLightId,
                        resource_type = (int)Unity_ResourcesType.LightPlate,
                    };
                    resource_infoList.Add(resourceInfo);
                }
                LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, log);
                PetCultivateNet.AttributeEquip_cs(curPetBackpack.pet_id, resource_infoList);
                if (IsNullLight(curSelectLightId))
                {
                    ShopNet.UnloadEquip_cs(curPetBackpack.pet_id, (int)Unity_ResourcesType.LightPlate);
                }
            }
        }
        /// <summary>
        /// data is unused, and OnEnable passes null. The coin text is capped, so 123456 coins
        /// display as 99999. The tip image hides when the weekly allowance is 0.
        /// </summary>
        void RefreshShopInfo(List<object> data)
        {
            studyCoinText.text = $"{Math.Min(PlayerData.Instance.GetResCountByType(Unity_ResourcesType.StudyCoin), 99999)}";
            allow_buy_time.text = $"本周可购买{PlayerData.Instance.allow_buy_time}次";
            allow_buy_tipimage.gameObject.SetActive(PlayerData.Instance.allow_buy_time != 0);
        }
        /// <summary>
        /// Start calls this, so these listeners are added once per component. The toggles react
        /// only to being turned on: they recompute defaults, then reload the scroll with that tab's
        /// list.
        /// </summary>
        void RegisterUI()
        {
            stageToggle.onValueChanged += (bo) =>
            {
                if (bo)
                {
                    SetDefaultID(true);
                    loopScroll.RefreshList(stageList);
                }
            };

            lightToggle.onValueChanged += (bo) =>
            {
                if (bo)
                {
                    SetDefaultID(false);
                    loopScroll.RefreshList(lightList);
                }
            };
            buyBtn.onClick.AddListener(OnClickBuyBtn);
            saveBtn.onClick.AddListener(OnClickSaveBtn);

            // UnityAction takes no arguments, so this binds the parameterless CloseTips. It closes
            // without logging.
            tips_no.onClick.AddListener(CloseTips);
        }
        /// <summary>
        /// Only sets texts and shows the dialog. The caller attaches the yes handler afterwards.
        /// </summary>
        void OpenTips(TipsConfig tips_type)
        {
            switch (tips_type)
            {
                case TipsConfig.Tips_Buy:
                    tip_content.text = "确定购买吗？";
                    tips_no_title.text = "取消";
                    tips_yes_title.text = "确定";
                    break;
                case TipsConfig.Tips_Save:
                    tip_content.text = "是否保存当前装扮？";
                    tips_no_title.text = "不保存";
                    tips_yes_title.text = "保存";
                    break;
                case TipsConfig.Tips_Quit:
                    tip_content.text = "是否要退出当前装扮？";
                    tips_no_title.text = "取消";
                    tips_yes_title.text = "确定";
                    break;

                default:
                    break;
            }
            tips.SetActive(true);
        }
        void CloseTips()
        {
            AudioManager.Instance.PlayCommonAudio("btn_click");
            tips.SetActive(false);
        }
        /// <summary>
        /// Logs per dialog type, then hides the dialog. For a buy, action is 0 when selectedID is
        /// the current light, 1 when it is the current stage, -1 otherwise, and 3 when not
        /// confirmed. For a save it is 0 when confirmed and 1 otherwise. A closeType of -1 only
        /// hides the dialog.
        /// </summary>
        void CloseTips(bool sureClick = false, int closeType = -1)
        {
            AudioManager.Instance.PlayCommonAudio("btn_click");
            //购买弹窗
            if (closeType == (int)TipsClick.TipsClick_Buy)
            {
                var log = new LogInfo()
                {
                    eventtype = "pet_equipment_click_confirm_purchase",
                };
                int action = -1;
                if (sureClick)
                {
                    if (selectedID == curSelectLightId)
                    {
                        action = 0;
                    }
                    else if (selectedID == curSelectStageId)
                    {
                        action = 1;
                    }
                    else
                    {
                        action = -1;
                    }
                }
                else
                {
                    action = 3;
                }

                log.action = sureClick ? action : 3;
                log.pet_id = selectedID;
                log.resources_id = selectedID;
                LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, log);
            }
            else if (closeType == (int)TipsClick.TipsClick_Save)
            {
                var log = new LogInfo()
                {
                    eventtype = "pet_equipment_click_confirm_save",
                };
                log.action = sureClick ? 0 : 1;
                LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, log);
            }
            tips.SetActive(false);
        }

        /// <summary>
        /// Rebuilds both lists from scratch and resets both tab choices to the pet's shown
        /// equipment. Call order sets list order and precedence, because each step skips ids
        /// already cached. If no pet is in use, both lists stay empty.
        /// </summary>
        void PrepareData()
        {
            lightList.Clear();
            stageList.Clear();
            cacheShopResourList.Clear();
            var curPetBackpack = PlayerData.Instance.GetInUsePet();
            if (curPetBackpack == null)
            {
                DebugLogger.LogError("RefreshMode 刷新数据异常，找不到对应正在展示的宠物");
                return;
            }
            curSelectStageId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.Stage);
            curSelectLightId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.LightPlate);
            if (curSelectLightId == 0)
            {
                CharacterManager.Instance.SetEmptyLightPlate();
            }

            AddDefaultStage(curPetBackpack);
            AddCurPetEquipBack(curPetBackpack);
            AddcurPetProBackPack(curPetBackpack);
            AddShopResource();

            // Added last at index 0, so the empty entry precedes everything. Example light list:
            // [empty, shown plate, other equipped plates, owned plates, shop plates].
            lightList.Insert(0, new ShopLoopScrollData(new ResourcesConfCfg()));
        }

        /// <summary>
        /// atlas is set only after the load completes. OnEnable refreshes only once atlas is
        /// non-null.
        /// </summary>
        IEnumerator LoadAtlas(string atlasName)
        {
            var handle = YooAssets.LoadAssetAsync<UnityEngine.U2D.SpriteAtlas>(atlasName);
            yield return handle;
            atlas = handle.AssetObject as UnityEngine.U2D.SpriteAtlas;
        }

        /// <summary>
        /// Rebuilds the lists, then re-fires the active tab's toggle. Turning an already-on toggle
        /// off first makes the final assignment a real change, so its handler runs SetDefaultID and
        /// RefreshList.
        /// </summary>
        void OnRefreshShopList(List<object> data)
        {
            PrepareData();
            if (curSelectdIsStage)
            {
                // The other tab is turned off first, so the two tabs are not on at once.
                lightToggle.isOn = false;
                if (stageToggle.isOn)
                {
                    stageToggle.isOn = false;
                }
                stageToggle.isOn = true;
            }
            else
            {
                stageToggle.isOn = false;
                if (lightToggle.isOn)
                {
                    lightToggle.isOn = false;
                }
                lightToggle.isOn = true;
            }
        }

        //退出宠物商店
        void OnQuitGameShopMode(List<object> data)
        {
            //判断是否需要确认将道具存库
            var curPetBackpack = PlayerData.Instance.GetInUsePet();
            //正在使用的
            var curPetShowStageResId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.Stage);
            // A prompt is needed when the chosen stage differs from the shown one and is owned or
            // is the default stage. Example: shown 10 and chosen 12 in the prop backpack prompts;
            // a chosen shop-only stage does not, since it cannot be saved.
            bool shouldShowBackTips_S = false;
            if (
                (curPetShowStageResId != curSelectStageId &&
                PlayerData.Instance.isInProBackPack(curSelectStageId))
                ||
                (curPetShowStageResId != curSelectStageId &&
                curSelectStageId == GameConfig.defaultStageID)
                )
            {
                shouldShowBackTips_S = true;
            }

            // Same test for the light slot, where switching to the null light also counts as a
            // change worth saving.
            bool shouldShowBackTips_L = false;
            var curPetShowLightResId = PlayerData.Instance.GetPetShowEquipIdWithPetId(curPetBackpack.pet_id, (int)Unity_ResourcesType.LightPlate);
            if (
                (curPetShowLightResId != curSelectLightId &&
                PlayerData.Instance.isInProBackPack(curSelectLightId))
                ||
                (curPetShowLightResId != curSelectLightId &&
                IsNullLight(curSelectLightId))
                )
            {
                shouldShowBackTips_L = true;
            }

            //回调
            var actionCallBack = (Action)data[0];
            // Pressing no runs only the parameterless CloseTips, so the callback is skipped and
            // the panel stays open.
            if (shouldShowBackTips_S || shouldShowBackTips_L)
            {
                OpenTips(TipsConfig.Tips_Quit);
                tips_yes.onClick.RemoveAllListeners();
                tips_yes.onClick.AddListener(
                    () =>
                        {
                            Debug.LogWarning("退出");
                            CloseTips(true, (int)TipsClick.TipsClick_Save);
                            actionCallBack();
                        }
                    );
            }
            else
            {
                Debug.LogWarning("直接退出");
                // Hides any open dialog without logging before leaving.
                CloseTips(false, -1);
                actionCallBack();
            }
        }

        /// <summary>
        /// The order matters: listeners are registered, personal info is requested, and the atlas
        /// load and one frame are awaited before the mall list is requested. The first OnEnable
        /// runs before this with atlas null, so the lists are built later through RefreshShopList.
        /// </summary>
        IEnumerator Start()
        {
            RegisterUI();
            ShopNet.PersonalInfo_cs();
            yield return StartCoroutine(LoadAtlas("Shop"));
            yield return new WaitForEndOfFrame();
            ShopNet.MallsList_cs();
            var log = new LogInfo
            {
                eventtype = "pet_equipment_show"
            };
            LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Show, log);
        }
        /// <summary>
        /// On later enables, with the atlas already loaded, the coin info and lists are refreshed
        /// directly without waiting for events.
        /// </summary>
        void OnEnable()
        {
            EventManager.instance.AddEvent(GameEvent.RefreshShopList, OnRefreshShopList);
            EventManager.instance.AddEvent(GameEvent.BackModeAction, OnQuitGameShopMode);
            EventManager.instance.AddEvent(GameEvent.RefreshShopInfo, RefreshShopInfo);
            EventManager.instance.AddEvent(GameEvent.RefreshPanelBtnStatus, RefreshPanelBtnStatus);
            if (atlas != null)
            {
                RefreshShopInfo(null);
                OnRefreshShopList(null);
            }
        }

        /// <summary>
        /// The static selection is reset, so the next opening starts from the pet's shown
        /// equipment. All four handlers are unsubscribed to match OnEnable.
        /// </summary>
        void OnDisable()
        {
            curSelectStageId = curSelectLightId = -1;
            curSelectdIsStage = true;
            selectedID = -1;
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshShopList, OnRefreshShopList);
            EventManager.instance.RemoveEventFunc(GameEvent.BackModeAction, OnQuitGameShopMode);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshShopInfo, RefreshShopInfo);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshPanelBtnStatus, RefreshPanelBtnStatus);
        }

        /// <summary>
        /// 添加 默认舞台
        /// </summary>
        /// <param name="curPetBackpack"></param>
        void AddDefaultStage(PetBackpack curPetBackpack)
        {
            // The entry is skipped if the default stage id has no config. PrepareData clears the
            // cache first, so the Contains check normally passes.
            var conf = ResourcesConfCfg.GetData(GameConfig.defaultStageID);
            if (conf == null)
            {
                return;
            }

            if (cacheShopResourList.Contains(GameConfig.defaultStageID))
            {
                return;
            }

            stageList.Insert(0, new ShopLoopScrollData(conf));

            //标记已添加
            cacheShopResourList.Add(GameConfig.defaultStageID);
        }
        /// <summary>
        /// 添加 伙伴穿戴中的商品
        /// </summary>
        /// <param name="curPetBackpack"></param>
        void AddCurPetEquipBack(PetBackpack curPetBackpack)
        {
            // Shown items go to the front; others are appended. A shown stage goes to index 1, so
            // it stays after the default stage at index 0.
            List<EqInfo> eq_info = curPetBackpack.eq_info;
            for (int index = 0; index < eq_info.Count; index++)
            {
                var eqConf = eq_info[index];
                var conf = ResourcesConfCfg.GetData(eqConf.resource_id);
                if (conf == null)
                {
                    continue;
                }
                if (cacheShopResourList.Contains(eqConf.resource_id))
                {
                    continue;
                }
                if (conf.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
                {
                    var newData = new ShopLoopScrollData(conf);
                    if (eqConf.is_show == 1)
                    {
                        lightList.Insert(0, newData);
                    }
                    else
                    {
                        lightList.Add(newData);
                    }

                    //标记已添加
                    cacheShopResourList.Add(eqConf.resource_id);
                }
                else if (conf.Unity_ResourcesType == Unity_ResourcesType.Stage)
                {
                    var newData = new ShopLoopScrollData(conf);
                    if (eqConf.is_show == 1)
                    {
                        stageList.Insert(1, newData);
                    }
                    else
                    {
                        stageList.Add(newData);
                    }
                    //标记已添加
                    cacheShopResourList.Add(eqConf.resource_id);
                }
            }

        }
        /// <summary>
        /// 添加 背包的商品
        /// </summary>
        /// <param name="curPetBackpack"></param>
        void AddcurPetProBackPack(PetBackpack curPetBackpack)
        {
            //所有用户的道具背包
            //判断剔除是伙伴穿戴中的道具
            var prop_backpack = PlayerData.Instance.prop_backpack;
            // Covers owned props not on the pet. Ids already listed or on the pet are skipped, and
            // unknown config ids and other resource types are ignored.
            for (int index = 0; index < prop_backpack.Count; index++)
            {
                //背包里的资源
                var propConf = prop_backpack[index];
                var conf = ResourcesConfCfg.GetData(propConf.resource_id);
                if (cacheShopResourList.Contains(propConf.resource_id) || conf == null)
                {
                    continue;
                }
                if (conf.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
                {
                    var newData = new ShopLoopScrollData(conf);
                    if (!PlayerData.Instance.isInPetBackPack(curPetBackpack, propConf.resource_id))
                    {
                        lightList.Add(newData);
                        //标记已添加
                        cacheShopResourList.Add(propConf.resource_id);
                    }
                }
                else if (conf.Unity_ResourcesType == Unity_ResourcesType.Stage)
                {
                    var newData = new ShopLoopScrollData(conf);
                    if (!PlayerData.Instance.isInPetBackPack(curPetBackpack, propConf.resource_id))
                    {
                        stageList.Add(newData);
                        //标记已添加
                        cacheShopResourList.Add(propConf.resource_id);
                    }
                }
            }
        }

        /// <summary>
        /// 添加 商城的商品
        /// </summary>
        void AddShopResource()
        {
            // Shop items come last, so owned or equipped copies keep their earlier positions.
            // Other resource types fall to the default case and are ignored.
            var shopList = PlayerData.Instance.shopList;
            for (int index = 0; index < shopList.Count; index++)
            {
                var Shopitem = shopList[index];

                var conf = ResourcesConfCfg.GetData(Shopitem.resource_id);
                if (conf == null)
                {
                    continue;
                }
                if (cacheShopResourList.Contains(Shopitem.resource_id))
                {
                    continue;
                }
                switch (conf.Unity_ResourcesType)
                {
                    case Unity_ResourcesType.LightPlate:
                        if (isAlreadyInStageOrLightCaheList(conf.Id, Unity_ResourcesType.LightPlate))
                        {
                            // continue inside the switch moves on to the next shop item in the for
                            // loop.
                            continue;
                        }
                        lightList.Add(new ShopLoopScrollData(conf));
                        cacheShopResourList.Add(Shopitem.resource_id);
                        break;
                    case Unity_ResourcesType.Stage:
                        if (isAlreadyInStageOrLightCaheList(conf.Id, Unity_ResourcesType.Stage))
                        {
                            continue;
                        }
                        stageList.Add(new ShopLoopScrollData(conf));
                        cacheShopResourList.Add(Shopitem.resource_id);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 舞台或灯牌在已经缓存到舞台或灯牌中 牵扯到与服务器的信息
        /// </summary>
        bool isAlreadyInStageOrLightCaheList(int resouceId, Unity_ResourcesType resourcesType)
        {
            // Linear scan of the matching list by conf.Id. Any other resource type returns false.
            bool containByResouceId = false;
            if (resourcesType == Unity_ResourcesType.Stage)
            {
                foreach (var item in stageList)
                {
                    if (item.conf.Id == resouceId)
                    {
                        containByResouceId = true;
                        break;
                    }
                }
            }
            else if (resourcesType == Unity_ResourcesType.LightPlate)
            {
                foreach (var item in lightList)
                {
                    if (item.conf.Id == resouceId)
                    {
                        containByResouceId = true;
                        break;
                    }
                }
            }
            return containByResouceId;
        }
    }
}
