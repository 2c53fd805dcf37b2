/*
 * A lazily opened tip panel that shows a message in a sized bubble and then hides or destroys it
 * after a delay. Instance opens the panel through UIManager on first use. destroy clears the
 * cached instance, so the next access opens a fresh panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : PanelBase
{
    /// <summary>
    /// 使用方法 TipsPanel.Instance.ShowTips("");
    /// </summary>
    private static TipsPanel _instance;

    public static TipsPanel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MonoSinglton<UIManager>.Instance
                    .OpenPanelSync(UIManager.PanelType.TipsPanel).GetComponent<TipsPanel>();
            }

            return _instance;
        }
    }

    public Text infoText_1;

    private GameObject tipsObj;

    private Sequence tipsSequence;

    private void Awake()
    {
        // The tip bubble must be the first child. ShowTips toggles only this child, so the panel
        // object itself stays alive between tips.
        tipsObj = transform.GetChild(0).gameObject;
    }

    public void ShowTips(string info, float interval = 1f, bool isDestroy = false)
    {
        infoText_1.text = info;
        tipsObj.SetActive(true);
        ContentSizeFitter contentSizeFitter = infoText_1.GetComponent<ContentSizeFitter>();
        // Text wider than 600 units is capped at 600 and grows in height instead; shorter text
        // keeps its own width.
        if (infoText_1.preferredWidth >= 600)
        {
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            infoText_1.rectTransform.sizeDelta = new Vector2(600, infoText_1.preferredHeight);
        }
        else
        {
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            infoText_1.rectTransform.sizeDelta = new Vector2(infoText_1.preferredWidth, infoText_1.preferredHeight);
        }
        // Each call kills the earlier tip's timer, so only the newest tip's interval hides or
        // destroys it.
        tipsSequence?.Kill();
        tipsSequence = DOTween.Sequence().AppendInterval(interval);
        tipsSequence.onComplete = () =>
        {
            // isDestroy is captured per call, so the newest tip decides between hiding the bubble
            // and destroying the panel.
            if (isDestroy)
            {
                destroy();
            }
            else
            {
                tipsObj.SetActive(false);
            }
        };
    }

    public void destroy()
    {
        Destroy(transform.gameObject);
        _instance = null;
    }
}
