/*
 * Shows the student's pet on a stage. RefreshPet sets the name and plays a join effect; the
 * effect's "chu" Spine event loads the pet and, if the pet has equipment, applies the stage and
 * light plate images. Loaded prefabs are cached per resource path in objPool and reactivated on
 * reuse, and curPet tracks the one pet shown so that taps reach it. RefreshHotWord shows a word
 * sprite derived from an emoji for 1.5 seconds. Start must run before RefreshPet, because it
 * records petPosTransform and polyGo's position for later use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BeforeClassGame.Interaction;
using DG.Tweening;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;
using HotUpdate.Utils;
using Protocol;
using Spine;
using Spine.Unity;
using SpineController;
using StaticConfig;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class PetController : MonoBehaviour
{
    /// <summary>
    /// Keyed by resource path; an entry whose object was destroyed compares equal to null and is
    /// loaded again.
    /// </summary>
    private Dictionary<string, GameObject> objPool = new Dictionary<string, GameObject>();
    // 加载贴图
    [Header("Stage")]
    public Image stage;
    // 加载替贴图
    [Header("Light")]
    public Image light;
    // 宠物播点的小狗
    [Header("Pet")]
    public GameObject petPos;
    public Button PetClickBtn;
    [Header("Name")]
    public Text stuName;
    
    [Header("PolyGo")]
    public GameObject polyGo;

    // 宠物飘字
    [Header("HotWord")]
    public Image hotWord;
    // 宠物的位置
    private Transform petPosTransform;
    // 集成类, 方便外部调用
    private InteractionController curPet;
    // polyGo's place in the scene, the base of its drop when there is no light plate
    private Vector3 polyGoPos;
    // the pending hide of the hot word
    private Sequence hotWordHide;

    private void Start()
    {
        // 添加点击事件
        petPosTransform = this.petPos.GetComponent<RectTransform>();
        polyGoPos = polyGo.transform.localPosition;
        PetClickBtn.onClick.AddListener(PetClickAction);
    }

    public void RefreshPet()
    {
        // Without stuInfo nothing changes; a resource id with no config sets the name but shows no
        // pet.
        var stuInfo = PlayerData_BeforeClassGame.Instance.stuInfo;
        if (stuInfo == null)
        {
            return;
        }

        stuName.text = stuInfo.name;
        var confg = ResourcesConfCfg.GetData(stuInfo.petInfo.resourceId);
        if (confg is not null)
        {
            StartCoroutine(CreatePetJoinEffect("effectIn", petPosTransform, confg));
        }
    }

    public void RefreshHotWord(string message)
    {
        var emojiIndex = BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiContentToIndex(message);
        // Sprites are named by the emoji index plus one; for example, index 0 loads
        // hot_word_item_1.
        string hotWordPath = "hot_word_item_" + (emojiIndex + 1).ToString();
        var handle = GameConfig.package.LoadAssetSync<Sprite>(hotWordPath);
        // If the load fails, the sprite and visibility are left as they were.
        if (handle != null)
        {
            if (handle.AssetObject != null)
            {
                hotWord.sprite = handle.AssetObject as Sprite;
                hotWord.gameObject.SetActive(true);
            }
        }
        // The word is hidden 1.5 seconds after the last call, even when no sprite was found. An
        // earlier call's timer is killed, so it cannot hide a later word early.
        hotWordHide?.Kill();
        hotWordHide = DOTween.Sequence().SetDelay(1.5f).AppendCallback(() =>
        {
            hotWord.gameObject.SetActive(false);
        });
    }
    
    private IEnumerator<object> CreatePetJoinEffect(string resPath,Transform parent,ResourcesConfCfg confg, Action<GameObject> callback = null)
    {
        GameObject go;
        // On the reuse path an existing instance is reactivated and reparented; both paths then
        // continue to the scale, position and animation setup below.
        if (objPool.TryGetValue(resPath, out go) && go!=null)
        {
            //回收
            go.SetActive(true);
            go.transform.parent = parent;
            callback?.Invoke(go);
        }
        else
        {
            // Unlike CreatePet, the join effect is loaded synchronously.
            var op = GameConfig.package.LoadAssetSync<GameObject>(resPath);
            yield return op;
            go = op.InstantiateSync(parent.transform);
            objPool[resPath] = go;
            callback?.Invoke(go);
        }
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.transform.localPosition = new Vector3(20, 32, 0);
        // The prefab needs InteractionController and SkeletonAnimationHandle on the same object.
        var skeleHandle = go.GetComponent<InteractionController>().GetComponent<SkeletonAnimationHandle>();
        skeleHandle.PlayAnimationForState("in-effect", 0, false);
        // The handler is assigned, not added, so a reused effect replaces the previous handler
        // instead of loading the pet twice.
        skeleHandle.eventCallBack = delegate(String eventName)
        {
            if (eventName == "chu")
            {
                var info = PlayerData_BeforeClassGame.Instance.stuInfo;
                if (info == null)
                {
                    return;
                }
                // The pet prefab path is the config's prefab path with _UI appended; confg comes
                // from the RefreshPet call.
                var path = confg.Unity_pet_prefabPath + "_UI";
                StartCoroutine(CreatePet(path, petPosTransform));
                // Equipment is applied only when eqInfos is not null; the pet is created either
                // way.
                if (info.petInfo.eqInfos == null)
                {
                    return;
                }
                CreateEquip();
            }
           
        };
    }
    
    private IEnumerator<object> CreatePet(string resPath,Transform parent,Action<GameObject> callback = null,bool getInteractionController = false)
    {
        GameObject go;
        if (objPool.TryGetValue(resPath, out go) && go != null)
        {
            //回收
            go.SetActive(true);
            go.transform.parent = parent;
            callback?.Invoke(go);
        }
        else
        {
            // Loaded asynchronously; the coroutine waits for the load before instantiating, and
            // callback receives the instance on both paths.
            var op = GameConfig.package.LoadAssetAsync<GameObject>(resPath);
            yield return op;
            go = op.InstantiateSync(parent.transform);
            //缓存
            objPool[resPath] = go;
            callback?.Invoke(go);
        }
        // A different pet shown before (another resource) is hidden, so one pet stays on the stage.
        if (curPet != null && curPet.gameObject != go)
        {
            curPet.gameObject.SetActive(false);
        }
        curPet = go.GetComponent<InteractionController>();
        curPet.PlayeAnim(InteractionController.AnimType.idle);
        // The pet is shown at a smaller scale and placed higher than the join effect, which uses
        // 0.5 at 20,32.
        go.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
        go.transform.localPosition = new Vector3(40, 100, 0);
    
    }

    private void CreateEquip()
    {
        // 判断是否播放光盘
        bool isLoadLight = false;
        // 替换舞台
        // 替换光碟
        var petInfo = PlayerData_BeforeClassGame.Instance.stuInfo.petInfo;
        // Items without a config are skipped; if several items share a type, each one starts a
        // download into the same Image.
        foreach (var eqInfo in petInfo.eqInfos)
        {
            var confg = ResourcesConfCfg.GetData(eqInfo.resourceId);
            if (confg == null)
            {
                continue;
            }
            if (confg.Unity_ResourcesType == Unity_ResourcesType.LightPlate)
            {
                light.gameObject.SetActive(true);
                var url = PlayerData.Instance.GetPetEquipUrlWithEquipId(confg.Id);
                StartCoroutine(DownloadUtils.downloadImg(null, light, confg.Id, url));
                isLoadLight = true;
            }
            else if (confg.Unity_ResourcesType == Unity_ResourcesType.Stage)
            {
                // 舞台
                var url = PlayerData.Instance.GetPetEquipUrlWithEquipId(confg.Id);
                StartCoroutine(DownloadUtils.downloadImg(null, stage, confg.Id, url));
            }
        }

        // With no light plate, polyGo is lowered by 60 units from its place in the scene, however
        // often this runs.
        if (!isLoadLight)
        {
            var locaPos =  polyGoPos;
            polyGo.gameObject.transform.localPosition = new Vector3(locaPos.x, locaPos.y - 60, locaPos.z);
        }
        polyGo.gameObject.SetActive(true);
    }

    private void PetClickAction()
    {
        // Taps made before any pet is created are ignored.
        if (curPet != null)
        {
            curPet.TapCharacter(true);
        }
    }
}
