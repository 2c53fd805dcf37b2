/*
 * Pages a horizontal LoopScrollRect one cell at a time, each cell showing one page of pets. The
 * component is the rect's prefab and data source, and it sends each cell its page data, or an
 * empty page when the index is past dataList. curPageIndex tracks the shown page. Both button
 * paging (TurnScrollPageValue) and drag snapping (OnEndDrag) update it and report whether the
 * first or last page is reached through onPageIndxValueChange. While a drag is in progress, Update
 * passes the content offset and its direction to an optional MainPetWheelTrack. RefreshList must
 * run first, because the other members read dataList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Protocol;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UISystem
{
    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class MainPetLoopScroll : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource, IBeginDragHandler, IEndDragHandler
    {

        public GameObject item;
        private LoopScrollRect _ls;
        Stack<Transform> pool = new Stack<Transform>();
        /// <summary>
        /// Keeps at least one cell even with no data, so an empty page is still shown.
        /// </summary>
        private int minItemCount = 1;
        
        List<MainPetLoopScrolData> dataList;

        //总页数
        private int totalCount;


        //翻页演出
        public Action<bool, bool> onPageIndxValueChange;


        /// <summary>
        /// Raised with true from RefreshList when pages exist after the current one; nothing here
        /// raises it with false.
        /// </summary>
        public Action<bool> onNextPageBtnChange;

        bool isDraging;
        /// <summary>
        /// Horizontal content offset captured on RefreshList while on page 0. OnEndDrag uses it as
        /// the baseline for page positions.
        /// </summary>
        float contentOffSet;

        /// <summary>
        /// Offset from the previous frame, used to tell the drag direction.
        /// </summary>
        float lastOffSet;

        /// <summary>
        /// Zero-based page index, kept between 0 and totalCount - 1 by every path that changes it.
        /// </summary>
        int curPageIndex;

        MainPetWheelTrack wheelTrack;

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
            // Indexes past dataList occur when an empty list is padded to minItemCount. Those
            // cells get an empty page.
            if (idx < dataList.Count)
            {
                transform.SendMessage("RefreshMainPetScrollItem", dataList[idx]);
            }
            else
            {
                transform.SendMessage("RefreshMainPetScrollItem", new MainPetLoopScrolData(null, null, true));
            }
        }

        /// <summary>
        /// At a boundary nothing scrolls: a request for the next page on the last page raises
        /// (false, true), and a request for the previous page on page 0 raises (true, false).
        /// Otherwise the rect moves one page over 0.3 s. For example, from page 1 of 3 going
        /// forward, the index becomes 2 and (false, true) is raised.
        /// </summary>
        public void TurnScrollPageValue(bool nextPage)
        {

            if (nextPage && curPageIndex == totalCount - 1)
            {
                onPageIndxValueChange?.Invoke(false, true);
                return;
            }
            else if (!nextPage && curPageIndex == 0)
            {
                onPageIndxValueChange?.Invoke(true, false);
                return;
            }
            int pageOffSet = nextPage ? 1 : -1;
            int dstIndx = curPageIndex + pageOffSet;
            LoopScrollRect _Ls = GetComponent<LoopScrollRect>();



            _Ls.ScrollToCellWithinTime(dstIndx, 0.3f);

            curPageIndex = dstIndx;
            onPageIndxValueChange?.Invoke(curPageIndex == 0, curPageIndex == _Ls.totalCount - 1);
        }

        

        /// <summary>
        /// Expects a non-null list. An empty list still yields 1 page. RefreshCells keeps the
        /// current scroll position rather than refilling from the start.
        /// </summary>
        public void RefreshList(List<MainPetLoopScrolData> scrolDatas)
        {
            dataList = scrolDatas;

            int dataCount = Math.Max(dataList.Count, minItemCount);

            ls.totalCount = dataCount;
            ls.RefreshCells();
            totalCount = dataCount;

            //计算首个页面的偏移量
            if (curPageIndex == 0)
            {
                // Captured only on page 0, so the baseline always describes the first page's
                // position.
                ls.GetHorizonalOffsetAndSize(out _, out contentOffSet);
            }

            // With fewer pages than before, the current page is kept within the new last page.
            curPageIndex = Math.Min(curPageIndex, dataCount - 1);


            // For example, 3 pages with the current page 0 gives 3 > 1, so true is raised.
            if (dataCount > curPageIndex + 1)
            {
                onNextPageBtnChange?.Invoke(true);
            }
        }

        /// <summary>
        /// Looks for the sender among the current page's students by parsing stuId as an int. Only
        /// on a match is the message cached and the visible cells refreshed, so the item can pick
        /// it up. Messages from students on other pages are dropped.
        /// </summary>
        public void UpDateHotWords(ircmessage_sc_chat_bean chat_Bean)
        {
            if (dataList == null || dataList.Count == 0)
            {
                return;
            }
            var curPageData = dataList[curPageIndex];
            int seatIndex = -1;
            for (int i = 0; i < curPageData.stuInfos.Count; i++)
            {
                if (curPageData.stuInfos[i].stuId == int.Parse(chat_Bean.stuId))
                {
                    seatIndex = i;
                    break;
                }
            }
            if (seatIndex >= 0)
            {
                PlayerData_BeforeClassGame.Instance.UpdateCacheChatMessage(int.Parse(chat_Bean.stuId), chat_Bean.msg);
                ls.RefreshCells();
            }
        }
       

        void Start()
        {
            wheelTrack = GetComponent<MainPetWheelTrack>();
        }

        private void Update()
        {
            if (isDraging)
            {
                if (wheelTrack != null)
                {
                    // The second argument is true when the offset shrank since the last frame.
                    float cotnentOff = UpdateContOffSet();

                    wheelTrack.UpdateLsScrollOffSet(cotnentOff, lastOffSet > cotnentOff);
                    lastOffSet = cotnentOff;
                }
            }
            
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraging = true;

        }

        /// <summary>
        /// Snaps to a page when the drag ends. Inertia is stopped, and the current offset is
        /// compared with the expected offset of the current page, contentOffSet - width *
        /// curPageIndex. Moving more than a fifth of a width changes the page by exactly one,
        /// however far the drag went. Example: width 1000, baseline 0, page 1 gives an expected
        /// -1000. An offset of -1300 gives -300, which is below -200, so the target becomes page 2,
        /// clamped to the last page.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            isDraging = false;
            LoopScrollRect _Ls = GetComponent<LoopScrollRect>();
            _Ls.StopMovement();

            float contentOff = UpdateContOffSet();
            lastOffSet = contentOff;

            int OffSetFlg = -1;

            float preSetOff = contentOffSet + BeforeCalssGameConfig.mainPetPreferredWidth * curPageIndex * -1f;
            float contentFixResult = contentOff - preSetOff;

            int pageIndex = curPageIndex;
            float targetOffset = BeforeCalssGameConfig.mainPetPreferredWidth / 5f;
           
            if (contentFixResult < -targetOffset)
            {
                pageIndex++;
                if (pageIndex > _Ls.totalCount -1)
                {
                    pageIndex = _Ls.totalCount - 1;
                }
                
            }
            else if(contentFixResult > targetOffset)
            {
                pageIndex--;
                if (pageIndex < 0)
                {
                    pageIndex = 0;
                }
                
            }

            _Ls.ScrollToCellWithinTime(pageIndex, 0.3f);

           
            // Sets lastOffSet to the negated page position, e.g. page 2 at width 1000 gives -2000.
            // The next drag's direction is judged against that value.
            lastOffSet = pageIndex * BeforeCalssGameConfig.mainPetPreferredWidth * OffSetFlg;

            onPageIndxValueChange?.Invoke(pageIndex == 0, pageIndex == _Ls.totalCount - 1);

            curPageIndex = pageIndex;


        }


        /// <summary>
        /// Reads the rect's current horizontal content offset; the size output is discarded.
        /// </summary>
        float UpdateContOffSet()
        {
            LoopScrollRect _Ls = GetComponent<LoopScrollRect>();
            _Ls.GetHorizonalOffsetAndSize(out _, out float contentOffset);

            return contentOffset;

        }
    }
}
