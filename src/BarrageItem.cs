/*
 * Builds one scrolling "like" barrage entry from an ircmessage_sc_like_bean. When the component
 * starts it picks a background in rotation. A caller passes the like data to getBarrageItemData,
 * which fills in the text and starts the StartHeadImg coroutine to load the sender's avatar. Once
 * that load finishes or falls back to a local sprite, the coroutine shows the avatar mask and
 * calls StartRoll. StartRoll places the entry on one of two rows and tweens it off the left edge,
 * then destroys it. The rotating background index and the row index live in static fields on
 * BarrageController, so all entries share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

public class BarrageItem : MonoBehaviour
{
    /// <summary>
    /// Scroll speed in local units per second, because the tween below is speed based rather than
    /// timed.
    /// </summary>
    private int barrageSpeed = 300;
    public List<Sprite> barrageBgs;
    public List<Sprite> heads;

    private GameObject barrageBg;
    private GameObject mask;
    private GameObject head;
    private GameObject content;

    void Start()
    {
        showBarrageBg();
    }

    //展示弹幕背景
    private void showBarrageBg()
    {
        // The shared index cycles 0, 1, 2: if another entry has pushed it to 3, it wraps to 0
        // before use.
        if (BarrageController.barrageBgIndex > 2)
        {
            BarrageController.barrageBgIndex = 0;
        }

        if (barrageBg == null)
        {
            barrageBg = transform.Find("BarrageBg").gameObject;
        }

        // barrageBgs needs at least three sprites for indices 0 to 2.
        barrageBg.GetComponent<Image>().sprite = barrageBgs[BarrageController.barrageBgIndex];
        BarrageController.barrageBgIndex++;
    }

    //开始滚动弹幕
    void StartRoll()
    {
        var canvasScale = gameObject.GetComponentInParent<Canvas>().transform.localScale;
        // The row offset is a sixth of the screen height in canvas units times the shared row. For
        // example, with Screen.height 1080 and canvas scale 0.5, row 1 sits 360 units lower than
        // row 0. The row then alternates 0, 1, 0.
        float posy = (Screen.height / canvasScale.x) / 6.0f * BarrageController.barrageLine;
        BarrageController.barrageLine++;
        if (BarrageController.barrageLine > 1)
        {
            BarrageController.barrageLine = 0;
        }

        var rectTransform = transform.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,
            rectTransform.anchoredPosition.y - posy);
        // Target x is minus the entry's width plus the screen width, so the whole entry passes off
        // the left side before it stops.
        var dot = transform.DOLocalMoveX(
                        -(transform.GetComponent<RectTransform>().rect.width + Screen.width), barrageSpeed)
                    .SetSpeedBased()
                    .SetEase(Ease.Linear)
                ;
        // Each entry destroys itself when its tween completes.
        dot.onComplete += delegate() { Destroy(transform.gameObject); };
    }

    /**
     * 解析为点赞数据
     * @param barrageItemData
     */
    public void getBarrageItemData(ircmessage_sc_like_bean barrageItemData)
    {
        if (barrageItemData == null)
        {
            return;
        }

        if (content == null)
        {
            content = transform.Find("BarrageBg/content").gameObject;
        }

        if (mask == null)
        {
            mask = transform.Find("BarrageBg/maskBg").gameObject;
        }

        if (head == null)
        {
            head = transform.Find("BarrageBg/maskBg/mask/head").gameObject;
        }

        // The avatar mask stays hidden until StartHeadImg has set a sprite.
        mask.SetActive(false);
        // Each name that matches the local student is replaced with "我" on the passed bean itself,
        // so the caller's object changes too.
        if (GameConfig.stu_id == barrageItemData.fromStudent.stuId)
        {
            barrageItemData.fromStudent.name = "我";
        }

        if (GameConfig.stu_id == barrageItemData.toStudent.stuId)
        {
            barrageItemData.toStudent.name = "我";
        }

        //设置文本
        content.GetComponent<Text>().text = barrageItemData.fromStudent.name + "给" +
                                            barrageItemData.toStudent.name + "点了一个赞";
        //设置头像
        StartCoroutine(StartHeadImg(head.GetComponent<Image>(), barrageItemData.fromStudent.avtarIcon));
    }

    IEnumerator StartHeadImg(Image image, string url)
    {
        if (!string.IsNullOrEmpty(url) && !url.Contains(".gif"))
        {
            var www = new WWW(url);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                if (texture != null)
                {
                    var sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0.5f, 0.5f));
                    if (sp != null)
                    {
                        image.sprite = sp;
                    }
                    else
                    {
                        //设置本地
                        setHeadImageDefault();
                    }
                }
                else
                {
                    setHeadImageDefault();
                }
            }
            www.Dispose();
        }
        else
        {
            //设置本地
            setHeadImageDefault();
        }

        // The mask shows and rolling starts only here, so a barrage does not move until the avatar
        // request has finished.
        mask.SetActive(true);
        //开始滚动
        StartRoll();
    }

    //头像本地替换
    private void setHeadImageDefault()
    {
        // Random.Range with ints excludes the upper bound, so this picks index 0 to 4 and heads
        // needs at least five sprites.
        head.GetComponent<Image>().sprite = heads[UnityEngine.Random.Range(0, 5)];
    }
}
