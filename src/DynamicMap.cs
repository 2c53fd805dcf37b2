/*
 * Loads the race map prefab named in player data, or "sea_water" when that is empty, and
 * instantiates it under this object. It then walks the whole hierarchy, adds 2D colliders by tag
 * to objects near the origin and hides coins already listed in player data. Only after that does
 * it broadcast DynamicMapProgress as a success. On ClearAllResource the object destroys itself.
 */
using HotUpdate;
using HotUpdate.UI.Common.bean;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

public class DynamicMap : MonoBehaviour
{
    /// <summary>
    /// Compared with each object's local z, which is relative to its parent; an object at z = 25
    /// gets no collider, but its children are still visited.
    /// </summary>
    private int colliderRange = 20;//左右20范围内的障碍物进行碰撞

    /// <summary>
    /// Increases once per award_barrier that passes the range check, in depth-first order, so coin
    /// names are gold_0, gold_1 and so on.
    /// </summary>
    private int goldIndex = 0;//记录金币下标

    /// <summary>
    /// Static entry point that instantiates the DynamicMap prefab under the given parent once its
    /// asynchronous load completes.
    /// </summary>
    public static void LoadResource(Transform transform)
    {
        GameConfig.package.LoadAssetAsync<GameObject>("DynamicMap").Completed += (handle) =>
        {
            Instantiate((GameObject)handle.AssetObject, transform);
        };
    }
    void Start()
    {
        var mapName = "sea_water";
        //加载地图
        if (!string.IsNullOrEmpty(PlayerData_RaceThrough.Instance.mapInfos))
        {
            mapName = PlayerData_RaceThrough.Instance.mapInfos;
        }
        CommonData.WriteIntoTxt("mapInfos mapName:" + mapName);
        var mapHandle = GameConfig.package.LoadAssetSync<GameObject>(mapName);
        MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100", "ready", "", PlayerData_BeforeClassGame.Instance.stuInfo.batchId.ToString(), "", mapName);
        // The map is set up in the Completed handler.
        mapHandle.Completed += (handle) =>
        {
            CommonData.WriteIntoTxt("mapInfos mapName Completed");
            var map = Instantiate((GameObject)handle.AssetObject, transform);
            CommonData.WriteIntoTxt("TraverseMaps start");
            TraverseMaps(map);
            CommonData.WriteIntoTxt("TraverseMaps end");

            ResDownLoadProgressBean progressBean = new ResDownLoadProgressBean();
            progressBean.LoadStatus = LoadStatus.LoadSuccess;

            // DynamicMapProgress is only sent after the map is instantiated and colliders are added, so
            // listeners see a ready map.
            EventManager.instance.SendEvent(GameEvent.DynamicMapProgress, new List<object>() { progressBean });
        };
        CommonData.WriteIntoTxt("End load mapInfos  mapName:" + mapName + ",res:" + mapHandle);
    }
    private void TraverseMaps(GameObject obj)
    {
        // An object with no tag, or one outside the z range, is only used to recurse into its
        // children.
        if (!string.IsNullOrEmpty(obj.tag) && obj.transform.localPosition.z >= -colliderRange && obj.transform.localPosition.z <= colliderRange)
        {

            if (obj.tag.Equals("award_barrier"))
            {
                //重置金币标签
                obj.name = "gold_" + (goldIndex++);
                // For example, if coinNames holds "gold_2", the third coin that passes the range
                // check is deactivated and gets no collider.
                if (PlayerData_RaceThrough.Instance.coinNames != null && PlayerData_RaceThrough.Instance.coinNames.Count > 0 && PlayerData_RaceThrough.Instance.coinNames.Contains(obj.name))
                {
                    obj.SetActive(false);
                }
                //只有在激活状态下的物品需要添加圈圈
                if (obj.activeInHierarchy)
                {
                    obj.AddComponent<CircleCollider2D>();
                }
            }
            else if (obj.tag.Equals("level_barrier"))//添加前后边界的碰撞
            {
                var circle2d = obj.AddComponent<BoxCollider2D>();
                // The width is forced to 14 and the prefab's height is kept.
                circle2d.size = new Vector2(14, circle2d.size.y);
            }
            else if(obj.tag == "scene_barrier")
            {
                obj.AddComponent<PolygonCollider2D>();
            }
        }
        // Recursion is depth-first, and it runs for every child whether or not the parent matched.
        foreach (Transform item in obj.transform)
        {
            TraverseMaps(item.gameObject);
        }
    }
    /// <summary>
    /// 监听清理场景资源
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    /// <summary>
    /// 取消监听 清理场景资源
    /// </summary>
    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    private void ClearAllResourceValue(List<object> data)
    {
        OnDestory();
    }

    /// <summary>
    /// This is not Unity's OnDestroy message; ClearAllResourceValue calls it to destroy this
    /// object.
    /// </summary>
    public void OnDestory()
    {
        if (transform != null)
        {
            Destroy(transform.gameObject);
        }
    }
}
