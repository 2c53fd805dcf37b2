using System.Collections.Generic;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    /// <summary>
    /// Cell source and data source of the chat list. Each cell is a copy of item and gets its
    /// message through SendMessage("RefreshChatScrollItem", ircmessage_sc_chat).
    /// </summary>
    [RequireComponent(typeof(ChatLoopScrollRect))]
    [DisallowMultipleComponent]
    public class ChatLoopScroll : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        public GameObject item;

        Stack<Transform> pool = new Stack<Transform>();

        List<ircmessage_sc_chat> dataList = new List<ircmessage_sc_chat>();

        ChatLoopScrollRect _ls;

        /// <summary>
        /// The scroll rect, registered with this component as its sources on first use.
        /// </summary>
        public ChatLoopScrollRect ls
        {
            get
            {
                if (_ls == null)
                {
                    _ls = GetComponent<ChatLoopScrollRect>();
                    _ls.prefabSource = this;
                    _ls.dataSource = this;
                }
                return _ls;
            }
        }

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

        public void ReturnObject(Transform trans)
        {
            trans.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            trans.SetParent(transform, false);
            pool.Push(trans);
        }

        public void ProvideData(Transform transform, int idx)
        {
            transform.SendMessage("RefreshChatScrollItem", dataList[idx]);
        }

        /// <summary>
        /// Shows the whole list again, filled from its end: the message endItem places before the newest shows last.
        /// </summary>
        public void RefreshList(List<ircmessage_sc_chat> chatList, int endItem)
        {
            dataList = chatList;
            ls.totalCount = dataList.Count;
            ls.RefillCellsFromEnd(endItem);
        }

        /// <summary>
        /// Keeps the scroll where it is and adds cells for the messages appended to the list.
        /// </summary>
        public void addItem(List<ircmessage_sc_chat> chatList)
        {
            dataList = chatList;
            ls.totalCount = dataList.Count;
            ls.RefreshCells();
        }

        /// <summary>
        /// True when the last message is in view (or the list is empty): the cells from the first shown
        /// that fit in the scroll's height reach the end of the list.
        /// </summary>
        public bool isScrollBottom()
        {
            float cellHeight = ((RectTransform)item.transform).rect.height;
            int shown = cellHeight > 0 ? Mathf.Max(1, (int)(((RectTransform)transform).rect.height / cellHeight)) : ls.totalCount;
            return ls.GetFirstItem(out _) + shown >= ls.totalCount;
        }
    }
}
