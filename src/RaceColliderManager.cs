/*
 * Handles the player boat's 2D collisions and the short stun that follows some of them.
 * OnCollisionEnter2D branches on the other object's tag. Coins are counted, destroyed and reported
 * to the room over IRC. Scene borders and other players cause a bounce impulse, a sound and a
 * speed reset on RaceGameManager. Level barriers start the answer evaluation. Update clears
 * isColliding after dizzinessDuration of scaled time.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceColliderManager : MonoBehaviour
{
    public static RaceColliderManager _instance;
    /// <summary>
    /// Set by border and player hits. It stays true for RaceConfigManager.dizzinessDuration
    /// seconds, counted in Update.
    /// </summary>
    public bool isColliding;

    public bool gameOver;

    float stopTimer;
    public bool isEvaling;
    
    void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isColliding)
        {
            stopTimer += Time.deltaTime;
            // A new hit during an active stun only sets the flag again and does not reset
            // stopTimer, so the stun still ends when the earlier count runs out.
            if (stopTimer >= RaceConfigManager.dizzinessDuration)
            {
                stopTimer = 0;
                isColliding = false;
            }
        }

  

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        RaceAudioManager.Instance.StopBoatClip();

        // 宝箱碰撞检测
        if (collision.gameObject.tag == "award_barrier")
        {
            RaceGameManager._instance.coinTotal++;
            EventManager.instance.SendEvent(GameEvent.UpdateCoin, new List<object>() { RaceGameManager._instance.coinTotal });
            // The name is kept in a local so it can still be added to destroyCoinsName and sent in
            // the IRC message after Destroy.
            var coinName = collision.gameObject.name;
            Destroy(collision.gameObject);
            RaceAudioManager.Instance.RacePlayAudio("eat_gold");
            RaceIRCManager.Instance.destroyCoinsName.Add(coinName);
            irc_message_coin message = new irc_message_coin();
            message.roomId = PlayerData_BeforeClassGame.Instance.roomId;
            message.coinName = coinName;
            message.type = (int)OpenEducation.IRC.DataImgCoin.EAE_ABLE_IMG_COIN_REQ;
            MonoSinglton<IRCManager>.Instance.SendMessage(GameApiConfig.IRCDestoryCoinAPI, message.SaveToString());
        }
        // 边界碰撞惩罚
        else if (collision.gameObject.tag == "scene_barrier")
        {
            isColliding = true;

            RaceAudioManager.Instance.RacePlayAudio("boatCollider");
            // The first contact's normal chooses the bounce direction.
            Bounce(collision.contacts[0].normal);
            StartCoroutine(PlayEffect());

            // Border hits set both the current and the target upward velocity to the normal speed,
            // 180 by default.
            RaceGameManager._instance.velocity = Vector3.up * RaceConfigManager.UpSpeed_Normal;
            RaceGameManager._instance.targetVelocity = Vector3.up * RaceConfigManager.UpSpeed_Normal;
            MonoSinglton<LogManager>.Instance.LogRaceSnoEvent("100.8");
        }
        // 玩家碰撞惩罚
        else if (collision.gameObject.tag == "playerCollision")
        {
            

            RaceAudioManager.Instance.RacePlayAudio("boatCollider");

            isColliding = true;

            Bounce(collision.contacts[0].normal);

            // Player hits drop the current speed to the reduced value, 90 by default, while the
            // target stays at the normal 180.
            RaceGameManager._instance.velocity = Vector3.up * RaceConfigManager.UPSpeed_Reduced;
            RaceGameManager._instance.targetVelocity = Vector3.up * RaceConfigManager.UpSpeed_Normal;
        }
        else if (collision.gameObject.tag == "level_barrier")
        {
            isEvaling = true;
            CommonData.WriteIntoTxt("触发答题评测", true);
            RaceGameManager._instance.ToEval(); /*出题*/

        }
    }

    /// <summary>
    ///  展示碰撞特效
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayEffect()
    {
        RaceGameManager._instance.player_Dizziness.SetActive(true);
        // Waits in real time, so the dizzy marker's timing ignores the time scale, unlike the
        // scaled-time stun count in Update.
        yield return new WaitForSecondsRealtime(RaceConfigManager.dizzinessDuration);
        RaceGameManager._instance.player_Dizziness.SetActive(false);
    }

    /// <summary>
    /// 降低加速度 碰撞怪物的减速
    /// </summary>
    /// <returns></returns>
    IEnumerator ReduceAcc()
    {

        RaceGameManager._instance.UpSpeed_Normal = RaceConfigManager.UPSpeed_Reduced;
        RaceGameManager._instance.UpSpeed_Acc = RaceConfigManager.UPSpeed_Reduced;
        RaceGameManager._instance.LeftSpeed_Normal = RaceConfigManager.UPSpeed_Reduced;
        yield return new WaitForSecondsRealtime(2);

        RaceGameManager._instance.UpSpeed_Normal = RaceConfigManager.UpSpeed_Normal;
        RaceGameManager._instance.UpSpeed_Acc = RaceConfigManager.UpSpeed_Acc;
        RaceGameManager._instance.LeftSpeed_Normal = RaceConfigManager.LeftSpeed_Normal;
    }
    void Bounce(Vector2 normal)
    {
        // A normal with x above 0.1 pushes right and up, and one below -0.1 pushes left and up,
        // each at 0.3 per axis. A near-vertical normal pushes down with 0.1 when it points against
        // this object's up direction, and otherwise pushes up with 0.2.
        if(normal.x > 0.1f)
        {
            RaceGameManager._instance.playerRigidbody2D.AddForce(new Vector2(1, 1) * 0.3f, ForceMode2D.Impulse);
        }
        else if(normal.x < -0.1f)
        {
            RaceGameManager._instance.playerRigidbody2D.AddForce(new Vector2(-1, 1) * 0.3f, ForceMode2D.Impulse);
        }
        else if (Vector2.Dot(transform.up, normal) < 0)
        {
            RaceGameManager._instance.playerRigidbody2D.AddForce(new Vector2(0,-1) * 0.1f, ForceMode2D.Impulse);
        }
        else
        {
            RaceGameManager._instance.playerRigidbody2D.AddForce(new Vector2(0, 2) * 0.1f, ForceMode2D.Impulse);
        }
    }

}
