/*
 * Plain per-player data record holding the scene object, collider, Spine boat animation, avatar
 * and race state such as coin count and reached flag.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

/// <summary>
/// Serializable lets Unity show and save these fields in the Inspector.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
    public GameObject go;
    public RaceOtherPlayerCollider playerCollider;
    public string nickName = "";
    public int stuId;
    public bool isRobot;
    public int coinNum;
    public SpriteRenderer spriteRenderer;
    public SkeletonAnimation player_Boat;
    public Sprite avatar;
    public Vector3 pos = Vector3.zero;
    public bool isSelf;
    public int evalIndex;
    public bool isReached = false;
}
