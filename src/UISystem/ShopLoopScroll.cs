/*
 * Feeds a LoopScrollRect of shop entries: it hands out recycled cell objects from a stack pool and
 * passes each ShopLoopScrollData to its cell through the RefreshShopItem message. RefreshList
 * loads the data and measures how many cells fit on screen. MoveLeft and MoveRight then page by
 * that count, and onInit and onValueChanged report the first and last visible indices.
 */
using System;
using System.Collections.Generic;
using HotUpdate.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    /// <summary>
    /// 扩建系统的item
    /// </summary>
    public struct ShopLoopScrollData
    {
        /// <summary>
        /// 配置文件
        /// </summary>
        public StaticConfig.ResourcesConfCfg conf;

        public ShopLoopScrollData(StaticConfig.ResourcesConfCfg conf)
        {
            this.conf = conf;
        }
    }
    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class ShopLoopScroll : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        public GameObject item;

        public float scrollToCellSpeed = 6;

        Stack<Transform> pool = new Stack<Transform>();

        public Action<Vector2, int, int> onValueChanged;

        public Action<int, int> onInit;

        LoopScrollRect ls;

        public GameObject GetObject(int index)
        {
            // The requested index is ignored, so any pooled cell will do; a new copy of item is
            // made only when the pool is empty.
            if (pool.Count == 0)
            {
                return Instantiate(item);
            }
            Transform candidate = pool.Pop();
            candidate.gameObject.SetActive(true);
            return candidate.gameObject;
        }

        public void ReturnObject(Transform trans)
        {
            trans.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            // Reparenting with worldPositionStays false parks the inactive cell under the scroll
            // object until GetObject reuses it.
            trans.SetParent(transform, false);
            pool.Push(trans);
        }

        List<ShopLoopScrollData> dataList;

        public void ProvideData(Transform transform, int idx)
        {
            transform.SendMessage("RefreshShopItem", dataList[idx]);
        }

        int itemCount = 0;

        public void CalculateItemCount()
        {
            // Counts the visible cells: first 3 and last 7 give 5. It is recomputed only in
            // RefreshList.
            itemCount = ls.GetLastItem(out float lastItemDis) - ls.GetFirstItem(out lastItemDis) + 1;
        }

        public void MoveLeft()
        {
            // Pages back by one screenful: a first visible index of 8 with itemCount 5 targets 3,
            // while 2 gives -3 and clamps to 0. Math.Max keeps the upper bound at 0 for an empty
            // list, because Math.Clamp throws when max is below min.
            int firstItem = ls.GetFirstItem(out float distance) - itemCount;
            firstItem = Math.Clamp(firstItem, 0, Math.Max(dataList.Count - 1, 0));
            ls.ScrollToCell(firstItem, scrollToCellSpeed);
        }

        public void MoveRight()
        {
            // Targets the cell just past the last visible one, for example 7 to 8, capped at the
            // final index.
            int lastItem = ls.GetLastItem(out float distance) + 1;
            lastItem = Math.Clamp(lastItem, 0, Math.Max(dataList.Count - 1, 0));
            ls.ScrollToCell(lastItem, scrollToCellSpeed);
        }

        public void OnValueChanged(Vector2 pos)
        {
            onValueChanged?.Invoke(pos, ls.GetFirstItem(out float lastItemDis), ls.GetLastItem(out lastItemDis));
        }

        private void Awake()
        {
            ls = GetComponent<LoopScrollRect>();
            // The sources are wired in Awake, so they are set before any RefillCells call.
            ls.prefabSource = this;
            ls.dataSource = this;
        }

        private void OnEnable()
        {
            ls.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            ls.onValueChanged.RemoveAllListeners();
        }

        public void RefreshList(List<ShopLoopScrollData> dataList, int startItem = 0)
        {
            if (dataList != null)
            {
                this.dataList = dataList;
                ls.totalCount = dataList.Count;
                ls.RefillCells(startItem);
                // The count is measured after refilling, once the visible window shows the new
                // data.
                CalculateItemCount();
                onInit?.Invoke(ls.GetFirstItem(out float lastItemDis), ls.GetLastItem(out lastItemDis));
            }
            else
            {
                // A null list is only logged, and the previous data and cells stay as they were.
                DebugLogger.LogError("ShopLoopScroll RefreshList dataList == null");
            }
           
        }
    }
}
