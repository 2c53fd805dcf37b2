/*
 * Shows one student's pet in a classroom slot. RefreshPet compares each incoming StuInfo with the
 * one last applied and rebuilds only what changed. It goes through CreatePetMode, either straight
 * to CreateNoEffectPet or via the entry effect in CreatePetJoinEffect, which calls
 * CreateNoEffectPet when its animation raises an event. CreateNoEffectPet loads the pet prefab
 * through CreatePet and shows the stage and light-plate images through CreateEquip. Loaded prefabs
 * are kept in objPool by asset path and reactivated later. Clicking the slot toggles a like bubble
 * that is built on first use, and RefreshHotWord floats an emoji image above the pet for 1.5
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HotUpdate.Utils;
using Protocol;
using SpineController;
using StaticConfig;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YooAsset;

public class MainPetItem : MonoBehaviour
{
    /// <summary>
    /// Cached RectTransform of petPos, set on the first RefreshPet call; the pet, the entry effect
    /// and the like bubble are all parented to it.
    /// </summary>
    private Transform petPosTransform;

    public Image stage;

    public Image lightImg;

    public Button itemBtn;

    public GameObject petPos;

    public Text stuName;

    public Image gameStatusImg;

    /// <summary>
    /// The pet instance now shown; CreatePet sets it only when loading finishes, so it stays null
    /// while a load is still running.
    /// </summary>
    private GameObject curPetObj;

    /// <summary>
    /// Once set, later entry effects replay on this same object instead of loading "effectIn"
    /// again.
    /// </summary>
    private InteractionController curPetEffectInter;

    private GameObject bubbleObj;

    /// <summary>
    /// Visibility of the like bubble; PetClickAction flips it, while SendIRCMessage and
    /// BubbleBtnDisable force it to false.
    /// </summary>
    private bool bubbleActive;

    /// <summary>
    /// GameObject name given to the like bubble; Update compares the selected object's name with it
    /// so that pressing the bubble does not close it.
    /// </summary>
    private string likeBtnTitle = "LikeButton";

    /// <summary>
    /// Instances keyed by asset path. Entries whose object was destroyed test as null under Unity's
    /// null check and are loaded again.
    /// </summary>
    private Dictionary<String, GameObject> objPool = new Dictionary<String, GameObject>();

    /// <summary>
    /// Last StuInfo applied in full; null means the slot is empty, and the next fill counts as a
    /// first fill.
    /// </summary>
    private StuInfo curStuInfo;
    
    /// <summary>
    /// gameStatus last applied to the badge; a value of 1 shows gameStatusImg.
    /// </summary>
    private int curGameStatus;
    
    /// <summary>
    /// Shared by the badge delay in RefreshPet and the light-plate hide in CreateEquip, so both
    /// callbacks queue on one sequence and both die when OnDisable kills it. Once it has completed
    /// (and so is killed), the next caller starts a new one.
    /// </summary>
    private Sequence sequence;
    void Start()
    {
        itemBtn.onClick.AddListener(PetClickAction);
    }

    void Update()
    {
        // On each press the bubble closes, unless the selected UI object is the bubble itself; a
        // press with nothing selected also closes it.
        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.currentSelectedGameObject != null
                && EventSystem.current.currentSelectedGameObject.name != likeBtnTitle || EventSystem.current.currentSelectedGameObject == null)
            {
                BubbleBtnDisable();
            }
        }
    }

    /// <summary>
    /// Works in three steps: the name and, when CheckNeedRefreshGameStatus allows, the badge; then
    /// the pet and equipment if CheckNeedRefresh sees a change; then the badge again, depending on
    /// first fill and robot flag. The entry effect plays on a first fill with isNewStu set, and on
    /// every change to a student already shown.
    /// </summary>
    public void RefreshPet(StuInfo stuInfo)
    {
        // Cached before the null check, so even an empty call prepares the parent used by later
        // loads.
        if (petPosTransform == null)
        {
            petPosTransform = petPos.GetComponent<RectTransform>();;
        }

        if (stuInfo == null)
        {
            return;
        }

        stuName.text = stuInfo.name;
        // 刷新道具游戏状态
        if (CheckNeedRefreshGameStatus(stuInfo))
        {
            // curGameStatus is updated together with the badge, so the next status check compares
            // against what is actually shown.
            curGameStatus = stuInfo.gameStatus;
            gameStatusImg.gameObject.SetActive(stuInfo.gameStatus == 1);
        }
        
        // Returns here when the pet and equipment match what is shown, so repeated refreshes with
        // the same data reload nothing.
        if (!CheckNeedRefresh(stuInfo))
        {
            return;
        }

        PetItemInfo pet = stuInfo.petInfo;

        if (curStuInfo == null)
        {
            // 新增
            CreatePetMode(pet, stuInfo.isNewStu, true,true);
        } else
        {
            // A different resourceId means a different prefab: the old instance is destroyed, and
            // both pet and equipment are rebuilt. With the same resourceId, only the equipment is
            // rebuilt over the existing pet.
            if (curStuInfo.petInfo.resourceId != pet.resourceId)
            {
                // 形象替换
                Destroy(curPetObj);
                curPetObj = null;
                CreatePetMode(pet, true, true, true);
            } else
            {
                // 只替换 装备
                CreatePetMode(pet, true,false,true);
            }
        }

        // On a real student's first fill, the badge waits 8.5 seconds if lightImg is showing at
        // this point; otherwise it is set at once. Robots are left out of both branches.
        if (curStuInfo == null && !stuInfo.isRobert)
        {
            float delay = lightImg.gameObject.activeSelf ? 8.5f : 0;
            if (lightImg.gameObject.activeSelf)
            {
                // A new sequence is made when none is alive; otherwise the callback joins the live
                // one, which OnDisable can kill.
                if (sequence == null || !sequence.IsActive())
                {
                    sequence = DOTween.Sequence();
                }

                sequence.SetDelay(delay).AppendCallback(() =>
                {
                    gameStatusImg.gameObject.SetActive(stuInfo.gameStatus == 1);
                });
            }
            else
            {
                gameStatusImg.gameObject.SetActive(stuInfo.gameStatus == 1);
            }
        } else if (!stuInfo.isRobert)
        {
            gameStatusImg.gameObject.SetActive(stuInfo.gameStatus == 1);
        }

        // isNewStu is cleared on the passed object after use, so it does not trigger the entry
        // effect again.
        stuInfo.isNewStu = false;
        curStuInfo = stuInfo;
        curGameStatus = stuInfo.gameStatus;
    }
    
    /// <summary>
    /// Empties the slot and hides its playing badge. curStuInfo is reset so the next RefreshPet
    /// counts as a new student and plays the entry effect.
    /// </summary>
    public void RefreshNullPet()
    {
        stuName.text = null;
        curStuInfo = null;
        curGameStatus = 0;
        gameStatusImg.gameObject.SetActive(false);
        if (stage != null)
        {
            stage.gameObject.SetActive(false);
            lightImg.gameObject.SetActive(false);
        }
        // The pet is only hidden, not destroyed; it stays in objPool, and CreatePet can reactivate
        // it for the same prefab path.
        if (curPetObj != null)
        {
            curPetObj.gameObject.SetActive(false);
            curPetObj = null;
        }
    }

    public void RefreshHotWord(string message)
    {
        if (message == null)
        {
            return;
        }

        // Needs a shown pet with a RectTransform, because the emoji is parented to the pet
        // instance.
        if (curPetObj == null)
        {
            return;
        }
        RectTransform resTransform = curPetObj.GetComponent<RectTransform>();
        if (resTransform == null)
        {
            return;
        }
        CreateHotWord(resTransform, message);
    }

    /// <summary>
    /// Loads or reuses the entry-effect object only once, then plays its "in-effect" animation. The
    /// pet and equipment are built only when the animation raises its "chu" event, and endPlay
    /// limits that to one build per call.
    /// </summary>
    private IEnumerator<object> CreatePetJoinEffect(String resPath, PetItemInfo pet, bool createPet, bool createEquip, Action<GameObject> callback = null)
    {
        ResourcesConfCfg itemData = ResourcesConfCfg.GetData(pet.resourceId);
        if (curPetEffectInter == null)
        {
            GameObject obj;
            if (objPool.TryGetValue(resPath, out obj) && obj != null)
            {
                obj.SetActive(true);
                obj.transform.parent = petPosTransform;
                callback?.Invoke(obj);
            }
            else
            {
                AssetOperationHandle op =  GameConfig.package.LoadAssetSync<GameObject>(resPath);
                // Yielding the handle waits until the load reports done; only then is the object
                // instantiated.
                yield return op;
                obj = op.InstantiateSync(petPosTransform.transform);
                objPool[resPath] = obj;
                callback?.Invoke(obj);
            }

            // Scale and position are applied on both the pooled path and the freshly loaded path.
            obj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            obj.transform.localPosition = new Vector3(20, 32, 0);
            curPetEffectInter = obj.GetComponent<InteractionController>();
        }
        var resControll = curPetEffectInter.GetComponent<SkeletonAnimationHandle>();
        resControll.PlayAnimationForState("in-effect", 0, false);
        bool endPlay = false;
        // Assigning replaces any handler from an earlier call, so when the event fires, only the
        // latest call's pet and flags are built.
        resControll.eventCallBack = (name) =>
        {
            if (name == "chu" && !endPlay)
            {
                endPlay = true;
                CreateNoEffectPet(pet, createPet, createEquip);
            }
        };
    }

    /// <summary>
    /// Reuses a pooled instance for resPath or loads it asynchronously. It then moves the instance
    /// to the last sibling so it draws over the other children of parent, starts the idle
    /// animation, and records it as curPetObj.
    /// </summary>
    private IEnumerator<object> CreatePet(string resPath, Transform parent, Action<GameObject> callback = null, bool getInteractionController = false)
    {
        GameObject obj;
        if (objPool.TryGetValue(resPath, out obj) && obj != null)
        {
            obj.SetActive(true);
            obj.transform.parent = parent;
            callback?.Invoke(obj);
        }
        else
        {
            AssetOperationHandle op =  GameConfig.package.LoadAssetAsync<GameObject>(resPath);
            yield return op;
            obj = op.InstantiateSync(parent.transform);
            objPool[resPath] = obj;
            callback?.Invoke(obj);
        }
        obj.transform.SetSiblingIndex(parent.childCount - 1);
        obj.GetComponent<InteractionController>().PlayeAnim(InteractionController.AnimType.idle, false, null);
        obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        obj.transform.localPosition = new Vector3(0f, 32, 0);
        curPetObj = obj;
    }

    private void CreatePetMode(PetItemInfo pet, bool playEffect, bool createPet, bool createEquip)
    {
        if (playEffect)
        {
            StartCoroutine(CreatePetJoinEffect("effectIn", pet, createPet, createEquip));
            return;
        }
        CreateNoEffectPet(pet, createPet, createEquip);
    }
    
    private void CreateNoEffectPet(PetItemInfo pet, bool createPet, bool createEquip)
    {
        // 创建形象
        if (createPet)
        {
            // A missing config returns before the equipment step, so no equipment is built in that
            // case either.
            ResourcesConfCfg petData = ResourcesConfCfg.GetData(pet.resourceId);
            if (petData == null)
            {
                return;
            }
            // The pet's UI prefab path is the configured prefab path plus the suffix "_UI".
            String petResPath = petData.Unity_pet_prefabPath + "_UI";
            StartCoroutine(CreatePet(petResPath, petPosTransform));
        }

        // 创建装备
        if (createEquip)
        {
            // With no equipment list, the old stage and light images stay as they are. With a
            // list, both are hidden first, so only equipment in the new list shows.
            if (pet.eqInfos == null)
            {
                return;
            }

            stage.gameObject.SetActive(false);
            lightImg.gameObject.SetActive(false);
            CreateEquip(pet.eqInfos);
        }
    }
    
    private void CreateEquip(List<PetEqInfo> eqInfos)
    {
        // Each config of type Stage or LightPlate shows its image and downloads the texture by
        // equipment id. Other types, and ids with no config, are skipped.
        foreach (var equip in eqInfos)
        {
            ResourcesConfCfg cfg = ResourcesConfCfg.GetData(equip.resourceId);
            if (cfg != null)
            {
                if (cfg.Unity_ResourcesType == Unity_ResourcesType.Stage)
                {
                    stage.gameObject.SetActive(true);
                    String url = PlayerData.Instance.GetPetEquipUrlWithEquipId(cfg.Id);
                    StartCoroutine(DownloadUtils.downloadImg(null, stage, cfg.Id, url));
                } else if (cfg.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
                {
                    lightImg.gameObject.SetActive(true);
                    String url = PlayerData.Instance.GetPetEquipUrlWithEquipId(cfg.Id);
                    StartCoroutine(DownloadUtils.downloadImg(null, lightImg, cfg.Id, url));
                }
            }
        }
        
        if (sequence == null || !sequence.IsActive())
        {
            sequence = DOTween.Sequence();
        }

        // The light plate is hidden again 8 seconds later, on the sequence shared with
        // RefreshPet's badge delay.
        sequence.SetDelay(8).AppendCallback(() =>
        {
            lightImg.gameObject.SetActive(false);
        });
    }
    
    private void PetClickAction()
    {
        // The bubble is built on the first click once a pet exists. Because bubbleActive starts
        // false, that click shows it, and each later click toggles it.
        if (bubbleObj == null && curPetObj != null)
        {
            CreateLikeBubble(petPosTransform);
        }

        if (bubbleObj != null)
        {
            bubbleActive = !bubbleActive;
            bubbleObj.SetActive(bubbleActive);
        }
    }

    private void SendIRCMessage(string mes)
    {
        // While likeBtnEnable is false, the user gets a retry tip and nothing is sent or logged.
        if (!BeforeCalssGameConfig.likeBtnEnable)
        {
            TipsPanel.Instance.ShowTips("发送消息频繁，1s后重试", 1, false);
            return;
        }
        BeforeCalssGameConfig.SendLikeMessBtnStatus();
        ircMessage_cs conBody = new ircMessage_cs()
        {
            fromStudent = PlayerData_BeforeClassGame.Instance.stuInfo,
            toStudent = curStuInfo,
            message = mes,
            likeType = 1,
            type = (int)IRCEventType.IRCEventType_Like
        };

        // The log carries the resourceId of the shown pet; the like message goes from the local
        // student to curStuInfo, and then the bubble closes.
        LogLiveExtraData_cn extraData = new LogLiveExtraData_cn();
        extraData.value = curStuInfo.petInfo.resourceId.ToString() ?? "";
        LogLiveData_cn logData = new LogLiveData_cn();
        logData.eventtype = "ClassShow";
        logData.sno = "199";
        logData.stable = "2";
        logData.logType = "likes_click";
        logData.extra = extraData;
        MonoSinglton<LogManager>.Instance.SendLiveSnoLog(logData);
        MonoSinglton<IRCManager>.Instance.SendMessage("app.sys.irc.like", conBody.SaveToString());
        bubbleActive = false;
        bubbleObj.SetActive(bubbleActive);
    }

    private void CreateLikeBubble(Transform parent)
    {
        // Builds the bubble in code: a 360x312 button scaled to 0.4 and placed 211 units up, with
        // a 216x216 image 25 units up inside it.
        GameObject buttonObject = new GameObject("Button");
        buttonObject.transform.SetParent(parent);

        RectTransform rectTransform = buttonObject.AddComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(360, 312); // 设置按钮大小
        rectTransform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        rectTransform.localPosition = new Vector3(0, 211, 0);

        Button button = buttonObject.AddComponent<Button>();
        // Setting a component's name renames its GameObject; Update matches on that name.
        button.name = likeBtnTitle;
        Image targetImage = buttonObject.AddComponent<Image>();
        // 直接脱离图集加载
        AssetOperationHandle handele =  GameConfig.package.LoadAssetSync<Sprite>("like_bubble");
        // Sprites load synchronously by name; if a load fails, the Image is left without a sprite.
        if (handele != null && handele.AssetObject != null)
        {
            targetImage.sprite = handele.AssetObject as Sprite;
        }

        button.transition = Selectable.Transition.None;
        button.targetGraphic = targetImage;
        targetImage.color = Color.white;

        // 设置按钮点击时调用的方法
        button.onClick.AddListener(() =>
        {
            SendIRCMessage("点赞");
        });
        
        GameObject imageObject = new GameObject("Image");
        imageObject.transform.SetParent(button.transform);
        RectTransform imgRectTransform = imageObject.AddComponent<RectTransform>();
        imgRectTransform.anchoredPosition = Vector2.zero;
        imgRectTransform.sizeDelta = new Vector2(216, 216);
        imgRectTransform.localScale = new Vector3(1, 1, 1);
        imgRectTransform.localPosition = new Vector3(0, 25, 0);
        Image likeImage = imageObject.AddComponent<Image>();

        AssetOperationHandle han =  GameConfig.package.LoadAssetSync<Sprite>("givealike");
        if (han != null && han.AssetObject != null)
        {
            likeImage.sprite = han.AssetObject as Sprite;
        }
        
        // Stored last; PetClickAction checks this field so the bubble is built only once.
        bubbleObj = buttonObject;
    }

    /// <summary>
    /// 创建表情
    /// </summary>
    private void CreateHotWord(Transform parent, string message)
    {
        GameObject hotWordsObj = new GameObject("HotWords");
        hotWordsObj.transform.SetParent(parent);
        RectTransform transform = hotWordsObj.AddComponent<RectTransform>();
        transform.sizeDelta = new Vector2(300, 300);
        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = new Vector3(0, 568, 0);
        Image targetImage = hotWordsObj.AddComponent<Image>();
        // The parsed index is counted from 0, but sprite names start at 1, so index 0 loads
        // "hot_word_item_1".
        int index = BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiContentToIndex(message);
        String resName = "hot_word_item_" + (index + 1);
        AssetOperationHandle handle =  GameConfig.package.LoadAssetSync<Sprite>(resName);
        if (handle != null && handle.AssetObject != null)
        {
            targetImage.sprite = handle.AssetObject as Sprite;
        }
        
        
        // This local sequence is separate from the field, so OnDisable does not stop it; the image
        // is destroyed after 1.5 seconds.
        Sequence sequence = DOTween.Sequence();
        sequence.SetDelay(1.5f).AppendCallback(() =>
        {
            Destroy(hotWordsObj);
        });
    }

    /// <summary>
    /// 检查是否需要刷新
    /// </summary>
    /// <param name="newInfo"></param>
    /// <returns></returns>
    private bool CheckNeedRefresh(StuInfo newInfo)
    {
        // Reports a change when the slot was empty, the pet resource differs, one equipment list
        // is missing, or the counts differ. Example: current [type 1, res 10] against new [type 1,
        // res 11] returns true.
        if (curStuInfo == null)
        {
            return true;
        }

        if (curStuInfo.petInfo.resourceId != newInfo.petInfo.resourceId)
        {
            return true;
        }

        // A missing equipment list counts as a change only when the other list is there.
        if (curStuInfo.petInfo.eqInfos == null || newInfo.petInfo.eqInfos == null)
        {
            return curStuInfo.petInfo.eqInfos != newInfo.petInfo.eqInfos;
        }

        if (curStuInfo.petInfo.eqInfos.Count != newInfo.petInfo.eqInfos.Count)
        {
            return true;
        }

        // Items are matched by type, not by position, so the same items in another order return
        // false.
        foreach (var curEquip in curStuInfo.petInfo.eqInfos)
        {
            foreach (var newEquip in newInfo.petInfo.eqInfos)
            {
                if (curEquip.type == newEquip.type)
                {
                    if (curEquip.resourceId != newEquip.resourceId)
                        return true;
                }
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// 检查游戏状态是否需要刷新
    /// </summary>
    /// <param name="newInfo"></param>
    /// <returns></returns>
    private bool CheckNeedRefreshGameStatus(StuInfo newInfo)
    {
        // A real student's first fill leaves the badge to RefreshPet, which waits out a showing
        // light plate.
        if (curStuInfo == null ? !newInfo.isRobert : curStuInfo.isRobert)
        {
            // Once a robot fills the slot, its badge is no longer updated here, and RefreshPet's
            // later branches skip robots, until RefreshNullPet clears the slot.
            return false;
        }
        // Example: a shown real student with curGameStatus 0 receives gameStatus 1, so RefreshPet
        // shows the badge.
        if (curGameStatus != newInfo.gameStatus)
        {
            return true;
        }
        return false;
    }

    private void BubbleBtnDisable()
    {
        // Closes the bubble from Update's outside-press check; does nothing before the bubble
        // exists.
        if (bubbleObj != null)
        {
            bubbleActive = false;
            bubbleObj.SetActive(bubbleActive);
        }
    }

    void OnDisable()
    {
        // Killing the shared sequence drops pending badge and light-plate callbacks while the item
        // is disabled; the next caller starts a fresh sequence.
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }
    }
}
