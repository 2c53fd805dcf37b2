/*
 * Feeds a LoopScrollRect with egg entries. The component registers itself as the rect's prefab
 * source and data source the first time the ls property is read. It hands out cells from a stack
 * of returned transforms, or as new copies of item, and fills each cell by sending it the entry at
 * its index. RefreshList has to run before cells are filled or moved, because ProvideData,
 * MoveLeft and MoveRight read dataList. After each refill it counts the visible cells, and that
 * count lets MoveLeft step back one screen at a time.
 */
using HotUpdate;
using System;
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UISystem
{
    /// <summary>
    /// Pairs an egg entry with an isEmpty flag, which defaults to false.
    /// </summary>
    public struct EggLoopScrollData
    {
        public EggBackpack eggData;
        public bool isEmpty;

        public EggLoopScrollData(EggBackpack eggData, bool isEmpty = false)
        {
            this.eggData = eggData;
            this.isEmpty = isEmpty;
        }
    }

    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class EggLoopScroll :  MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        public float scrollToCellSpeed = 500f; // 滚动到指定元素的速度
        public GameObject item;

        LoopScrollRect _ls;
        Stack<Transform> pool = new Stack<Transform>();
        /// <summary>
        /// Fetched on first read, and at that point this component is wired in as both sources. Any
        /// member that touches ls therefore makes sure the rect asks this component for cells and
        /// data.
        /// </summary>
        private LoopScrollRect ls
        {
            get
            {
                if (_ls == null)
                {
                    _ls = GetComponent<LoopScrollRect>();
                    _ls.prefabSource = this;
                    _ls.dataSource = this;
                }
                return _ls;
            }
        }

        public Action<Vector2, int, int> onValueChanged;
        public Action<int, int> onInit;

        public int returnNum = 0;

        List<EggLoopScrollData> dataList;
        int itemCount = 0;

        /// <summary>
        /// The index is ignored. The most recently returned cell is reused if there is one;
        /// otherwise a new copy of item is created.
        /// </summary>
        public GameObject GetObject(int index)
        {
            if (pool.Count == 0)
            {
                return Instantiate(item);
            }
            var t = pool.Pop();
            t.gameObject.SetActive(true);
            return t.gameObject;
        }

        /// <summary>
        /// Cells can clean up through ScrollCellReturn, with no receiver required. Each is then
        /// hidden and moved under this object, keeping its local transform, before being pushed for
        /// GetObject to reuse.
        /// </summary>
        public void ReturnObject(Transform trans)
        {
            trans.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            trans.SetParent(transform, false);
            pool.Push(trans);
            HotUpdate.Tools.DebugLogger.LogError("return-egg");
        }

        /// <summary>
        /// There is no bounds check, so idx must lie inside dataList. RefreshList keeps this true
        /// by setting totalCount to dataList.Count.
        /// </summary>
        public void ProvideData(Transform transform, int idx)
        {
            transform.SendMessage("RefreshEggScrollItem", dataList[idx]);
        }

        /// <summary>
        /// The visible range is inclusive: first 3 and last 7 give 5 cells.
        /// </summary>
        public void CalculateItemCount()
        {
            var first = ls.GetFirstItem(out float _);
            var last = ls.GetLastItem(out float _);
            itemCount = last - first + 1;
        }

        /// <summary>
        /// Steps back one visible page. With first 10 and itemCount 5 the target is 5. With first 2
        /// the result is -3, which is clamped to 0.
        /// </summary>
        public void MoveLeft()
        {
            var first = ls.GetFirstItem(out float _);
            int targetIdx = first - itemCount;
            targetIdx = Math.Clamp(targetIdx, 0, dataList.Count -1);
            ls.ScrollToCell(targetIdx, scrollToCellSpeed);
        }

        /// <summary>
        /// Targets the cell just past the last visible one, clamped to the final index. With 8
        /// entries and last 7, it stays at 7.
        /// </summary>
        public void MoveRight()
        {
            var last = ls.GetLastItem(out float _);
            int targetIdx = last + 1;
            targetIdx = Math.Clamp(targetIdx, 0, dataList.Count - 1);
            ls.ScrollToCell(targetIdx, scrollToCellSpeed);
        }

        public void OnValueChanged(Vector2 pos)
        {
            onValueChanged?.Invoke(pos, ls.GetFirstItem(out _), ls.GetLastItem(out _));
        }

        private void OnEnable()
        {
            ls.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            // RemoveAllListeners drops every listener added in code, not only OnValueChanged.
            ls.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// A null list is logged and ignored, and the previous data stays in place. The visible
        /// count is measured after RefillCells so it matches the new layout. onInit then receives
        /// the first and last visible indexes.
        /// </summary>
        public void RefreshList(List<EggLoopScrollData> dataList, int startItem = 0)
        {
            if (dataList == null)
            {
                HotUpdate.Tools.DebugLogger.LogError($"EggLoopScroll RefreshList dataList == null");
                return;
            }

            this.dataList = dataList;
            
            ls.totalCount = dataList.Count;
            ls.RefillCells(startItem, 0f);
            
            CalculateItemCount();
            onInit?.Invoke(ls.GetFirstItem(out _), ls.GetLastItem(out _));
        }
    }
}
