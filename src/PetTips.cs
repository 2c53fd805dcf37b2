/*
 * Drives the PetTips panel, which shows what came out of an opened egg or plays a stage-up
 * animation. Start clears any pet left under petPos and hides every section. It then picks a mode
 * from dataList[0], with dataList[1] holding eggbreak_sc_Data for eggBreak or petattribute_sc_Data
 * for stageUp. In the egg modes the pet's "_UI" prefab is loaded under petPos. The close button
 * appears only after the idle animation or the pet-to-diamond transition has finished its delay.
 * ScaleOverTime is the shared per-frame scaler that pops the pet in and out and the diamond in,
 * and it always scales the stage image alongside them.
 */
using DG.Tweening;
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PetTips : PanelBase
{
    public Transform petPos;
    public Button closeButton;
    [Header("petMode")]
    public GameObject petMode;
    public TMPro.TMP_Text petName;
    [Header("stageUpMode")]
    public GameObject stageUpMode;
    public Animator stageUpAnimator;
    [Header("levelUpMode")]
    public GameObject levelUpMode;
    public TMPro.TMP_Text levelUpText;
    [Header("diamond")]
    public Image diamond;
    [Header("stage")]
    public Image stage;

    [Header("mengban")]
    public Image mengban;
    public Image shandianImage;
    public GameObject effect;

    /// <summary>
    /// Seconds the diamond stays visible before the close button is registered.
    /// </summary>
    private const float diamondCloseT = 3f;
    public class PanelMode
    {
        public const string eggBreak = "eggBreak";
        public const string stageUp = "stageUp";
    }
    private Sequence sequence_Tween;
    private Sequence sequence_Base;
    void Start()
    {
        // Walking from the last child down clears every pet object left under petPos before a new
        // one is loaded.
        for (int i = petPos.childCount - 1; i >= 0; i--)
        {
            Destroy(petPos.GetChild(i).gameObject);
        }
        closeButton.gameObject.SetActive(false);
        petMode.SetActive(false);
        petPos.gameObject.SetActive(false);
        diamond.gameObject.SetActive(false);
        stageUpMode.SetActive(false);
        levelUpMode.SetActive(false);
        stage.gameObject.SetActive(true);
        // A mode string other than the two PanelMode values leaves every section hidden except the
        // stage image.
        switch ((string)dataList[0])
        {
            case PanelMode.eggBreak:
                EggBreakMode();
                break;

            case PanelMode.stageUp:
                StageUpMode();
                break;
        }
    }

    void EggBreakMode()
    {
        effect.SetActive(true);
        eggbreak_sc_Data eggData = (eggbreak_sc_Data)dataList[1];
        StaticConfig.ResourcesConfCfg data = null;
        // Any type other than 1 or 2, or a resource id with no config entry, adds nothing to the
        // panel.
        switch (eggData.type)
        {
            case 1://出宠物
                data = StaticConfig.ResourcesConfCfg.GetData(eggData.pet_info.resource_id);
                if (data != null)
                {
                    petMode.SetActive(true);
                    petPos.gameObject.SetActive(true);
                    petName.text = data.Name;
                    StartCoroutine(CharacterManager.Instance.CreateGameObject(data.Unity_pet_prefabPath + "_UI",
                    petPos, (obj) =>
                    {
                        obj.transform.localPosition = Vector3.zero;
                        var spineData = obj.GetComponent<SkeletonGraphicPlayAnimationAtEvent>();
                        // PlayIdle returns a duration that becomes the delay before
                        // RegisterClosePanel, so the close button stays hidden until that time has
                        // passed.
                        float idleTime = spineData.PlayIdle();
                        Sequence closeSequence = DOTween.Sequence();
                        closeSequence.SetDelay(idleTime).AppendCallback(() =>
                        {
                            RegisterClosePanel();
                        });
                    },false));
                }
                break;
            case 2://出钻石
                // For a type-2 result, the pet shown first comes from jem_info.pet_resource_id,
                // and the diamond shown later comes from jem_info.resource_id.
                data = StaticConfig.ResourcesConfCfg.GetData(eggData.jem_info.pet_resource_id);
                if (data != null)
                {
                    petMode.SetActive(true);
                    petPos.gameObject.SetActive(true);
                    petName.text = data.Name;
                    StartCoroutine(CharacterManager.Instance.CreateGameObject(data.Unity_pet_prefabPath + "_UI",
                    petPos, (obj) =>
                    {
                        obj.transform.localPosition = Vector3.zero;
                        var spineData = obj.GetComponent<SkeletonGraphicPlayAnimationAtEvent>();
                        var pointAnim = 2f;
                        // petPos and the stage start at zero scale and grow to 1 together over
                        // 0.25 seconds. After pointAnim (2 seconds), the name text changes when
                        // the diamond config exists, and PetToDiamond swaps the pet for the
                        // diamond.
                        petPos.transform.localScale = stage.transform.localScale = Vector3.zero;
                        StartCoroutine(ScaleOverTime(0.25f, petPos.transform, new Vector3(1, 1, 1)));
                        Sequence closeSequence = DOTween.Sequence();
                        closeSequence.SetDelay(pointAnim).AppendCallback(() =>
                        {
                            StaticConfig.ResourcesConfCfg diamondConf = StaticConfig.ResourcesConfCfg.GetData(eggData.jem_info.resource_id);
                            if (diamondConf != null) 
                            {
                                petName.text = "精灵重复，已生成" + diamondConf.Name + "，可用于进阶";
                            }
                            StartCoroutine(PetToDiamond(diamondConf));
                        });
                    },false));
                }
                break;
        }
    }
    void StageUpMode()
    {
        petattribute_sc_Data petPO = (petattribute_sc_Data)dataList[1];
        stage.gameObject.SetActive(false);
        stageUpMode.SetActive(true);
        shandianImage.gameObject.SetActive(false);
        mengban.gameObject.SetActive(false);
        // The trigger is named after the next stage, so a stage_level of 2 fires trigger "3".
        stageUpAnimator.SetTrigger((petPO.stage_level+1).ToString());
    }

    void SetPet(int resourcesID)
    {
        var confData = StaticConfig.ResourcesConfCfg.GetData(resourcesID);
        if (confData != null)
        {
            StartCoroutine(CharacterManager.Instance.CreateGameObject(confData.Unity_pet_prefabPath + "_UI",
                petPos, (obj) =>
                {
                    obj.transform.localPosition = Vector3.zero;
                    var spineData = obj.GetComponent<SkeletonGraphicPlayAnimationAtEvent>();
                    float idleTime = spineData.PlayIdle();
                    petPos.gameObject.SetActive(true);
                    Sequence closeSequence = DOTween.Sequence();
                    closeSequence.SetDelay(idleTime).AppendCallback(() =>
                    {
                        RegisterClosePanel();
                    });
                },false));
        }
    }
    /// <summary>
    /// Wires the close button so that pressing it closes the PetTips panel type through UIManager.
    /// </summary>
    void RegisterClosePanel()
    {
        RegisterCloseBtn(() =>
        {
            MonoSinglton<UIManager>.Instance.ClosePanel(UIManager.PanelType.PetTips);
        });
    }
    void RegisterCloseBtn(Action action)
    {
        // Existing listeners are cleared first, so repeated registration leaves exactly one action
        // on the button.
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(() => { action?.Invoke(); });
        closeButton.gameObject.SetActive(true);
    }
    void OnDestroy()
    {
        if (null != sequence_Tween)
        {
            sequence_Tween.Kill();
        }
        if (null != sequence_Base)
        {
            sequence_Base.Kill();
        }
    }

    IEnumerator<object> PetToDiamond(StaticConfig.ResourcesConfCfg diamondConf)
    {
        // Shrinks petPos and the stage to zero, hides petPos, then restores its scale to 1. If
        // diamondConf is null the coroutine ends here, and no close button is registered.
        yield return StartCoroutine(ScaleOverTime(0.25f, petPos.transform, new Vector3(0, 0, 0)));
        petPos.gameObject.SetActive(false);
        petPos.transform.localScale = new Vector3(1, 1, 1);
        if (diamondConf != null)
        {
            // The sprite comes from the StageDiamond atlas at the config's icon path. The diamond
            // starts at zero scale and grows to 1 while the stage image is hidden.
            var atlas = (SpriteAtlas)GameConfig.package.LoadAssetSync<SpriteAtlas>("StageDiamond").AssetObject;
            diamond.sprite = atlas.GetSprite(diamondConf.Unity_stageDiamond_iconPath);
            diamond.gameObject.SetActive(true);
            diamond.transform.localScale = new Vector3(0, 0, 0);
            stage.gameObject.SetActive(false);
            yield return StartCoroutine(ScaleOverTime(0.25f, diamond.transform, new Vector3(1, 1, 1)));
            Sequence closeSequence = DOTween.Sequence();
            closeSequence.SetDelay(diamondCloseT).AppendCallback(() =>
            {
                RegisterClosePanel();
            });
        }
    }

    IEnumerator<object> ScaleOverTime(float duration, Transform transform, Vector3 targetScale)
    {
        // Each transform lerps from its own starting scale. For example, with duration 0.25, after
        // 0.125 seconds of frames both scales are halfway to the target. The loop can end short of
        // the target, so the final lines set both scales exactly to targetScale.
        Vector3 originalScale = transform.localScale;
        Vector3 stageOriginScale = stage.transform.localScale;
        float elapsedTime = 0f;
        float stageElapsedTime = 0f;

        while (elapsedTime < duration)
        {
            transform.localScale = Vector3.Lerp(originalScale, targetScale, elapsedTime / duration);
            stage.transform.localScale = Vector3.Lerp(stageOriginScale, targetScale, stageElapsedTime / duration);
            elapsedTime += Time.deltaTime;
            stageElapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.localScale = targetScale;
        stage.transform.localScale = targetScale;
    }
}
