/*
 * Feeds a LoopScrollRect with pet cultivate cell data, reusing pooled cell objects and paging by
 * the number of visible cells. RefreshList stores the list, pads it with empty entries, sets the
 * scroll rect's total count, refills the cells, then measures how many cells are visible and
 * reports that range through onInit. The ls property registers this component as the prefab and
 * data source the first time it is read. MoveLeft and MoveRight page by itemCount and clamp
 * against dataList, so RefreshList must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    public struct PetCultivateLoopScrollData
    {
        public Sprite sprite;
        public StaticConfig.ResourcesConfCfg conf;
        public bool isEmpty;
        public int pet_id;
        public PetCultivateLoopScrollData(Sprite sprite, StaticConfig.ResourcesConfCfg conf, int pet_id, bool isEmpty)
        {
            this.sprite = sprite;
            this.conf = conf;
            this.isEmpty = isEmpty;
            this.pet_id = pet_id;
        }
    }

    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class PetCultivateLoopScroll : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        public GameObject item;
        public float scrollToCellSpeed = 500f;
        public int minItemCount = 6;
        /// <summary>
        /// Holds the deactivated cells handed back by the scroll rect; GetObject pops from it
        /// before instantiating a new copy of item.
        /// </summary>
        Stack<Transform> pool = new Stack<Transform>();

        public Action<Vector2, int, int> onValueChanged;
        public Action<int, int> onInit;
        LoopScrollRect _ls;

        LoopScrollRect ls
        {
            get
            {
                if (_ls == null)
                {
                    // On first access this also registers the component as both sources, so the
                    // scroll rect can ask it for cells.
                    _ls = GetComponent<LoopScrollRect>();
                    _ls.prefabSource = this;
                    _ls.dataSource = this;
                }

                return _ls;
            }
        }

        private List<PetCultivateLoopScrollData> dataList;
        private bool fillEmpty;
        private int itemCount;

        public GameObject GetObject(int index)
        {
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
            // DontRequireReceiver lets cells without a ScrollCellReturn handler be returned
            // without an error.
            trans.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            trans.SetParent(transform, false);
            pool.Push(trans);
        }

        public void ProvideData(Transform transform, int idx)
        {
            // idx indexes dataList directly; totalCount is set to dataList.Count, which keeps it
            // in range.
            transform.SendMessage("RefreshPetScrollItem", dataList[idx]);
        }
        public void CalculateItemCount()
        {
            // For example, first visible 3 and last visible 8 give itemCount 6.
            itemCount = ls.GetLastItem(out _) - ls.GetFirstItem(out _) + 1;
        }

        public void MoveLeft()
        {
            // For example, first 10 and itemCount 6 give 4; a negative result is clamped to 0.
            int index = ls.GetFirstItem(out _) - itemCount;
            index = Math.Clamp(index, 0, dataList.Count - 1);
            ls.ScrollToCell(index, scrollToCellSpeed);
        }

        public void MoveRight()
        {
            int index = ls.GetLastItem(out _) + 1;
            index = Math.Clamp(index, 0, dataList.Count - 1);
            ls.ScrollToCell(index, scrollToCellSpeed);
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
            // This removes every listener on the event, including any added by other code.
            ls.onValueChanged.RemoveAllListeners();
        }


        public void RefreshList(List<PetCultivateLoopScrollData> dataList, int startItem = 0, bool fillEmpty = true)
        {
            this.fillEmpty = fillEmpty;
            if (dataList != null)
            {
                this.dataList = dataList;
                if (fillEmpty)
                {
                    // This appends to the caller's list. With minItemCount 6 and 4 items, two
                    // empty entries are added; when the list already holds 6 or more, count is
                    // zero or negative and nothing is added.
                    int count = minItemCount - dataList.Count;
                    for(int i = 0; i < count; i++)
                    {
                        dataList.Add(new PetCultivateLoopScrollData { isEmpty = true });
                    }
                }
                ls.totalCount = dataList.Count;
                ls.RefillCells(startItem, 0f);
                // Runs after RefillCells so that the first and last visible cells reflect the new
                // layout.
                CalculateItemCount();
                onInit?.Invoke(ls.GetFirstItem(out _), ls.GetLastItem(out _));
            }
        }

    }
}
