/*
 * Fills one reward display item from a RewordInfo: the resourceId picks a label and an index into
 * awardImages, and the Num and Image children show label+count and the matching sprite. Children
 * are looked up on first use and then reused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BeforeClassGame.Interaction.bean;

namespace BeforeClassGame.Result
{

    /// <summary>
    /// 奖励显示项
    /// </summary>
    public class RewardSingle : MonoBehaviour
    {
        private GameObject num;
        private GameObject Image;

        private string numName;
        [SerializeField]
        List<Sprite> awardImages;

        private int type = 0;
        //0-能量 1-知识果实 2-学习币 3-碎片 4-书籍券

        public void getSingleReward(RewordInfo rewordInfo)
        {
            // Five fixed ids set type 0 to 4, which index awardImages, so the list needs five
            // sprites. An id outside the five keeps the type and numName from the previous call,
            // or 0 and null on the first call.
            if ("1000002".Equals(rewordInfo.resourceId))
            {
                type = 0;
                numName = "能量";
            }
            else if ("1000001".Equals(rewordInfo.resourceId))
            {
                type = 1;
                numName = "知识果实";
            }
            else if ("1000003".Equals(rewordInfo.resourceId))
            {
                type = 2;
                numName = "学习币";
            }
            else if ("1000004".Equals(rewordInfo.resourceId))
            {
                type = 3;
                numName = "碎片";
            }
            else if ("1000012".Equals(rewordInfo.resourceId))
            {
                type = 4;
                numName = "书籍券";
            }


            if (num == null)
            {
                num = transform.Find("Num").gameObject;
            }
            // Without a label the Num text keeps whatever it held; a known id with num 5 shows its
            // label followed by +5.
            if (!"".Equals(numName) && numName != null)
            {
                num.GetComponent<Text>().text = numName + "+" + rewordInfo.num;
            }

            if (Image == null)
            {
                Image = transform.Find("Image").gameObject;
            }
            Image.GetComponent<Image>().sprite = awardImages[type];
        }
    }
}
