/*
 * Fills one reward cell by choosing a sprite from rewards by resourceId and showing the count.
 * Fruit uses index 0, energy 1, fragments 2, study coin 3 and blind-box scroll 4, and an unknown
 * id keeps index 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class GameResultAwardItem : MonoBehaviour
{

    public GameObject Image;
    public List<Sprite> rewards;
    public GameObject Num;


    public void getResponseData(RankListResp.RewardItem rewardItem)
    {
        // Index 0 is read for every reward, so rewards must never be empty.
        Sprite sprite = rewards[0];
        if (GameConfig.fruitID == rewardItem.resourceId)
        {
            sprite = rewards[0];
        }
        else if (GameConfig.energyResourcesID == rewardItem.resourceId)
        {
            sprite = rewards[1];
        }
        else if (GameConfig.studyCoinID == rewardItem.resourceId)
        {
            sprite = rewards[3];
        }
        else if (GameConfig.fragmentsID == rewardItem.resourceId)
        {
            sprite = rewards[2];
        }
        else if (GameConfig.blindBoxScrollID == rewardItem.resourceId)
        {
            sprite = rewards[4];
        }
        //加载图片
        Image.GetComponent<Image>().sprite = sprite;
        //加载数量
        Num.GetComponent<Text>().text = rewardItem.num + "";
    }
}
