/*
 * Builds one display row from a VoiceWordScrollData: it sets the row's layout size, then loads and
 * instantiates a ContentItem prefab under this transform for each word, fills it through
 * VoiceWordItem, and places it at the x position and width ParseWords computed. Row height is 111
 * with pinyin and 60 without, and items sit 11 units higher without pinyin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class VoiceContentItem : MonoBehaviour
{
    public LayoutElement element;

    /// <summary>
    /// Matches the 1284 wrap width used by ParseWords.
    /// </summary>
    private float preferredWidth = 1284f;

    // The word items are copies of ContentItem, so its handles are held until the row goes.
    private List<AssetOperationHandle> handles = new List<AssetOperationHandle>();

    private void RefreshWordScrollItem(VoiceWordScrollData voiceWordsContent)
    {
        if (voiceWordsContent == null)
        {
            return;
        }
        //A 布局自身相关
        float preferredHeight = voiceWordsContent.supportPinyin ? 111 : 60;
        float sty = voiceWordsContent.supportPinyin ? 0 : 11;
        element.preferredHeight = preferredHeight;
        element.preferredWidth = this.preferredWidth;

        //A 循环文本
        for (int i = 0; i < voiceWordsContent.voiceWordslist.Count; i++)
        {
            VoiceWord voiceWords = voiceWordsContent.voiceWordslist[i];
            AssetOperationHandle handleA = GameConfig.package.LoadAssetSync<GameObject>($"ContentItem");
            // Each word loads its own handle, and the handle is kept even when its asset failed to
            // load.
            handles.Add(handleA);
            if (handleA != null && handleA.AssetObject != null)
            {
                GameObject itemObj = handleA.InstantiateSync(transform);

                VoiceWordItem vItem = itemObj.GetComponent<VoiceWordItem>();
                if (vItem != null)
                {
                    vItem.RefreshWordScrollItem(voiceWords, voiceWordsContent.supportPinyin, voiceWordsContent.showScore);
                }

                RectTransform rectTransform = itemObj.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector3(voiceWords.location_x, sty, 0);
                rectTransform.sizeDelta = new Vector2(voiceWords.preferredWidth, preferredHeight);
            }
        }

    }

    private void OnDestroy()
    {
        foreach (AssetOperationHandle handle in handles)
        {
            // Null handles are skipped.
            handle?.Release();
        }
    }
}
