/*
 * Draws one page of pets inside a scroll cell. Page data arrives by SendMessage as
 * RefreshMainPetScrollItem. Seats are numbered 0 to 17 and spread over four containers. Each
 * student goes to the seat named by randomSeatIndexs at the same position, and seats left over are
 * cleared. A cached chat line is shown once and then deleted.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace UISystem
{
    public class MainPetScrollItem : MonoBehaviour
    {
        [Header("PetContentLeft")]
        public GameObject petBottomLeftContent;
        public GameObject petUpLeftContent;

        [Header("PetContentRight")]
        public GameObject petBottomRightContent;
        public GameObject petUpRightContent;

        private void Start()
        {
            // The cell width is set to the shared page width, which the pager's drag snapping uses
            // to compute page positions.
            transform.GetComponent<LayoutElement>().preferredWidth = BeforeCalssGameConfig.mainPetPreferredWidth;
        }

        void RefreshMainPetScrollItem(MainPetLoopScrolData data)
        {
            // An empty page clears seats 0 up to the page count in order, ignoring random seat
            // indexes.
            if (data.isEmpty)
            {
                for (int i = 0; i < BeforeCalssGameConfig.mainPetPagePetItemCount; i++)
                {
                    MainPetItem _petItem = GetPetItemRandomSeatIndex(i);
                    if (_petItem != null)
                    {
                        _petItem.RefreshNullPet();
                    }
                }
                return;
            }
            for (int i = 0; i < BeforeCalssGameConfig.mainPetPagePetItemCount; i++)
            {
                // randomSeatIndexs must hold at least mainPetPagePetItemCount entries.
                int randomIndex = data.randomSeatIndexs[i];

                MainPetItem _petItem = GetPetItemRandomSeatIndex(randomIndex);
                if (i < data.stuInfos.Count)
                {
                    StuInfo stuInfo = data.stuInfos[i];

                    _petItem.RefreshPet(stuInfo);

                    // The hot word is deleted after it is displayed, so a later refresh does not
                    // show it again.
                    var hotword = PlayerData_BeforeClassGame.Instance.GetCacheChatMessage(stuInfo.stuId);
                    if (hotword != null)
                    {
                        _petItem.RefreshHotWord(hotword);
                        PlayerData_BeforeClassGame.Instance.DeleteChateMessage(stuInfo.stuId);
                    }
                    
                }
                else
                {
                    _petItem.RefreshNullPet();
                }

            }
        }

        /// <summary>
        /// 获取一个随机位置上的pet组件
        /// </summary>
        /// <param name="randomSeatIndex"></param>
        /// <returns></returns>
        MainPetItem GetPetItemRandomSeatIndex(int randomSeatIndex)
        {
            // Maps a seat number to a container: 0–4 upper left, 5–9 upper right, 10–13 lower
            // left, 14–17 lower right. For example, seat 12 gives index 2 in the lower-left
            // container. Numbers outside 0–17 return null. GetComponentsInChildren counts only
            // active children, in hierarchy order.
            MainPetItem _petItem = null;
            if (randomSeatIndex >= 0 && randomSeatIndex < 5)
            {
                _petItem = petUpLeftContent.GetComponentsInChildren<MainPetItem>()[randomSeatIndex];
            }
            else if (randomSeatIndex >= 5 && randomSeatIndex < 10)
            {
                _petItem = petUpRightContent.GetComponentsInChildren<MainPetItem>()[randomSeatIndex - 5];
            }
            else if (randomSeatIndex >= 10 && randomSeatIndex < 14)
            {
                _petItem = petBottomLeftContent.GetComponentsInChildren<MainPetItem>()[randomSeatIndex - 10];
            }
            else if (randomSeatIndex >= 14 && randomSeatIndex < 18)
            {
                _petItem = petBottomRightContent.GetComponentsInChildren<MainPetItem>()[randomSeatIndex - 14];
            }
            return _petItem;

        }


    }
}
