/*
 * Builds and shows the pet scene: it loads the pet prefab and its equipment sprites, chooses which
 * pet, light, stage and egg objects are visible for each GameMode, picks the egg or tip display
 * from PlayerData flags, and fades a black effect background. Loaded pets are kept in objPool
 * keyed by prefab path. DestroyGameObject parks the current pet, deactivated, under this object,
 * and CreateGameObject reactivates that instance when the same path is requested again.
 * CreateCharacter(petId, ...) skips a request that repeats the last pet and resource ids;
 * otherwise it picks the equipment and calls the resource-id overload. The fade runs frame by
 * frame in Update, using state that PlayEffectBgAnimation sets.
 */
using System.Collections;
using System.Collections.Generic;
using HotUpdate.Utils;
using DG.Tweening;
using SpineController;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class CharacterManager : MonoSinglton<CharacterManager>
{
    [Header("Pet")]
    public Transform petPos;
    public SpriteRenderer petLight;
    public SpriteRenderer petStage;

    [Header("Egg Pos")]
    public Transform eggPos;
    public Transform eggStage;

    [Header("Egg")]
    public GameObject egg;
    public Image background_color;
    public Image arabesques;
    public SkeletonAnimation eggWaitToOpen;
    public SkeletonAnimationHandle eggOpen;

    [Header("Egg Tips")]
    public GameObject eggTipsObj;
    public TMP_Text eggTipsText;

    [Header("EffectBg")]
    public GameObject effectBlackBgObj;
    /// <summary>
    /// Seconds the fade runs before the sequence turns effectBackAnimation off.
    /// </summary>
    private float effectbackBgDuration = .5f; //动画过渡时间

    /// <summary>
    /// While true, Update changes the effect background's alpha every frame.
    /// </summary>
    private bool effectBackAnimation; //动画过度开关

    /// <summary>
    /// Alpha change per frame. For example, a fade-in starting from alpha 0 reaches 1 on the frame
    /// where updateNumber is 40.
    /// </summary>
    private float speedColor = .025f; //动画过度时间过程更改颜色速度

    /// <summary>
    /// Update adds updateNumber * speedColor to this color's alpha when fading in, and subtracts it
    /// when fading out.
    /// </summary>
    private Color beginColor;

    /// <summary>
    /// Direction of the fade: true fades in, false fades out.
    /// </summary>
    private bool activeEffectbg = true;

    /// <summary>
    /// Sequence whose delayed callback ends the current fade.
    /// </summary>
    private Sequence effectBgSequence;

    /// <summary>
    /// Count of Update steps taken in the current fade; it is multiplied by speedColor.
    /// </summary>
    private int updateNumber = 0;

    [Header("Default error")]
    public GameObject errorPanel;

    /// <summary>
    /// Pet instances by prefab path. Parked instances are reactivated from here instead of being
    /// loaded again.
    /// </summary>
    private Dictionary<string, GameObject> objPool = new Dictionary<string, GameObject>();
    [Space]

    public InteractionController curPet;

    public Transform curPetMouth;

    /// <summary>
    /// Config of the last resource passed to CreateCharacter; null until the first call.
    /// </summary>
    private StaticConfig.ResourcesConfCfg curPetConf;
    /// <summary>
    /// 1-based position of the current pet's config id in the stage list of the config named by its
    /// Unity_stageID. It is -1 when there is no pet or the id is not in the list. For example, a
    /// list [a, b, c] with current id b gives 2.
    /// </summary>
    public int curPetStage
    {
        get
        {
            if (curPetConf == null)
            {
                return -1;
            }
            var stageList = StaticConfig.ResourcesConfCfg.GetData(curPetConf.Unity_stageID).Unity_stageIDList;
            for (int i = 0; i < stageList.Count; i++)
            {
                if (stageList[i] == curPetConf.Id)
                {
                    return i + 1;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// With cache_Resource_id, these hold the ids of the last CreateCharacter(petId, ...) request
    /// so a repeat can be skipped; -1 means nothing has been requested yet.
    /// </summary>
    private int cache_pet_id = -1;
    private int cache_Resource_id = -1;
    /// <summary>
    /// Load coroutine for the current pet; it is stopped when another pet is requested.
    /// </summary>
    private Coroutine createPetCoroutine;
    /// <summary>
    /// Loads or reuses the object for resPath under parent. A pooled entry whose object is still
    /// alive is reactivated and reparented; otherwise the prefab is loaded asynchronously and
    /// instantiated. The callback runs in both cases before curPet and curPetMouth are updated.
    /// curPetMouth takes the first BoneFollower found in the children and keeps its old value when
    /// there is none.
    /// </summary>
    public IEnumerator CreateGameObject(string resPath, Transform parent, System.Action<GameObject> callback = null, bool getInteractionController = false)
    {
        Debug.Log($"CreateGameObject resPath = {resPath} parent ={parent} callback = {callback}");
        GameObject obj;
        if (objPool.TryGetValue(resPath, out obj) && obj != null)
        {
            obj.SetActive(true);
            obj.transform.parent = parent;
            callback?.Invoke(obj);
        }
        else
        {
            var op = GameConfig.package.LoadAssetAsync<GameObject>(resPath);
            yield return op;
            // The new instance replaces any pooled entry for this path, including one whose object
            // was destroyed.
            obj = op.InstantiateSync(parent.transform);
            objPool[resPath] = obj;
            callback?.Invoke(obj);
        }
        if (getInteractionController)
        {
            curPet = obj.GetComponent<InteractionController>();
        }
        var boneFollower = obj.GetComponentInChildren<Spine.Unity.BoneFollower>();
        if (boneFollower)
        {
            curPetMouth = boneFollower.transform;
        }
    }
    /// <summary>
    /// Gets the equipment image URL for resource_id from PlayerData and downloads it into the given
    /// renderer in a coroutine.
    /// </summary>
    public void SetEquipment(SpriteRenderer spriteRenderer, int resource_id, string resPath)
    {
        string downPath = PlayerData.Instance.GetPetEquipUrlWithEquipId(resource_id, false);
        StartCoroutine(DownloadUtils.downloadImg(spriteRenderer, null, resource_id, downPath, ""));
    }

    /// <summary>
    /// Reparents the first child of posTrans under this manager and deactivates it, so the child
    /// stays alive in objPool for reuse. Only the first child is handled.
    /// </summary>
    private void DestroyGameObject(Transform posTrans)
    {
        if (posTrans && posTrans.childCount > 0)
        {
            var oldPet = posTrans.GetChild(0);
            if (oldPet)
            {
                oldPet.transform.parent = this.transform;
                oldPet.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs from Start. The first child of petPos is destroyed rather than parked.
    /// </summary>
    private void DeleteTestModel()
    {
        var stagePos = petPos;
        Transform stageobj = stagePos == null || stagePos.childCount == 0 ? null : stagePos.GetChild(0);
        if (stageobj != null)
        {
            Destroy(stageobj.gameObject);
        }
    }

    /// <summary>
    /// isDefault from GetPetWithPetId decides where the model and equipment come from. When it is
    /// true, the backpack entry's resource_id and eq_info are used; otherwise the passed resourceId
    /// is used with PlayerData's default equipment for the pet.
    /// </summary>
    public void CreateCharacter(int petId, int resourceId, System.Action<GameObject> createCharacterCallback = null)
    {
        bool isDefault;
        var petBackpack = PlayerData.Instance.GetPetWithPetId(petId, out isDefault);
        // A repeat of the same pet and resource keeps the current model, and reapplies equipment
        // only in the isDefault case.
        if (petId == cache_pet_id && resourceId == cache_Resource_id)
        {
            if (isDefault)
            {
                Instance.CreateEquipment(petBackpack.eq_info.ToArray());
            }
            return;
        }
        cache_pet_id = petId;
        cache_Resource_id = resourceId;

        if (isDefault)
        {
            Instance.CreateCharacter(petBackpack.resource_id, petBackpack.eq_info, createCharacterCallback);
        }
        else
        {
            var defaultEqs = PlayerData.Instance.playerDefaEquipments(petId);
            Instance.CreateCharacter(resourceId, defaultEqs, createCharacterCallback);
        }
    }
    /// <summary>
    /// curPetConf is set before loading, so curPetStage reflects the new pet at once. Equipment is
    /// applied without waiting for the model, because it goes to petLight and petStage rather than
    /// to the model.
    /// </summary>
    public void CreateCharacter(int resource_id, List<Protocol.EqInfo> eq_info, System.Action<GameObject> createCharacterCallback)
    {

        curPetConf = StaticConfig.ResourcesConfCfg.GetData(resource_id);
        // The old pet is parked before loading starts, so petPos stays empty until the new model
        // arrives. A load still running for an earlier pet is stopped, so only this one arrives.
        DestroyGameObject(petPos);
        if (createPetCoroutine != null)
        {
            StopCoroutine(createPetCoroutine);
        }
        createPetCoroutine = StartCoroutine(CreateGameObject(curPetConf.Unity_pet_prefabPath, petPos, createCharacterCallback, true));

        if (eq_info != null && eq_info.Count > 0)
        {
            this.CreateEquipment(eq_info.ToArray());
        }
    }

    /// <summary>
    /// Keeps only entries with is_show == 1, looks up their configs by resource_id and passes them
    /// on. When none are shown, the config overload returns on the empty array.
    /// </summary>
    public void CreateEquipment(params Protocol.EqInfo[] eq_infos)
    {
        if (eq_infos == null || eq_infos.Length < 1) return;
        var configs = new List<StaticConfig.ResourcesConfCfg>();
        for (int i = 0; i < eq_infos.Length; i++)
        {
            if (eq_infos[i].is_show == 1)
            {
                configs.Add(StaticConfig.ResourcesConfCfg.GetData(eq_infos[i].resource_id));
            }
        }

        CreateEquipment(configs.ToArray());
    }

    public void SetEmptyLightPlate()
    {
        petLight.gameObject.SetActive(false);
    }

    /// <summary>
    /// A fade-in sets alpha to 0 and shows the object. A fade-out starts from alpha 1 and hides the
    /// object when the delayed callback runs.
    /// </summary>
    public void PlayEffectBgAnimation(bool active)
    {
        // Resets the step counter so each fade starts from beginColor. A fade still pending is
        // killed, so its callback cannot end this one.
        updateNumber = 0;
        activeEffectbg = active;
        effectBgSequence?.Kill();
        if (active == true)
        {
            var spriteR = effectBlackBgObj.GetComponent<SpriteRenderer>();
            beginColor = new Color(spriteR.color.r, spriteR.color.g, spriteR.color.b, 0);
            spriteR.color = beginColor;
            effectBackAnimation = true;
            effectBlackBgObj.SetActive(active);
            effectBgSequence = DOTween.Sequence().
            SetDelay(effectbackBgDuration).
            AppendCallback(() =>
            {
                effectBackAnimation = false;
            });
        }
        else
        {
            var spriteR = effectBlackBgObj.GetComponent<SpriteRenderer>();
            beginColor = new Color(spriteR.color.r, spriteR.color.g, spriteR.color.b, 1);
            spriteR.color = beginColor;

            effectBackAnimation = true;

            effectBgSequence = DOTween.Sequence().
            SetDelay(effectbackBgDuration).
            AppendCallback(() =>
            {
                effectBackAnimation = false;
                effectBlackBgObj.SetActive(active);
            });
        }
    }
    /// <summary>
    /// Shows or hides errorPanel and hands action to its NetErrorPanel. Nothing happens when
    /// errorPanel is unset.
    /// </summary>
    public void CreateNetErrorCanvas(bool show, System.Action<string> action = null)
    {
        if (errorPanel != null)
        {
            errorPanel.SetActive(show);
            var netError = errorPanel.GetComponentInChildren<NetErrorPanel>();
            if (netError != null)
            {
                netError.UpdateActionCallBack(action);
            }
        }
    }

    /// <summary>
    /// Only LightPlate and Stage types are applied, and every other type is skipped. The light
    /// plate is made visible only when GameManager is in Shop mode.
    /// </summary>
    public void CreateEquipment(params StaticConfig.ResourcesConfCfg[] equipments)
    {
        if (equipments == null || equipments.Length < 1) return;
        for (int i = 0; i < equipments.Length; i++)
        {
            var equipment = equipments[i];

            switch (equipment.Unity_ResourcesType)
            {
                case StaticConfig.Unity_ResourcesType.LightPlate:
                    petLight.gameObject.SetActive(MonoSinglton<GameManager>.Instance.gameMode == GameMode.Shop);
                    SetEquipment(petLight, equipment.Id, equipment.Unity_equipment_prefabPath);
                    break;
                case StaticConfig.Unity_ResourcesType.Stage:
                    SetEquipment(petStage, equipment.Id, equipment.Unity_equipment_prefabPath);
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Pet mode shows the pet and stage, Shop mode also shows the light, Egg mode shows only the
    /// egg objects, and any other mode hides all of them. Scale and light height are changed only
    /// on pads: Shop uses pet 0.6, light 0.8, stage 0.75 and light y 5, while every other mode uses
    /// 0.8, 1, 1 and y 5.8.
    /// </summary>
    public void SwitchStageMode(GameMode gameMode)
    {
        bool activeStageLight = gameMode == GameMode.Shop;
        bool activePetStage = gameMode == GameMode.Pet || gameMode == GameMode.Shop;
        bool activeEggModel = gameMode == GameMode.Egg;

        petPos.gameObject.SetActive(activePetStage);
        petLight.gameObject.SetActive(activeStageLight);
        petStage.gameObject.SetActive(activePetStage);

        eggTipsObj.SetActive(activeEggModel);
        eggPos.gameObject.SetActive(activeEggModel);
        eggStage.gameObject.SetActive(activeEggModel);

        if (ScreenUtils.isPad())
        {
            if (gameMode == GameMode.Shop)
            {
                petPos.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                petLight.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                petLight.transform.position = new Vector3(petLight.transform.position.x, 5f, petLight.transform.position.z);
                petStage.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            }
            else
            {
                petPos.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                petLight.transform.localScale = new Vector3(1, 1, 1);
                petLight.transform.position = new Vector3(petLight.transform.position.x, 5.8f, petLight.transform.position.z);
                petStage.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
    /// <summary>
    /// Checks run in order. hatch_limit wins first, showing the egg when one is selected and
    /// otherwise the "all obtained" tip. eggWaitBreak shows the egg. When eggsIng is false, having
    /// no egg shows the "go compound one" tip, and having one shows either the egg or the "select
    /// an egg" tip. When eggsIng is true, having no egg shows the compound tip, and having one
    /// shows the egg. Where no tip is chosen, the text is cleared.
    /// </summary>
    public void RefreshSceneEggMode(bool selectedEgg)
    {
        bool showEgg = false;
        bool showTips = false;
        string notEggTips = string.Empty;
        if (PlayerData.Instance.hatch_limit)
        {
            showTips = !selectedEgg;
            showEgg = selectedEgg;
            notEggTips = "已获得所有学伴精灵，暂不可孵化";
        }
        else if (PlayerData.Instance.eggWaitBreak)
        {
            showEgg = true;
        }
        else if (!PlayerData.Instance.eggsIng)
        {
            if (!PlayerData.Instance.haveEgg)                     //没有蛋
            {
                showTips = true;
                notEggTips = "暂无学伴精灵蛋，快去合成吧";
            }
            else
            {
                showTips = !selectedEgg;
                showEgg = selectedEgg;
                notEggTips = "选择学伴精灵蛋开始孵化吧";
            }
        }
        else if (!PlayerData.Instance.haveEgg)
        {
            showTips = true;
            notEggTips = "暂无学伴精灵蛋，快去合成吧";
        }
        else
        {
            showEgg = true;
        }

        egg.SetActive(showEgg);

        eggTipsObj.SetActive(showTips);
        eggTipsText.text = notEggTips;
    }

    /// <summary>
    /// The waiting-to-open animation is shown only for the Hatchable state.
    /// </summary>
    public void CreateEgg(Sprite backgroundSprite, Sprite arabesquesSprite, PlayerData.EggState eggState)
    {
        background_color.sprite = backgroundSprite;
        arabesques.sprite = arabesquesSprite;
        eggWaitToOpen.gameObject.SetActive(eggState == PlayerData.EggState.Hatchable);
    }

    /// <summary>
    /// Plays the "open" animation and, after one animation duration, hides it and invokes action.
    /// </summary>
    public void OpenEgg(System.Action action)
    {
        eggWaitToOpen.gameObject.SetActive(false);
        eggOpen.gameObject.SetActive(true);
        var openState = eggOpen.PlayAnimationForState("open", 0, true);
        DOTween.Sequence().SetDelay(openState.animation.Animation.Duration).AppendCallback(() =>
        {
            eggOpen.gameObject.SetActive(false);
            action?.Invoke();
        });
    }

    private InteractionController _effectCtrl;
    /// <summary>
    /// On first access, loads the "texiao" prefab synchronously and instantiates it 0.5 units along
    /// negative z from petPos. Its position is set only at that moment.
    /// </summary>
    public InteractionController effectCtrl
    {
        get
        {
            if (_effectCtrl == null)
            {
                var effectPrefab = (GameObject)GameConfig.package.LoadAssetSync<GameObject>("texiao").AssetObject;
                effectPrefab = Instantiate(effectPrefab);
                effectPrefab.transform.position = petPos.position - Vector3.forward * 0.5f;
                _effectCtrl = effectPrefab.GetComponent<InteractionController>();
            }
            return _effectCtrl;
        }
    }

    private void Start()
    {
        DeleteTestModel();
    }

    /// <summary>
    /// Hides the effect background; the fade state used by Update is left as it is.
    /// </summary>
    private void OnDisable()
    {
        if (effectBlackBgObj != null)
        {
            effectBlackBgObj.SetActive(false);
        }
    }
    /// <summary>
    /// Each frame of a fade, alpha = beginColor.a ± updateNumber * speedColor. For example, a
    /// fade-out from 1 sets alpha to 0.5 on the frame where updateNumber is 20.
    /// </summary>
    void Update()
    {
        if (effectBackAnimation)
        {
            if (effectBlackBgObj != null)
            {
                var spriteR = effectBlackBgObj.GetComponent<SpriteRenderer>();
                int active = activeEffectbg ? 1 : -1;
                Color color = new Color(beginColor.r, beginColor.g, beginColor.b, beginColor.a + updateNumber * active * speedColor);
                spriteR.color = color;
                updateNumber++;
            }
        }
    }
    /// <summary>
    /// Clears the shared Instance when this object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        Instance = null;
    }
}
