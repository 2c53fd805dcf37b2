/*
 * Runs a first-time tutorial for the boat race. showNewGuide shows the intro panel, plays the
 * welcome audio and enables the continue button after 1.5 s. It also schedules an automatic
 * continue after 14 s. GuideContinue runs once: it stores that the player has seen the guide,
 * loads the boat and pet, sets currentStep to 1 and shows the first key hint. From then on, Update
 * reads the arrow keys for the current step and calls ShowGuideNextStep, which animates the boat
 * and schedules the next hint; step 4 ends the guide. The hints share hand1Obj, hand2Obj and
 * guideMesText, the label most recently set up by ReSetGuideSubGuide.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
public class RaceNewUserGuide : MonoBehaviour
{
    /// <summary>
    /// 新手引导界面
    /// </summary>
    public GameObject guideMokey;

    /// <summary>
    /// 继续游戏
    /// </summary>
    public Button continueBtn;

    /// <summary>
    /// 教育引导的文字
    /// </summary>
    private Text guideMesText;

    /// <summary>
    /// 新手引导Sequence
    /// </summary>
    private Sequence guidShowSequence;

    /// <summary>
    /// 左边点击控制按钮
    /// </summary>
    public Button leftPaddleBtn;

    /// <summary>
    /// 右边的点击按钮
    /// </summary>
    public Button rightPaddleBtn;

    /// <summary>
    /// PC引导图片
    /// </summary>
    public Image pcGuideImg;

    /// <summary>
    /// 左键的动画物体
    /// </summary>
    private GameObject hand1Obj;

    /// <summary>
    /// 右键的动画物体
    /// </summary>
    private GameObject hand2Obj;

    /// <summary>
    /// 宠物物体
    /// </summary>
    private GameObject petObj;

    /// <summary>
    /// 船的物体
    /// </summary>
    private GameObject boatObj;

    /// <summary>
    /// 演示界面
    /// </summary>
    public GameObject polyGoGuideObj;

    /// <summary>
    /// 右下角的宠物信息
    /// </summary>
    public GameObject stuInfoObj;

    /// <summary>
    /// 名称
    /// </summary>
    public Text name;

    /// <summary>
    /// 星象
    /// </summary>
    public Image starIcon;

    /// <summary>
    /// Only the first descendant named "board" gets its sprite replaced. If the asset fails to
    /// load, the old sprite stays.
    /// </summary>
    public void showNewGuide()
    {
        foreach (Transform child in guideMokey.GetComponentsInChildren<Transform>())
        {
            if (child.name == "board")
            {
                // 替换 spriteAtlas
                var boardSpriteAtlas = GameConfig.package.LoadAssetSync<Sprite>("board_2");
                if (boardSpriteAtlas != null && boardSpriteAtlas.AssetObject != null)
                {
                    // 获取
                    var image = child.GetComponent<Image>();
                    image.sprite = boardSpriteAtlas.AssetObject as Sprite;
                }
                break;
            }
        }

        guideMokey.SetActive(true);
        //欢迎欢迎 那就开始这一轮的冒险吧！
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_welcome");
        // The listener is added only when the button appears, 1.5 s after the panel opens. Calling
        // this again adds another listener, but GuideContinue's guard turns any repeat into a
        // no-op.
        float appendTime = 1.5f;
        DOTween.Sequence().SetDelay(appendTime).AppendCallback(() =>
        {
            continueBtn.gameObject.SetActive(true);
            continueBtn.onClick.AddListener(GuideContinue);
        });

        // The 14-second auto-continue is kept in a field so GuideContinue can kill it when the
        // player clicks first.
        guidShowSequence = DOTween.Sequence();
        guidShowSequence.SetDelay(14).AppendCallback(() =>
        {

            GuideContinue();
        });


    }


    /// <summary>
    /// Hides every part of the guide and destroys the objects it spawned. They are null-checked
    /// because they exist only after GuideContinue and their asset loads have run. hand2Obj is
    /// destroyed together with hand1Obj.
    /// </summary>
    public void hideNewGuide(List<object> data = null)
    {
        guideMokey.SetActive(false);
        continueBtn.gameObject.SetActive(false);
        leftPaddleBtn.gameObject.SetActive(false);
        rightPaddleBtn.gameObject.SetActive(false);
        pcGuideImg.gameObject.SetActive(false);
        polyGoGuideObj.SetActive(false);
        if (hand1Obj != null)
        {
            Destroy(hand1Obj);
            Destroy(hand2Obj);
        }
        if (petObj != null)
        {
            Destroy(petObj);
        }
        if (boatObj != null)
        {
            Destroy(boatObj);
        }
    }

    /// <summary>
    /// 引导结束
    /// </summary>
    private bool guideEnded;

    void GuideContinue()
    {
        // The button and the 14-second timer both reach this method, so the flag lets only the
        // first of them run the rest.
        if (guideEnded)
            return;
        if (guidShowSequence != null)
        {
            guidShowSequence.Kill();
            guidShowSequence = null;
        }
        guideEnded = true;
        guideMokey.SetActive(false);
        continueBtn.gameObject.SetActive(false);
        // Stores 1 in PlayerPrefs, so RaceThrougnCacheTools.RaceNewPlayer returns false from now
        // on.
        RaceThrougnCacheTools.SetRacePlayerStatus(true);
        // Update returns early while the step is 0; step 1 starts listening for the left arrow.
        currentStep = 1;
        // The boat and pet load in a coroutine, so boatObj may still be null during the first
        // steps; PlayBoatAni checks for that.
        CreatePlayer();
        ShowPCLeftClickGuide(); //pc引导
    }

    /// <summary>
    /// 显示PC端左键点击
    /// </summary>
    private void ShowPCLeftClickGuide()
    {
        pcGuideImg.gameObject.SetActive(true);
        var handle1 = GameConfig.package.LoadAssetSync<GameObject>("hand");
        if (handle1 != null && handle1.AssetObject != null)
        {
            // The hand sits at (-200, -50) under the PC guide image and is mirrored on x with a
            // scale of -1.
            hand1Obj = Instantiate(handle1.AssetObject as GameObject);
            hand1Obj.SetActive(true);
            hand1Obj.transform.SetParent(pcGuideImg.transform, false);
            hand1Obj.transform.localPosition = new Vector3(-200, -50, 0);
            hand1Obj.transform.localScale = new Vector3(-1, 1, 1);
            ReSetGuideSubGuide(hand1Obj, "按住键盘左键，控制小船前进方向");
            if (guideMesText != null)
            {
                // ReSetGuideSubGuide has just pointed guideMesText at this hand's label. Setting
                // its x scale to -1 as well keeps the text reading the right way inside the
                // mirrored hand.
                guideMesText.transform.localScale = new Vector3(-1, 1, 1);
            }
        }


        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_pc_left");

    }
    /// <summary>
    /// 显示移动左键点击
    /// </summary>
    private void ShowMobileLeftClickGuide()
    {
        // Both paddle buttons are shown, but only the left one is wired to advance the steps.
        leftPaddleBtn.gameObject.SetActive(true);
        rightPaddleBtn.gameObject.SetActive(true);
        leftPaddleBtn.onClick.AddListener(
            ShowGuideNextStep
        );


        var handle1 = GameConfig.package.LoadAssetSync<GameObject>("hand");
        if (handle1 != null && handle1.AssetObject != null)
        {
            hand1Obj = Instantiate(handle1.AssetObject as GameObject);
            hand1Obj.SetActive(true);
            hand1Obj.transform.SetParent(leftPaddleBtn.transform, false);
            hand1Obj.transform.localPosition = new Vector3(0, 0, 0);
            hand1Obj.transform.localScale = new Vector3(-1, 1, 1);
            // With these paddings the label moves 200 left (the fixed 100 plus 100), and the
            // bubble moves +60 then -100, a net 40 down.
            ReSetGuideSubGuide(hand1Obj, "点击左浆，控制小船前进方向", 100, 60);


            if (guideMesText != null)
            {
                guideMesText.transform.localScale = new Vector3(-1, 1, 1);
            }
        }


        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_left");

    }

    /// <summary>
    /// Adds the second hand for the right-key step at (233, -50). The hand is not mirrored, so the
    /// label's scale goes back to 1. guideMesText now refers to this hand's label.
    /// </summary>
    void ShowRightClickGuideStep()
    {
        string guideMes = "";
        if (guideMesText != null)
        {
            guideMes = "按住键盘右键，控制小船前进方向";
        }
        var handle1 = GameConfig.package.LoadAssetSync<GameObject>("hand");
        if (handle1 != null && handle1.AssetObject != null)
        {
            hand2Obj = Instantiate(handle1.AssetObject as GameObject);
            hand2Obj.SetActive(true);
            hand2Obj.transform.SetParent(pcGuideImg.transform, false);
            hand2Obj.transform.localPosition = new Vector3(233, -50, 0);

            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_pc_right");

            // With both paddings at 0, only the fixed shifts apply: the label moves 100 left and
            // the bubble 100 down.
            ReSetGuideSubGuide(hand2Obj, guideMes, 0, 0);
            hand2Obj.transform.localScale = new Vector3(1, 1, 1);
            guideMesText.transform.localScale = new Vector3(1, 1, 1);




        }

    }


    void ShowDoubleClickGuideStep()
    {
        string guideMes = "";
        if (guideMesText != null)
        {
            guideMes = "同时按住键盘左右键，小船加速前进";
        }

        // Both hands were hidden in earlier steps; the double-key hint shows them again together.
        hand1Obj.SetActive(true);
        hand2Obj.SetActive(true);

        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_pc_doubleclick");

        // hand2's bubble was placed by the right-key step (guideMesText is its label); only the
        // message changes, as ReSetGuideSubGuide's offsets are relative and would move it again.
        guideMesText.text = guideMes;

        //单手的遮罩层不用

        hand1Obj.GetComponent<GuidTipsControl>().guidMesUp.SetActive(false);

        var guidTipsControl = hand1Obj.GetComponent<GuidTipsControl>();
        hand1Obj.SetActive(true);
        hand2Obj.SetActive(true);
        var animator = guidTipsControl.handObj.GetComponent<Animator>();
        if (animator != null)
        {
            // Rebind resets the hand's Animator, which restarts its animation from the beginning.
            animator.Rebind();//重置所有到默认值
        }

    }

    /// <summary>
    /// Moves the hand's message bubble by topPadding - 100 on y and its label by -(100 +
    /// leftPadding) on x. For example, topPadding 60 gives 60 - 100 = -40. The shifts add to the
    /// current positions, so every call on the same hand moves the bubble and label again. The
    /// label becomes guideMesText, which later steps rescale or retext.
    /// </summary>
    private void ReSetGuideSubGuide(GameObject handObj, string guideMes, float leftPadding = 0, float topPadding = 0)
    {
        var guidTipsControl = handObj.GetComponent<GuidTipsControl>();

        // 获取 Prefab 的 RectTransform
        guidTipsControl.guidMesUp.SetActive(true);
        RectTransform rectTransform = guidTipsControl.guidMesUp.transform as RectTransform;

        // 设置新的 Pos Y
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y + topPadding, 0);




        var mesText = guidTipsControl.guidMesUp.GetComponentInChildren<Text>();
        mesText.text = guideMes;
        mesText.gameObject.SetActive(true);
        guideMesText = mesText;
        // 获取 文字的位置
        var _rectTransform = mesText.transform as RectTransform;
        // 设置新的 Pos X
        mesText.transform.localPosition = new Vector3(_rectTransform.localPosition.x - 100 - leftPadding, _rectTransform.localPosition.y, 0);

        // 获取 Prefab 的 RectTransform
        RectTransform rectParentTransform = guidTipsControl.guidMesUp.transform as RectTransform;
        // 设置新的 Pos Y
        rectParentTransform.localPosition = new Vector3(rectParentTransform.localPosition.x, rectParentTransform.localPosition.y - 100, 0);

    }

    /// <summary>
    /// Step meanings: 1 waits for left, 2 waits for right, 3 waits for both, and 4 ends the guide.
    /// The 1.5 s and 1.7 s delays let the praise audio and boat paddling play before the next hint
    /// appears.
    /// </summary>
    private void ShowGuideNextStep()
    {
        currentStep++;
        //根据currentSetp引导步骤，展示对应步骤提示
        if (currentStep == 2)//当前是左按键按下
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_after_left_good");
            PlayBoatAni(true, false);
            if (hand1Obj != null)
            {
                hand1Obj.SetActive(false);
            }
            DOTween.Sequence().SetDelay(1.5f).AppendCallback(() =>
            {
                ShowRightClickGuideStep();
            });


        }
        else if (currentStep == 3)//现在右键点击
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_after_right_good");
            PlayBoatAni(false, true);
            if (hand2Obj != null)
            {
                hand2Obj.SetActive(false);
            }
            DOTween.Sequence().SetDelay(1.7f).AppendCallback(() =>
            {
                ShowDoubleClickGuideStep();
            });

        }
        else if (currentStep == 4)
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("race_guide_double_good");
            PlayBoatAni(true, true);
        }

        if (currentStep >= 4)
        {
            // At 2 s the boat switches to its speed-up loop and audio stops; at 2.5 s the whole
            // guide is hidden through CanvasMaskController.
            DOTween.Sequence().SetDelay(2f).AppendCallback(() =>
            {
                boatObj.GetComponent<SpineController.InteractionController>().PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.speed_up_L2_loop);
                MonoSinglton<AudioManager>.Instance.stopPlay();
            });
            DOTween.Sequence().SetDelay(2.5f).AppendCallback(() =>
            {
                CanvasMaskController.Instance.hideNewGuide();
            });

        }

    }

    private int currentStep;//当前引导步骤

    private bool leftClickIng;//左键正在点击中

    private bool rightClickIng;//右键正在点击中
    /// <summary>
    /// Steps 1 and 2 need a single arrow key down. Step 3 needs both keys within about half a
    /// second: each key down sets its flag and starts a 0.5 s reset that clears both flags. For
    /// example, left at 0 s and right at 0.3 s advances, but right at 0.6 s comes after the first
    /// reset has cleared the left flag. There is no branch for step 4, so keys do nothing after the
    /// last step.
    /// </summary>
    private void Update()
    {
        if (currentStep == 0)
        {
            return;
        }

        if (currentStep == 1)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                ShowGuideNextStep();
            }
        }
        else if (currentStep == 2)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                ShowGuideNextStep();
            }
        }
        else if (currentStep == 3)
        {
            if (!leftClickIng)
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    leftClickIng = true;
                    StartCoroutine(DelayResetClick());
                }
            }
            if (!rightClickIng)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    rightClickIng = true;
                    StartCoroutine(DelayResetClick());
                }
            }

            // The check runs after both key checks, so pressing both keys in the same frame also
            // counts.
            if (leftClickIng && rightClickIng)
            {
                ShowGuideNextStep();
            }
        }

    }


    IEnumerator DelayResetClick()
    {
        yield return new WaitForSeconds(0.5f);
        leftClickIng = false;
        rightClickIng = false;
    }

    private void CreatePlayer()
    {
        stuInfoObj.SetActive(true);
        name.text = PlayerData_BeforeClassGame.Instance.stuInfo.name;
        // The pet prefab path is the configured path for the player's pet resource id, plus the
        // "_UI" suffix.
        var res = StaticConfig.ResourcesConfCfg.GetData(PlayerData_BeforeClassGame.Instance.stuInfo.petInfo.resourceId).Unity_pet_prefabPath + "_UI";
        StartCoroutine(CreatePet(res, this.transform));
    }

    /// <summary>
    /// 播放小船动画
    /// </summary>
    /// <param name="left">是否左边漿滑动</param>
    /// <param name="right">是否右边漿滑动</param>
    private void PlayBoatAni(bool left, bool right)
    {
        // Left only, right only and both map to left_paddling, right_paddling and paddling;
        // neither maps to idle. Nothing plays until the boat has loaded.
        if (boatObj != null)
        {
            var boatcontroller = boatObj.GetComponent<SpineController.InteractionController>();
            if (left && right)//都滑动了
            {
                boatcontroller.PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.paddling);
            }
            else if (left)// 左边
            {
                boatcontroller.PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.left_paddling);
            }
            else if (right)
            {
                boatcontroller.PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.right_paddling);
            }
            else
            {
                boatcontroller.PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.idle);
            }
        }
    }

    IEnumerator CreatePet(string resPath, Transform parent)
    {
        polyGoGuideObj.SetActive(true);

        // The boat loads before the pet, so boatObj exists for boat animations while the pet is
        // still loading.
        var boat = GameConfig.package.LoadAssetAsync<GameObject>("boat_UI");
        yield return boat;
        // Boat and pet both go under the same parent: the boat at (0, -462) with scale 0.56, and
        // the pet at (0, -493) with scale 0.38.
        boatObj = boat.InstantiateSync(parent.transform);
        var boatPos = new Vector3(0, -462, 0);
        boatObj.transform.localScale = new Vector3(0.56f, 0.56f, 0.56f);
        boatObj.transform.localPosition = boatPos;
        boatObj.GetComponent<SpineController.InteractionController>().PlayeBoatAnim(SpineController.InteractionController.AnimType_Boat.idle);

        var op = GameConfig.package.LoadAssetAsync<GameObject>(resPath);
        yield return op;
        petObj = op.InstantiateSync(parent.transform);
        var posVector = new Vector3(0, -493, 0);
        petObj.transform.localScale = new Vector3(0.38f, 0.38f, 0.38f);
        petObj.transform.localPosition = posVector;

        petObj.GetComponent<SpineController.InteractionController>().PlayeAnim(SpineController.InteractionController.AnimType.idle);
    }
}
