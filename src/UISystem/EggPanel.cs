/*
 * Drives the egg screen: it lists waiting eggs in a scroll, shows the incubating or hatchable egg
 * large, and offers incubate, accelerate, combine and break actions. ResetPanel rebuilds
 * everything in order: it loads the sprite atlas and fills the shared static sprite cache, sorts
 * the backpack into the incubating slot and the waiting list, then InitPanel picks the current egg
 * and broadcasts OnSelectEggScrollItem. That event drives RefreshEggInfo, which sets the progress
 * bar, buttons and scene egg. Static fields (selected egg id, breaking flag, combine-transition
 * flag, sprites) are shared with EggScrollItem and any other caller. Accelerate presses are
 * counted locally and sent to the server in one request on release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Protocol;
using UniFramework.Event;
using StaticConfig;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using YooAsset;
using BeforeClassGame.Interaction.bean;
using static GameConfig;

namespace UISystem
{
    public class EggPanel : PanelBase
    {
        /// <summary>
        /// Lower bound for the scroll length; PrepareData pads the waiting list with empty entries
        /// up to this size.
        /// </summary>
        public int minItemCount = 6;
        private List<EggLoopScrollData> eggDataList = new List<EggLoopScrollData>();

        /// <summary>
        /// True from a successful combine request until the CLoseEggCompound or
        /// ClearAllResourceNotice event clears it; while set, backpack polling is skipped and
        /// CheckIncubation reports false.
        /// </summary>
        public static bool combinTransing = false;

        [Header("left")]
        public GameObject leftPart;
        private const string progressTextFormat = "{0}/{1}";
        public TMP_Text progressText;
        public TMP_Text progressInfoText;
        public GameObject pureGreenMask;
        public GameObject pureGreen;
        public GameObject gradualChange;

        [Header("right")]
        public CommonButton accelerateBtn;
        public TMP_Text accelerateText;
        public TMP_Text accelerateBtnText;
        public Button incubationBtn;
        public TMP_Text incubationBtnText;
        public Button combinedBtn;
        public TMP_Text combinedText;
        public TMP_Text combinedBtnText;


        /// <summary>
        /// Seconds of real time between backpack polls run from Update.
        /// </summary>
        private const float interval = 30;
        private float nextT;

        /// <summary>
        /// Set by a combine click; while it stays false, each ResetPanel schedules the compound
        /// guide tip.
        /// </summary>
        private bool needRefreshTipUI;

        [Space]
        public EggScrollItem ingEgg;
        public EggLoopScroll scroll;

        private EggBackpack curEggData;
        private int eggCount = 0;

        /// <summary>
        /// Minimum seconds between accelerate steps while the button is held; also reused as the
        /// delay before guide tip updates.
        /// </summary>
        private const float accleratingInterval = 0.2f;
        private float acclerateNextTime;
        /// <summary>
        /// Accelerate presses counted locally but not yet sent; AccelerateBtnOnPointerUp sends them
        /// as one request and resets this to 0.
        /// </summary>
        private int cacheAcclerateNum;
        /// <summary>
        /// True during the one-second lockout after a release; every pointer handler returns early
        /// while it is set.
        /// </summary>
        private bool clickFrozing;

        /// <summary>
        /// 选中的蛋的id
        /// </summary>
        private static int selectedEggID = -1;

        private static bool isBreakingEgg = false;

        /// <summary>
        /// 是否正在开蛋
        /// </summary>
        public static bool IsBreakingEgg() => isBreakingEgg;
        /// <summary>
        /// Sprites keyed by resource config id, rebuilt by PrepareEggImage and read by
        /// EggScrollItem through GetSprite.
        /// </summary>
        private static Dictionary<int, Sprite> spriteDic = new Dictionary<int, Sprite>();


        /// <summary>
        /// 返回是否选中将被孵化蛋
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsSelectedEgg(int id) => selectedEggID == id;

        /// <summary>
        /// 选择选中的蛋
        /// </summary>
        /// <param name="id"></param>
        public static void RefreshSelectedEggID(int id)
        {
            selectedEggID = id;
        }

        private EggBackpack getEggWithEggId(int egg_id)
        {
            // A null or empty backpack yields null, which callers treat as "no egg".
            if (PlayerData.Instance.egg_backpack != null && PlayerData.Instance.egg_backpack.Count > 0)
            {
                for (int i = 0; i < PlayerData.Instance.egg_backpack.Count; i++)
                {
                    if (PlayerData.Instance.egg_backpack[i].egg_id == selectedEggID)
                    {
                        return PlayerData.Instance.egg_backpack[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 蛋模式返回方法
        /// </summary>
        /// <param name="data"></param>
        private void OnBackEggMode(List<object> data)
        {
            if (isBreakingEgg)
            {
                return;
            }
            // The payload's first element must be an Action; it runs only when no egg is being
            // broken.
            var action = (Action)data[0];
            action();
        }

        /// <summary>
        /// The single incubating or hatchable egg, or an entry with isEmpty set when there is none.
        /// </summary>
        EggLoopScrollData ingEggData;

        private float pureGreenMaskX;
        private float pureGreenX;

        /// <summary>
        /// 设置进度和颜色
        /// </summary>
        /// <param name="value"></param>
        private void setProgress(float value)
        {
            // Base positions are read on first use and cached; a value of exactly 0 counts as
            // unread, so it is re-read on each call.
            if (pureGreenMaskX == 0)
            {
                pureGreenMaskX = pureGreenMask.transform.localPosition.x;
            }

            if (pureGreenX == 0)
            {
                pureGreenX = pureGreen.transform.localPosition.x;
            }

            // value is a 0..1 fraction; the mask moves right and the green bar left by the same
            // amount, and the gradient is scaled horizontally. For value 0.4 with a 200-wide rect,
            // both move 80 units in opposite directions.
            pureGreenMask.transform.localPosition = new Vector3(
                pureGreenMaskX + value * pureGreenMask.GetComponent<RectTransform>().rect.width,
                pureGreenMask.transform.localPosition.y, pureGreenMask.transform.localPosition.z);
            pureGreen.transform.localPosition = new Vector3(
                pureGreenX - value * pureGreen.GetComponent<RectTransform>().rect.width, pureGreen.transform.localPosition.y,
                pureGreen.transform.localPosition.z);
            gradualChange.transform.localScale = new Vector3(value, gradualChange.transform.localScale.y,
                gradualChange.transform.localScale.z);
        }

        /// <summary>
        /// 刷新蛋数据
        /// </summary>
        /// <param name="eggData"></param>
        private void RefreshEggInfo(EggBackpack eggData)
        {
            // Cached so RefreshEggInfoEvent and the accelerate steps can read the same egg later.
            curEggData = eggData;
            leftPart.SetActive(eggData != null);
            if (eggData == null)
            {
                accelerateBtn.gameObject.SetActive(false);
                incubationBtn.gameObject.SetActive(false);
                return;
            }

            var state = PlayerData.ConversionEggState(eggData.status);
            switch (state)
            {
                case PlayerData.EggState.egg:
                    progressInfoText.text = "待孵化";
                    setProgress(0);
                    progressText.text = string.Format(progressTextFormat, 0, eggData.hatch_condition_day);
                    break;
                case PlayerData.EggState.ing:
                    progressInfoText.text = "孵化中";
                    // Leftover hours count as one more day. Example: condition 5 days, hatch_day
                    // 2, hatch_hour 3 gives extraDay 1 and passedDays 2, so the bar shows 0.4.
                    int extraDay = eggData.hatch_hour > 0 ? 1 : 0;
                    int passedDays = eggData.hatch_condition_day - (eggData.hatch_day + extraDay);
                    setProgress((float)passedDays / eggData.hatch_condition_day);
                    progressText.text = eggData.hatch_title;
                    break;
                case PlayerData.EggState.Hatchable:
                    progressInfoText.text = "孵化成功";
                    setProgress(1);
                    progressText.text = "";
                    break;
            }

            bool showAcceleratingBtn = (state == PlayerData.EggState.ing);
            bool showIncubationBtn = (state == PlayerData.EggState.egg);
            accelerateBtn.gameObject.SetActive(showAcceleratingBtn);
            incubationBtn.gameObject.SetActive(showIncubationBtn);

            if (showIncubationBtn)
            {
                // Incubating is blocked while the hatch limit is reached or another egg is
                // incubating; OnClickIncubationBtn repeats these checks to show the reason.
                if (PlayerData.Instance.hatch_limit || PlayerData.Instance.eggsIng)
                {
                    incubationBtn.interactable = false;
                    //变灰色
                    StatusUtils.isCanButtonClick(false, incubationBtnText);
                }
                else
                {
                    incubationBtn.interactable = true;
                    StatusUtils.isCanButtonClick(true, incubationBtnText);
                }
            }


            // The keys must already be in spriteDic; GetSprite uses the dictionary indexer, which
            // throws KeyNotFoundException for a missing id.
            MonoSinglton<CharacterManager>.Instance.CreateEgg(GetSprite(eggData.background_color_id),
                GetSprite(eggData.arabesques_id), state);
            // Scene egg mode is on exactly when some egg id is selected.
            MonoSinglton<CharacterManager>.Instance.RefreshSceneEggMode(!(selectedEggID == -1));
        }

        private void InitPanel()
        {
            accelerateBtnText.text = String.Format("x{0}", accelerateNeed);
            combinedBtnText.text = String.Format("x{0}", eggCompoundNeed);
            EggBackpack curData = null;
            // With no selection the incubating egg becomes current; otherwise the selected egg is
            // looked up in the backpack.
            if (!ingEggData.isEmpty && selectedEggID == -1)
            {
                curData = ingEggData.eggData;
            }
            else
            {
                curData = getEggWithEggId(selectedEggID);
            }

            // The current egg's id becomes the selection; when none was found, the selection is
            // kept as it was.
            RefreshSelectedEggID(curData != null ? curData.egg_id : selectedEggID);


            ingEgg.SetStaticBigOne();
            ingEgg.RefreshEggScrollItem(ingEggData);

            LogInfo logInfo = new LogInfo();
            logInfo.eventtype = "pet_egg_show";
            // Log state is 0 while incubating, then 1 when waiting to break, 2 when holding eggs,
            // and 4 otherwise, checked in that order.
            int state = 4;
            if (PlayerData.Instance.eggsIng)
            {
                state = 0;
            }
            else if (PlayerData.Instance.eggWaitBreak)
            {
                state = 1;
            }
            else if (PlayerData.Instance.haveEgg)
            {
                state = 2;
            }

            logInfo.state = state;
            MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Show,
                logInfo);

            // Counts real eggs only, ignoring padding; the scroll is rebuilt only when that count
            // changes. OnEnable sets eggCount to -1, so the first pass always rebuilds.
            int c = 0;
            foreach (var eggData in eggDataList)
            {
                if (!eggData.isEmpty)
                {
                    c++;
                }
            }
            
            if (eggCount != c)
            {
                eggCount = c;
                scroll.RefreshList(eggDataList);
            }
            
            

            // The false flag tells OnSelectEggScrollItem that no item was clicked, so the incubate
            // guide step is not removed.
            EventManager.instance.SendEvent(GameEvent.OnSelectEggScrollItem, new List<object>(2) { curData, false });
        }

        private void AddSpriteDic(SpriteAtlas atlas, int id)
        {
            // Only sprites the atlas really has are stored; a missing name leaves the id absent
            // from the cache.
            var data = ResourcesConfCfg.GetData(id);
            var sprite = atlas.GetSprite(data.Unity_egg_image);
            if (sprite)
            {
                spriteDic[id] = sprite;
            }
        }

        public new static Sprite GetSprite(int id)
        {
            return spriteDic[id];
        }

        private SpriteAtlas atlas;

        private IEnumerator PrepareEggImage(string atlasName)
        {
            // The atlas loads once per panel instance and is reused on later resets.
            if (atlas == null)
            {
                var handle = YooAssets.LoadAssetAsync<SpriteAtlas>(atlasName);
                yield return handle;
                atlas = handle.AssetObject as SpriteAtlas;
            }

            // The cache is rebuilt on every reset so it covers each egg now in the backpack.
            spriteDic.Clear();
            if (PlayerData.Instance.haveEgg)
            {
                foreach (var eggData in PlayerData.Instance.egg_backpack)
                {
                    AddSpriteDic(atlas, eggData.background_color_id);
                    AddSpriteDic(atlas, eggData.arabesques_id);
                }
            }
        }
        
        IEnumerator ReferGuidTip(Guide guide, GuideLocalStep localStep)
        {
            yield return new WaitForSeconds(accleratingInterval);    
            refreshTipUI(guide, localStep);
         
        }
        IEnumerator DelayRemoveLocalStep(Guide guide, GuideLocalStep localStep)
        {
            yield return new WaitForSeconds(accleratingInterval);    
            RemoveLocalStepGuide(guide, localStep); 
        }
        
        private void PrepareData()
        {

            // Reset on every pass so eggs that have left the backpack do not linger.
            ingEggData = new EggLoopScrollData()
                {isEmpty = true};
            eggDataList.Clear();
            
            //当选中的egg在刷新数据后已经从背包中移除,此时需要回到场景view模式中
            if (selectedEggID != -1 && getEggWithEggId(selectedEggID) == null)
            {
                RefreshSelectedEggID(-1);
                MonoSinglton<CharacterManager>.Instance.RefreshSceneEggMode(!(selectedEggID == -1));
            }
            
            var data = PlayerData.Instance.egg_backpack;
            // Only the first incubating or hatchable egg fills the big slot; waiting eggs go to
            // the scroll list in backpack order.
            for (int i = 0; i < data.Count; i++)
            {
                if (PlayerData.ConversionEggState(data[i].status) == PlayerData.EggState.ing || 
                    PlayerData.ConversionEggState(data[i].status) == PlayerData.EggState.Hatchable)
                {
                    if (ingEggData.isEmpty)
                    {
                        ingEggData = new EggLoopScrollData(data[i]);
                    }
                }
                else if (PlayerData.ConversionEggState(data[i].status) == PlayerData.EggState.egg)
                {
                    eggDataList.Add(new EggLoopScrollData(data[i]));
                }
            }

            // Pads while the count is at most minItemCount. Example: 2 waiting eggs and
            // minItemCount 6 add empties for i = 2..6, giving 7 items.
            for (int i = eggDataList.Count; i <= minItemCount; i++)
            {
                eggDataList.Add(new EggLoopScrollData() {isEmpty = true});
            }
        }
        
        private IEnumerator ResetPanel()
        {
            MonoSinglton<CharacterManager>.Instance.RefreshSceneEggMode(!(selectedEggID == -1));
            // Sprites must be loaded before PrepareData and InitPanel, because InitPanel refreshes
            // items and broadcasts the selection, and both read GetSprite.
            yield return StartCoroutine(PrepareEggImage("Egg"));
            PrepareData();
            InitPanel();
            if (!needRefreshTipUI)
            {
                StartCoroutine(ReferGuidTip(Guide.EggCompound, GuideLocalStep.Local_SecondStep)); 
            }       
        }

        /// <summary>
        /// 物体选中方法
        /// </summary>
        /// <param name="data"></param>
        private void OnSelectEggScrollItem(List<object> data)
        {
            var eggData = (EggBackpack)data[0];
            // A true second element comes from a click on a scroll item; it removes the incubate
            // guide's second step after a short delay.
            if (data.Count > 1 && (bool)data[1])
            {
                StartCoroutine(DelayRemoveLocalStep(Guide.EggIncubate, GuideLocalStep.Local_SecondStep));
            }
            RefreshEggInfo(eggData);

            // Any earlier TapEgg handler is dropped first, so at most one handler is registered,
            // and only while a hatchable egg is selected.
            EventManager.instance.RemoveEventDirectly(GameEvent.TapEgg);
            if (eggData != null && PlayerData.ConversionEggState(eggData.status) == PlayerData.EggState.Hatchable)
            {
                EventManager.instance.AddEvent(GameEvent.TapEgg, (List<object> d) =>
                {
                    if (isBreakingEgg)
                    {
                        TipsPanel.Instance.ShowTips("请等待，正在开蛋中...", 1);
                        return;
                    }

                    // Taps are ignored while the pet tips panel is open.
                    if (MonoSinglton<UIManager>.Instance.GetPanel(UIManager.PanelType.PetTips)!=null)
                    {
                        return;
                    }
                    // Breaking sets the static flag and disables the combine button until the
                    // EggBreak_cs callback clears both.
                    isBreakingEgg = true;
                    combinedBtn.interactable = false;
                    //变灰色
                    StatusUtils.isCanButtonClick(false, combinedText);
                    LogInfo logInfo = new LogInfo();
                    logInfo.eventtype = "pet_egg_click_pet_egg";
                    MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,
                        logInfo);

                    EggNet.EggBreak_cs(selectedEggID, (s) =>
                    {
                        isBreakingEgg = false;
                        combinedBtn.interactable = true;
                        StatusUtils.isCanButtonClick(true, combinedText);
                    });
                });
            }
        }


        public void Get_egg_backpack()
        {
            // The next poll is scheduled before the early returns, so polls happen at most once
            // per interval whatever the outcome.
            nextT = Time.realtimeSinceStartup + interval;
            // Polling pauses while accelerate presses are cached but not sent, and while a combine
            // transition runs.
            if (cacheAcclerateNum > 0)
            {
                return;
            }

            if (combinTransing)
            {
                return;
            }

            var data = PlayerData.Instance.egg_backpack;
            if (data != null && data.Count > 0)
            {
                // One backpack request is enough once any egg has reached zero days left, so the
                // loop stops at the first match.
                foreach (var eggData in data)
                {
                    //蛋孵化天数为0，自然到了孵化时间
                    if (eggData.hatch_day == 0)
                    {
                        PetCultivateNet.Backpack_cs();
                        return;
                    }
                }
            }
        }

        private void AccelerateBtnOnPointerDown()
        {
            if (clickFrozing)
            {
                return;
            }

            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
            // Each new press starts a fresh batch of cached accelerate steps.
            cacheAcclerateNum = 0;
            CheckLocalAccelerate();
        }

        private void AccelerateBtnOnPointerHold()
        {
            if (clickFrozing)
            {
                return;
            }

            // Holding adds one step per accleratingInterval; for example, a one-second hold adds
            // about five steps after the first.
            if (Time.realtimeSinceStartup > acclerateNextTime)
            {
                CheckLocalAccelerate();
            }
        }

        private void AccelerateBtnOnPointerUp()
        {
            if (clickFrozing)
            {
                return;
            }

            // All cached steps go out in one request; a log type of 1 marks a batch of more than
            // one step.
            if (cacheAcclerateNum > 0)
            {
                EggNet.BallsAccelerated_cs(selectedEggID, cacheAcclerateNum);
                LogInfo logInfo = new LogInfo();
                logInfo.eventtype = "pet_egg_click_accelerate";
                logInfo.type = cacheAcclerateNum > 1 ? 1 : 0;
                logInfo.result = 0;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,
                    logInfo);
                cacheAcclerateNum = 0;
            }

            // Runs after every release, even when nothing was sent, so the button stays locked for
            // a second.
            StartCoroutine(FrozenAcclerateClickAction());
        }

        private IEnumerator FrozenAcclerateClickAction()
        {
            clickFrozing = true;
            AutoFrozenAcclerateClick();
            yield return new WaitForSeconds(1.0f);
            clickFrozing = false;
            // The button is turned back on only when CurBtnClickStatus returns false.
            if (!accelerateBtn.CurBtnClickStatus())
            {
                accelerateBtn.button.interactable = true;
                //变为可点击状态
                StatusUtils.isCanButtonClick(true, accelerateText);
            }
        }

        /// <summary>
        /// 执行本地的孵化
        /// </summary>
        private void CheckLocalAccelerate()
        {
            // Energy already committed to cached steps is subtracted first. Example: energy 50,
            // accelerateNeed 10 and 4 cached steps leave 10, which allows a fifth step; with 5
            // cached, 0 is left and the shortage tip is shown.
            if (PlayerData.Instance.GetResCountByType(Unity_ResourcesType.Energy) - cacheAcclerateNum * accelerateNeed < accelerateNeed)
            {
                TipsPanel.Instance.ShowTips("能量不足");
                AutoFrozenAcclerateClick();
                LogInfo logInfo = new LogInfo();
                logInfo.eventtype = "pet_egg_click_accelerate";
                logInfo.type = cacheAcclerateNum > 1 ? 1 : 0;
                logInfo.result = 1;
                MonoSinglton<LogManager>.Instance.SendPetLog(LogManager.LogType.LogType_Click,
                    logInfo);
                return;
            }

            // With no whole days left and some hours remaining, one step finishes the egg, so the
            // cache is set to 1 and the button is locked.
            if (curEggData.hatch_day == 0 && curEggData.hatch_hour > 0)
            {
                cacheAcclerateNum = 1;
                AutoFrozenAcclerateClick();
                return;
            }

            // Here only more than one leftover hour counts as an extra day. Example: hatch_day 2
            // and hatch_hour 5 allow 3 steps before the finished message.
            int extraDay = curEggData.hatch_hour > 1 ? 1 : 0;
            if (cacheAcclerateNum >= curEggData.hatch_day + extraDay)
            {
                TipsPanel.Instance.ShowTips("宠物蛋孵化完成");
                progressInfoText.text = "孵化完成";
                AutoFrozenAcclerateClick();
                return;
            }

            cacheAcclerateNum++;
            acclerateNextTime = Time.realtimeSinceStartup + accleratingInterval;
            progressInfoText.text = "孵化中";
            int passedDays = curEggData.hatch_condition_day - (curEggData.hatch_day + extraDay);
            // For example, condition 5, hatch_day 3, hour 0 and 1 cached give passedDays 2, so progress
            // is 3/5.
            setProgress((float)(passedDays + cacheAcclerateNum) / curEggData.hatch_condition_day);
            // Once the steps cover all whole days, the leftover hours are shown; otherwise the
            // remaining days are shown.
            if (cacheAcclerateNum >= curEggData.hatch_day)
            {
                progressText.text = string.Format("剩余{0}小时", curEggData.hatch_hour);
            }
            else
            {
                progressText.text = string.Format("剩余{0}天", (curEggData.hatch_day - cacheAcclerateNum));
            }

            // Broadcasts 2 with the current cached count so listeners can show the pending
            // acceleration.
            EventManager.instance.SendEvent(GameEvent.RefreshLocaFeedInfo,
                new List<object>(2) { 2, cacheAcclerateNum });
        }

        /// <summary>
        /// 强制中断连续点击操作
        /// </summary>
        private void AutoFrozenAcclerateClick()
        {
            //中断资源飘收取点击操作
            var flyItem = accelerateBtn.GetComponentInChildren<FlyUIItem>();
            if (flyItem != null)
            {
                flyItem.ForceStopFlyItemSprite();
            }

            // The button stays greyed until FrozenAcclerateClickAction turns it back on after a
            // release.
            accelerateBtn.button.interactable = false;
            //便灰
            StatusUtils.isCanButtonClick(false, accelerateText);
        }

        private void OnClickIncubationBtn()
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
            if (PlayerData.Instance.hatch_limit)
            {
                TipsPanel.Instance.ShowTips("已获得所有学伴精灵，暂不可孵化");
                return;
            }

            if (PlayerData.Instance.eggsIng)
            {
                TipsPanel.Instance.ShowTips("不能同时孵化多个蛋");
                return;
            }

            //蛋 孵化
            PetCultivateNet.Onboardingreport_cs(new int[1] { (int)Guide.EggIncubate });
            EggNet.BallsIncubate_cs(selectedEggID);
        }

        /// <summary>
        /// 关闭蛋合成，进入检测
        /// </summary>
        /// <param name="data"></param>
        private void CLoseEggCompoundValue(List<object> data)
        {
            // Ends the combine transition and requests the backpack again so the new egg appears.
            combinTransing = false;
            PetCultivateNet.Backpack_cs();
            RefreshGuideTrigger();
        }
        
        /// <summary>
        /// 蛋合成事件
        /// </summary>
        private void OnClickCombinedBtn()
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
            PetCultivateNet.Onboardingreport_cs(new int[1] { (int)Guide.EggCompound });

            // The success callback sets combinTransing, loads the compound panel as a child of
            // this panel and passes it the new egg's two sprite ids through SendMessage.
            if (CheckCombinedEnable())
            {
                EggNet.EggCompound_cs((absId, background_color_id, arabesques_id) =>
                {
                    combinTransing = true;
            
                    package.LoadAssetAsync<GameObject>("EggCompoundPanel").Completed += (YooAsset.AssetOperationHandle handle) =>
                    {
                        var go = Instantiate(handle.AssetObject as GameObject, this.transform);
                        go.SendMessage("RefreshEggCompound", new EggCompoundBean(background_color_id, arabesques_id));
                    };
                });
            }
            else
            {
                TipsPanel.Instance.ShowTips("碎片数量不足");
            }

            // Set whether or not the combine went ahead.
            needRefreshTipUI = true;
        }

        public static bool CheckCombinedEnable()
        {
            return PlayerData.Instance.GetResCountByType(Unity_ResourcesType.PetEggPiece) >= eggCompoundNeed;
        }

        public static bool CheckIncubation()
        {
            // True only when no egg is incubating or hatchable and at least one egg is waiting; a
            // null or empty backpack gives false.
            bool haveIngEgg = false;
            bool haveWaitingEgg = false;
            if (combinTransing)
            {
                return false;
            }            
            if (PlayerData.Instance.egg_backpack != null && PlayerData.Instance.egg_backpack.Count > 0)
            {
                foreach (var eggData in PlayerData.Instance.egg_backpack)
                {
                    if (PlayerData.ConversionEggState(eggData.status) == PlayerData.EggState.ing ||
                        PlayerData.ConversionEggState(eggData.status) == PlayerData.EggState.Hatchable)
                    {
                        haveIngEgg = true;
                    }
                    else if (PlayerData.ConversionEggState(eggData.status) == PlayerData.EggState.egg)
                    {
                        haveWaitingEgg = true;
                    }
                }

                return !haveIngEgg && haveWaitingEgg;
            }

            return false;
        }

        void Start()
        {
            // Flying items from the accelerate button travel to the scene egg's position.
            accelerateBtn.gameObject.GetComponent<FlyUIItem>().toTrans = MonoSinglton<CharacterManager>.Instance.eggPos;

            accelerateBtn.onPointerDown = AccelerateBtnOnPointerDown;
            accelerateBtn.onPointerHold = AccelerateBtnOnPointerHold;
            accelerateBtn.onPointerUp = AccelerateBtnOnPointerUp;
            incubationBtn.onClick.AddListener(OnClickIncubationBtn);
            combinedBtn.onClick.AddListener(OnClickCombinedBtn);

            InitListener();
        }

        public GameObject firstScrollItem;
        public GameObject ClearAllResourceNotice;

        void InitListener()
        {
            // Hides the notice and broadcasts true; ClearAllResourceNoticeValue shows the notice
            // again only for false, so this broadcast does not bring it back.
            ClearAllResourceNotice.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClearAllResourceNotice.SetActive(false);
                EventManager.instance.SendEvent(GameEvent.ClearAllResourceNotice, new List<object>() {true});
            });
        }

        private void RefreshEggInfoEvent(List<object> list)
        {
            RefreshEggInfo(curEggData);
        }

        private void RefreshEggPanel(List<object> list)
        {
            StartCoroutine(ResetPanel());
        }

        protected override void OnEnable()
        {
            //选择物品方法
            EventManager.instance.AddEvent(GameEvent.OnSelectEggScrollItem, OnSelectEggScrollItem);
            EventManager.instance.AddEvent(GameEvent.RefreshEggInfo, RefreshEggInfoEvent);
            EventManager.instance.AddEvent(GameEvent.RefreshEggPanel, RefreshEggPanel);
            EventManager.instance.AddEvent(GameEvent.BackModeAction, OnBackEggMode);
            EventManager.instance.AddEvent(GameEvent.CLoseEggCompound, CLoseEggCompoundValue);
            EventManager.instance.AddEvent(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);

            // Per-showing state is reset: the breaking lock, the combine button, the cached steps,
            // and the selection, so each opening starts from the incubating egg.
            eggCount = -1;
            isBreakingEgg = false;
            combinedBtn.interactable = true;
            StatusUtils.isCanButtonClick(true, combinedText);
            cacheAcclerateNum = 0;


            selectedEggID = -1;
            //刷新每一个物体
            StartCoroutine(ResetPanel());
            Get_egg_backpack();
            // Each guide pairs a condition check with the UI element it points at; the incubate
            // guide's two steps target the first scroll item and then the incubate button.
            AddGuide(Guide.EggCompound, CheckCombinedEnable, combinedBtn.GetComponent<RectTransform>(), GuideLocalStep.Local_SecondStep);
            AddGuide(Guide.EggIncubate, CheckIncubation, firstScrollItem.GetComponent<RectTransform>(), GuideLocalStep.Local_SecondStep);
            AddGuide(Guide.EggIncubate, CheckIncubation, incubationBtn.GetComponent<RectTransform>(), GuideLocalStep.Local_ThirdStep);

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            // Unsubscribes the same handlers OnEnable subscribes, so reopening the panel does not
            // register them twice.
            EventManager.instance.RemoveEventFunc(GameEvent.OnSelectEggScrollItem, OnSelectEggScrollItem);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshEggInfo, RefreshEggInfoEvent);
            EventManager.instance.RemoveEventFunc(GameEvent.RefreshEggPanel, RefreshEggPanel);
            EventManager.instance.RemoveEventFunc(GameEvent.BackModeAction, OnBackEggMode);
            EventManager.instance.RemoveEventFunc(GameEvent.CLoseEggCompound, CLoseEggCompoundValue);
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResourceNotice, ClearAllResourceNoticeValue);
            // The hatchable egg's TapEgg handler goes too; the selection on the next enable adds it
            // back.
            EventManager.instance.RemoveEventDirectly(GameEvent.TapEgg);
            base.OnDisable();
        }

        private void ClearAllResourceNoticeValue(List<object> data)
        {
            // Any notice event ends the combine transition as well.
            combinTransing = false;
            if (!(bool) data[0])
            {
                ClearAllResourceNotice.SetActive(true);
            }
        }

        protected override void Update()
        {
            // Polls the backpack once nextT passes; Get_egg_backpack sets the next deadline.
            if (Time.realtimeSinceStartup > nextT)
            {
                Get_egg_backpack();
            }

            base.Update();
        }
    }
}
