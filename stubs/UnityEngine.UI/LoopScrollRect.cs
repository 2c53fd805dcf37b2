// Stand-in for the LoopScrollRect library (infinite scroll lists, types in namespace UnityEngine.UI).
// Plain form: no virtualisation. Every cell 0..totalCount-1 is made, in order, from
// prefabSource.GetObject(index), placed under `content` and filled by dataSource.ProvideData(cell, index);
// cells no longer needed go back through prefabSource.ReturnObject. The scroll position is the index of the
// first shown cell; scroll calls and the mouse wheel move it at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface LoopScrollPrefabSource
    {
        GameObject GetObject(int index);
        void ReturnObject(Transform trans);
    }

    public interface LoopScrollDataSource
    {
        void ProvideData(Transform transform, int idx);
    }

    [RequireComponent(typeof(RectTransform))]
    public class LoopScrollRect : UIBehaviour, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [NonSerialized] public LoopScrollPrefabSource prefabSource;
        [NonSerialized] public LoopScrollDataSource dataSource;
        public int totalCount;
        public RectTransform content;
        public bool horizontal = true;

        private readonly List<Transform> m_Cells = new List<Transform>();
        private int m_First;

        private ScrollRectEvent m_OnValueChanged;
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged ??= new ScrollRectEvent(); set => m_OnValueChanged = value; }

        private Transform Content => content != null ? content : transform;

        /// <summary>0..1 along the scroll axis: the first shown cell over the last index.</summary>
        public Vector2 normalizedPosition
        {
            get
            {
                float p = totalCount <= 1 ? 0f : (float)m_First / (totalCount - 1);
                return horizontal ? new Vector2(p, 0f) : new Vector2(0f, 1f - p);
            }
        }

        /// <summary>Returns every cell and makes them again, the first shown being startItem.</summary>
        public void RefillCells(int startItem = 0, float contentOffset = 0f)
        {
            ReturnAll();
            for (int i = 0; i < totalCount; i++) AddCell(i);
            MoveTo(startItem);
        }

        /// <summary>Returns every cell and makes them again, the last shown being totalCount - 1 - endItem, after as many
        /// cells as the scroll's height holds.</summary>
        public void RefillCellsFromEnd(int endItem = 0)
        {
            ReturnAll();
            for (int i = 0; i < totalCount; i++) AddCell(i);
            int first = totalCount - 1 - endItem;
            float room = ((RectTransform)transform).rect.height - CellHeight(first);
            while (first > 0 && (room -= CellHeight(first - 1)) >= 0) first--;
            MoveTo(first);
        }

        /// <summary>Keeps the cells, gives them their data again, and adds or returns cells to match totalCount.</summary>
        public void RefreshCells()
        {
            m_Cells.RemoveAll(c => c == null);
            while (m_Cells.Count > Math.Max(totalCount, 0))
            {
                var last = m_Cells[m_Cells.Count - 1];
                m_Cells.RemoveAt(m_Cells.Count - 1);
                prefabSource.ReturnObject(last);
            }
            for (int i = 0; i < m_Cells.Count; i++) dataSource.ProvideData(m_Cells[i], i);
            for (int i = m_Cells.Count; i < totalCount; i++) AddCell(i);
            m_First = Clamp(m_First);
        }

        public void ScrollToCell(int index, float speed) => ScrollTo(index);
        public void ScrollToCellWithinTime(int index, float time) => ScrollTo(index);

        /// <summary>The mouse wheel: a line a cell, up toward the first.</summary>
        public void OnScroll(PointerEventData data) => MoveTo(m_First - (int)data.scrollDelta.y);

        /// <summary>No inertia in this stand-in: nothing moves on its own to stop.</summary>
        public void StopMovement() { }

        /// <summary>Index of the first shown cell (offset 0); -1 when there are no cells.</summary>
        public int GetFirstItem(out float offset)
        {
            offset = 0f;
            return m_Cells.Count == 0 ? -1 : m_First;
        }

        /// <summary>Index of the last cell: every cell counts as shown.</summary>
        public int GetLastItem(out float offset)
        {
            offset = 0f;
            return m_Cells.Count - 1;
        }

        /// <summary>totalSize: the cells' widths added up; offset: minus the widths of the cells before the first shown.</summary>
        public void GetHorizonalOffsetAndSize(out float totalSize, out float offset)
        {
            totalSize = 0f;
            offset = 0f;
            for (int i = 0; i < m_Cells.Count; i++)
            {
                if (m_Cells[i] == null) continue;
                float w = CellWidth(m_Cells[i]);
                totalSize += w;
                if (i < m_First) offset -= w;
            }
        }

        private float CellHeight(int index) => index >= 0 && index < m_Cells.Count && m_Cells[index] is RectTransform rt ? rt.rect.height : 0f;

        private static float CellWidth(Transform cell)
        {
            var le = cell.GetComponent<LayoutElement>();
            if (le != null && le.preferredWidth >= 0) return le.preferredWidth;
            var rt = cell as RectTransform;
            return rt != null ? rt.rect.width : 0f;
        }

        private void ScrollTo(int index)
        {
            if (index < 0 || index >= totalCount) return;
            MoveTo(index);
        }

        private void MoveTo(int index)
        {
            int old = m_First;
            m_First = Clamp(index);
            if (old != m_First || m_Cells.Count > 0) onValueChanged.Invoke(normalizedPosition);
        }

        private int Clamp(int index) => totalCount <= 0 ? 0 : Math.Clamp(index, 0, totalCount - 1);

        private void AddCell(int index)
        {
            var go = prefabSource.GetObject(index);
            var t = go.transform;
            t.SetParent(Content, false);
            t.SetAsLastSibling();
            if (!go.activeSelf) go.SetActive(true);
            m_Cells.Add(t);
            dataSource.ProvideData(t, index);
        }

        private void ReturnAll()
        {
            for (int i = m_Cells.Count - 1; i >= 0; i--)
                if (m_Cells[i] != null) prefabSource.ReturnObject(m_Cells[i]);
            m_Cells.Clear();
        }
    }

    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        public LoopHorizontalScrollRect() { horizontal = true; }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
        public LoopVerticalScrollRect() { horizontal = false; }
    }
}
