using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pet-mode guide hint. SetTips shows the "GuideTips" view on the UI canvas at the target, offset
/// by pos, with the tip text, the icon named by iconName and the highlight size; ClearTips hides
/// it. The view is made once and reused.
/// </summary>
public class GuideManager : MonoSinglton<GuideManager>
{
    private const string viewName = "GuideTips";

    private GameObject tipsObj;

    public void SetTips(RectTransform target, string tip, string iconName, Vector3 pos, Vector2 size, GameConfig.GuideMesPosition mesPos)
    {
        if (tipsObj == null)
        {
            var handle = GameConfig.package.LoadAssetSync<GameObject>(viewName);
            var prefab = handle.AssetObject as GameObject;
            if (prefab == null)
            {
                Debug.LogError("GuideManager: no view " + viewName);
                return;
            }
            tipsObj = Instantiate(prefab, MonoSinglton<UIManager>.Instance.canvas.transform);
            tipsObj.name = viewName;
        }

        tipsObj.SetActive(true);
        // Drawn last so it sits above the panels.
        tipsObj.transform.SetAsLastSibling();
        if (target != null)
        {
            tipsObj.transform.position = target.position + pos;
        }

        var frame = tipsObj.transform.Find("Frame") as RectTransform;
        if (frame != null)
        {
            frame.sizeDelta = size;
        }

        var text = tipsObj.transform.Find("Text");
        if (text != null)
        {
            text.GetComponent<Text>().text = tip;
        }

        var icon = tipsObj.transform.Find("Icon");
        if (icon != null)
        {
            var image = icon.GetComponent<Image>();
            image.sprite = string.IsNullOrEmpty(iconName) ? null : GameConfig.package.LoadAssetSync<Sprite>(iconName).AssetObject as Sprite;
            icon.gameObject.SetActive(image.sprite != null);
        }
    }

    public void ClearTips()
    {
        if (tipsObj != null)
        {
            tipsObj.SetActive(false);
        }
    }
}
