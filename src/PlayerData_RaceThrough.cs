/*
 * Stores the race-through material sent by the server: topics, the map info link, speed rules, the
 * entry action and coin names. The shared instance is created on first access. Each
 * UpdateRaceMaterialData call replaces every field with the reply's values.
 */
using System.Collections.Generic;
using HotUpdate.UI.RaceThrough.DynamicMap.bean;


public class PlayerData_RaceThrough
{

    private static PlayerData_RaceThrough _instance;

    public static PlayerData_RaceThrough Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new PlayerData_RaceThrough();
            }

            return _instance;
        }
    }

    //主题列表
    public List<RaceMaterialTopic> topicList;

    //主题地图情报链接
    public string mapInfos;
    //进图角色动作
    public string postCharacter;
    //角色移动速度规则
    public string speedRule;
    //精灵移动速度规则
    public string petSpeedRule;
    //游戏中能够获得的金币名称
    public List<string> coinNames;

    //更新主题和角色信息
    public void UpdateRaceMaterialData(RaceMaterialnfo raceMaterialnfo)
    {
        // All six fields are overwritten together, so nothing from an earlier reply is kept.
        topicList = raceMaterialnfo.data.topicList;
        postCharacter = raceMaterialnfo.data.postCharacter;
        speedRule = raceMaterialnfo.data.speedRule;
        petSpeedRule = raceMaterialnfo.data.petSpeedRule;
        coinNames = raceMaterialnfo.data.coinNames;
        mapInfos = raceMaterialnfo.data.mapInfos;
    }
}
