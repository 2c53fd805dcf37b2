/*
 * Supplies a LoopScrollRect of voice-word cells, reusing pooled cell objects and passing each
 * VoiceWordScrollData to its cell through the RefreshWordScrollItem message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class VoiceInteractLoopScrooll : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        public GameObject item;

        public float scrollToCellSpeed = 500;

        Stack<Transform> pool = new Stack<Transform>();

        public Action<Vector2, int, int> onValueChanged;

        public Action<int, int> onInit;

        LoopScrollRect _ls;
            /// <summary>
            /// The lazy lookup wires this component as prefab and data source on first access.
            /// RefreshList or OnDisable therefore works whichever of them touches ls first.
            /// </summary>
            LoopScrollRect ls { get {
                if (_ls == null)
                {
                    _ls = GetComponent<LoopScrollRect>();
                    _ls.prefabSource = this;
                    _ls.dataSource = this;
                }
                return _ls;
            } }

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
            // Cells without a ScrollCellReturn handler are still pooled, since no receiver is
            // required.
            trans.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            trans.SetParent(transform, false);
            pool.Push(trans);
        }

        List<VoiceWordScrollData> dataList;

        public void ProvideData(Transform transform, int idx)
        {
            // This SendMessage requires a receiver, so a cell lacking RefreshWordScrollItem logs
            // an error.
            transform.SendMessage("RefreshWordScrollItem", dataList[idx]);
        }

        private void OnDisable()
        {
            ls.onValueChanged.RemoveAllListeners();
        }

        public void RefreshList(List<VoiceWordScrollData> dataList)
        {
            this.dataList = dataList;
            // The list must be non-null, since its Count is read directly. RefreshCells updates
            // the cells already shown rather than refilling from a start index as the shop list
            // does.
            ls.totalCount = this.dataList.Count;
            ls.RefreshCells();
        }
    }
}
