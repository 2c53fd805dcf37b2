using System.Collections.Generic;
using Protocol;
using UnityEngine;

/// <summary>
/// Like barrage of the lobby: each like pushed from the classroom (GameEvent.IrcLikeNativeToUnity
/// with an ircmessage_sc_like_bean) spawns a "BarrageItem" under this object, which scrolls it
/// across and then removes itself. The two counters are shared by all items so that consecutive
/// items differ in background and row.
/// </summary>
public class BarrageController : MonoBehaviour
{
    /// <summary>
    /// Background sprite of the next item, 0..2.
    /// </summary>
    public static int barrageBgIndex;

    /// <summary>
    /// Row of the next item, 0 or 1.
    /// </summary>
    public static int barrageLine;

    private const string itemName = "BarrageItem";

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.IrcLikeNativeToUnity, OnLike);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.IrcLikeNativeToUnity, OnLike);
    }

    private void OnLike(List<object> data)
    {
        var like = data != null && data.Count > 0 ? data[0] as ircmessage_sc_like_bean : null;
        if (like == null)
        {
            return;
        }
        var handle = GameConfig.package.LoadAssetSync<GameObject>(itemName);
        var prefab = handle.AssetObject as GameObject;
        if (prefab == null)
        {
            Debug.LogError("BarrageController: no prefab " + itemName);
            return;
        }
        GameObject item = Instantiate(prefab, transform);
        item.SendMessage("getBarrageItemData", like);
    }
}
