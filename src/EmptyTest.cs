/*
 * Entry screen that shows test scene buttons in the editor and a background image otherwise. It
 * resizes that background to cover the canvas at a 1920 by 1080 ratio. Each button stores a scene
 * name in GameConfig.scene_name before asking NativeManager to load, so the name is always set
 * first.
 */
using BeforeClassGame.Interaction;
using UnityEngine;
using UnityEngine.UI;

public class EmptyTest : MonoBehaviour
{
    public GameObject TestButtons;
    public Button PetFeedButton;
    public Button BeforeClassGameBtn;
    public Button RaceThroughBtn;
    public Image bgImg;
    void Start()
    {
        if (DebugConfig.isEditor())
        {
            TestButtons.gameObject.SetActive(true);
            bgImg.gameObject.SetActive(false);
        }
        else
        {
            TestButtons.gameObject.SetActive(false);
            bgImg.gameObject.SetActive(true);
        }
        PetFeedButton.onClick.AddListener(SwitPetFeedPenel);
        BeforeClassGameBtn.onClick.AddListener(SwitchBeforeClassPenel);
        RaceThroughBtn.onClick.AddListener(SwitchRaceThroughPenel);
        ScreenAspectRatio();
    }

    //宠物养成
    private void SwitPetFeedPenel()
    {
        GameConfig.scene_name = "PetCultivate";
        MonoSinglton<NativeManager>.Instance.TestLoadPetscen();
    }

    //课前跑酷
    private void SwitchBeforeClassPenel()
    {
        GameConfig.scene_name = "BeforeClassGame";
        MonoSinglton<NativeManager>.Instance.TestLoadPetscen();
    }
    
    //课中跑酷
    private void SwitchRaceThroughPenel()
    {
        GameConfig.scene_name = "RaceThrough";
        MonoSinglton<NativeManager>.Instance.TestLoadPetscen();
    }

    // 美术在制作BG的时候 使用的是 1920 x 1080 的画幅 但是会存在屏幕适配问题 在不同的尺寸下 会出现不能全屏的问题 建议是固定BG的大小 使用等比缩放
    private void ScreenAspectRatio()
    {
        //求出画布初始纵横比
        Vector2 sourceSize = this.transform.GetComponent<RectTransform>().sizeDelta;
        // Aspect ratio of the canvas, width over height; a zero height would give infinity or NaN
        // here.
        float sourceScreenRadio = sourceSize.x / sourceSize.y;
        //美术出图比例 1920 : 1080
        Vector2 targetSize = new Vector2(1920f, 1080f);
        float targetScreenRadio = targetSize.x / targetSize.y;
        
        RectTransform rectTransform = (RectTransform)this.bgImg.transform;
        // 横向和纵向的占比 分别求大者 按照大者做适配方案 
        if (targetScreenRadio > sourceScreenRadio)//图片比屏幕更趋近于横版
        {
            // The canvas is narrower than 16:9, so height is matched and width runs past the
            // canvas. For example, a canvas of 1440 by 1080 has ratio 1.33, below 1.78, so sizeY
            // is 1080 and sizeX is ceil(1080/1080*1920) = 1920, and the sides overflow.
            int sizeY =  Mathf.CeilToInt(sourceSize.y);
            int sizeX = Mathf.CeilToInt(sizeY / targetSize.y * targetSize.x);
            rectTransform.sizeDelta = new Vector2(sizeX, sizeY);
        }
        else//图片比屏幕更趋近于竖版
        {
            // The canvas is at least as wide as 16:9, so width is matched and height overflows.
            // For example, 2400 by 1080 gives sizeX 2400 and sizeY ceil(2400/1920*1080) = 1350.
            int sizeX =  Mathf.CeilToInt(sourceSize.x);
            int sizeY = Mathf.CeilToInt(sizeX / targetSize.x * targetSize.y);
            rectTransform.sizeDelta = new Vector2(sizeX, sizeY);
        }
    }
}
