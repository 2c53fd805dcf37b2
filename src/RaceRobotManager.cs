/*
 * Drives a computer-controlled racer up the course. FixedUpdate runs the robot as a chain of
 * states checked in priority order: dizzy after a crash, answering countdown, paused, past the
 * finish, steering. The collision handlers move it between these states by setting isCollidered,
 * isEvaling and the timers. Steering moves the transform directly, easing velocity toward a
 * targetVelocity that a random paddle stroke changes every half second. The robot freezes while
 * the main player is offline and saves its position and completed-eval count to PlayerPrefs under
 * its stuId.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RaceRobotManager : MonoBehaviour
{
    /// <summary>
    /// Order matters: GetMoveMode casts a roll straight to this enum, so Left, Right and Up must
    /// stay 0, 1 and 2, and None must stay 3.
    /// </summary>
    private enum RobotMoveMode
    {
        Left,
        Right,
        Up,
        None
    }

    /// <summary>
    /// 上移速度
    /// </summary>
    private float UpSpeed_Normal;

    /// <summary>
    /// The speed actually applied each step; it eases toward targetVelocity rather than jumping to
    /// it. Awake overwrites both initial values with the configured normal up speed.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public Vector3 targetVelocity = Vector3.up * 1.5f;
    RobotMoveMode robotMoveMode = RobotMoveMode.None;

    /// <summary>
    /// 加速的时候上移速度
    /// </summary>
    private float UpSpeed_Acc;

    /// <summary>
    /// 左右移动速度
    /// </summary>
    private float LeftSpeed_Normal;

    /// <summary>
    /// Limit on the absolute sideways part of targetVelocity; Left and Right strokes clamp to plus
    /// or minus this value.
    /// </summary>
    public float LeftSpeed_AccMax;

    /// <summary>
    /// 碰撞衰减后上移速度
    /// </summary>
    private float UPSpeed_Reduced;

    public int stuId;


    public Vector3 playerStartPos;
    public GameObject player_Dizziness;
    public SkeletonAnimation player_Boat;

    public int level;
    /// <summary>
    /// Accumulates step time; each time it passes 0.5 seconds it resets, and a new move is drawn.
    /// </summary>
    private float changeMoveModeTimer;

    /// <summary>
    /// 答题倒计时
    /// </summary>
    [SerializeField] private float evalTimer;

    /// <summary>
    /// 碰撞眩晕时间
    /// </summary>
    private float stopTimer;

    /// <summary>
    /// 是否碰撞
    /// </summary>
    [SerializeField] public bool isCollidered;

    /// <summary>
    /// 是否展开评论
    /// </summary>
    public bool isEvaling;

    /// <summary>
    /// 完成评估数
    /// </summary>
    public int completeEvalCount;

    /// <summary>
    /// 是否从正面碰撞障碍物
    /// </summary>
    public bool isFaceCollider;

    private Rigidbody2D rigidbody2D;
    /// <summary>
    /// Tracks the main player's connection, not this robot's; while true, steering is skipped.
    /// </summary>
    private bool PlayerOffline;
    public bool isReached;
    /// <summary>
    /// Set once the finish glide in FixedUpdate gets within 0.01 units of its end point; it stops
    /// that glide.
    /// </summary>
    public bool isOverScreen;

    /// <summary>
    /// The speeds are copied from RaceConfigManager into fields so they can be lowered for one
    /// robot, as in ReduceAcc, and restored without touching the shared config.
    /// </summary>
    private void Awake()
    {
        UpSpeed_Normal = RaceConfigManager.UpSpeed_Normal;
        UpSpeed_Acc = RaceConfigManager.UpSpeed_Acc;
        LeftSpeed_Normal = RaceConfigManager.LeftSpeed_Normal;
        UPSpeed_Reduced = RaceConfigManager.UPSpeed_Reduced;
        LeftSpeed_AccMax = RaceConfigManager.LeftSpeed_AccMax;


        rigidbody2D = GetComponent<Rigidbody2D>();
        velocity = Vector3.up * UpSpeed_Normal;
        targetVelocity = Vector3.up * UpSpeed_Normal;
    }

    /// <summary>
    /// Subscriptions are added here and removed in OnDisable with the same handlers, so a disabled
    /// robot gets no status events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.RaceIrcOnlineStatus, OnReceiveRaceOffline);
        EventManager.instance.AddEvent(GameEvent.RaceReconnection, OnReceiveRaceReconnection);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.RaceIrcOnlineStatus, OnReceiveRaceOffline);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection, OnReceiveRaceReconnection);
    }

    /// <summary>
    /// Reacts to the local student's status (RaceGameManager's stuInfo), not to this robot's stuId.
    /// Going offline freezes the body; coming back restores rotation-only constraints. The method
    /// returns on the first matching id.
    /// </summary>
    private void OnReceiveRaceOffline(List<object> data)
    {
        // The as cast yields null for a payload of another type, which is logged and ignored; an
        // empty list would throw at data[0].
        Protocol.irc_online_status onlineStatus = data[0] as Protocol.irc_online_status;
        if (onlineStatus == null)
        {
            CommonData.WriteIntoTxt("onlineStatus为空", true);
            return;
        }

        if (onlineStatus.stuIds == null)
        {
            CommonData.WriteIntoTxt("onlineStatus.stuIds为空", true);
            return;
        }

        foreach (int stu_id in onlineStatus.stuIds)
        {
            if (stu_id == RaceGameManager._instance.stuInfo.stuId)
            {
                if (!onlineStatus.online)
                {
                    CommonData.WriteIntoTxt("主玩家掉线", true);
                    PlayerOffline = true;
                    SetFreeze();
                }
                else
                {
                  CommonData.WriteIntoTxt("主玩家重连", true);
                   PlayerOffline = false;
                   // Replacing FreezeAll with FreezeRotation frees the body to move again,
                   // whatever SetFreeze call froze it.
                   rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
                }

                return;
            }
        }
    }

    /// <summary>
    /// 重连后接受掉线信息
    /// </summary>
    /// <param name="data"></param>
    private void OnReceiveRaceReconnection(List<object> data)
    {
        // Same unfreeze as the online branch above, but the online flag is not checked and the
        // loop does not stop at the first match.
        Protocol.irc_online_status onlineStatus = data[0] as Protocol.irc_online_status;
        if (onlineStatus == null)
        {
            CommonData.WriteIntoTxt("onlineStatus为空", true);
            return;
        }

        if (onlineStatus.stuIds == null)
        {
            CommonData.WriteIntoTxt("onlineStatus.stuIds为空", true);
            return;
        }

        foreach (int stu_id in onlineStatus.stuIds)
        {
            if (stu_id == RaceGameManager._instance.stuInfo.stuId)
            {
                CommonData.WriteIntoTxt("主玩家重连", true);
                PlayerOffline = false;
                rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        // After the robot reaches the goal it keeps gliding to 8 units past GameOverPos. Lerp only
        // comes close to that point (float rounding stalls it short of it), so the glide ends within
        // a hundredth of a unit.
        if (!isOverScreen && isReached && RaceGameManager._instance.gameStart && !RaceGameManager._instance.gameStop)
        {
            Vector3 endPos = new Vector3(transform.localPosition.x,
                RaceConfigManager.GameOverPos + 8f, -20f);
            transform.localPosition = Vector3.Lerp(transform.localPosition, endPos, Time.deltaTime * 0.5f);
            if ((endPos - transform.localPosition).magnitude < 0.01f)
            {
                isOverScreen = true;
            }
        }

        // The branches below are exclusive, so only the first that applies runs each step. The
        // dizziness and countdown timers are checked before the paused test and keep running even
        // while the game is stopped or the robot is evaling.
        if (isCollidered)
        {
            // The idle loop is set again on every dizzy step, which overrides any paddle animation
            // for the whole stun.
            player_Boat.state.SetAnimation(0, "idle", true);
            //碰撞眩晕期间不能移动
            stopTimer += Time.deltaTime;
            // With a dizzinessDuration of 2 and a 0.02 physics step, the stun lasts 100 steps
            // before steering resumes.
            if (stopTimer >= RaceConfigManager.dizzinessDuration)
            {
                stopTimer = 0;
                isCollidered = false;
            }
        }
        //倒计时中不能移动
        else if (evalTimer > 0)
        {
            // evalTimer is set by GetEvalTime to a value from 90 to 119 seconds. This branch comes
            // before the isEvaling check, so the countdown runs while the robot is frozen for the
            // answer.
            evalTimer -= Time.deltaTime;
            if (evalTimer <= 0)
            {
                //答题倒计时结束回到赛道
                completeEvalCount++;
                // For stuId 12 the key is "12_eval"; the count is stored as an int.
                PlayerPrefs.SetInt(stuId.ToString() + "_eval", completeEvalCount);
                StartCoroutine(PlayerEvalSucceed());
            }
        }
        else if (!RaceGameManager._instance.gameStart || RaceGameManager._instance.gameStop || PlayerOffline || isEvaling)
        {
            return;
        }
        //到达终点不能移动
        else if (transform.localPosition.y > RaceConfigManager.GameOverPos)
        {
            SetFreeze();
            isReached = true;

            CommonData.WriteIntoTxt(stuId.ToString() + "到达终点", true);
            // otherPlayersDic must contain this stuId, or the lookup throws.
            RaceGameManager._instance.otherPlayersDic[stuId].isReached = true;
            if (!PlayerData_BeforeClassGame.Instance.rankList.Contains(stuId))
            {
                PlayerData_BeforeClassGame.Instance.rankList.Add(stuId);
            }

            CommonData.WriteIntoTxt("rankList:" + string.Join(", ", PlayerData_BeforeClassGame.Instance.rankList), true);
        }

        else
        {

            //机器人改变移动模式
            changeMoveModeTimer += Time.deltaTime;
            if (changeMoveModeTimer > 0.5)
            {
                changeMoveModeTimer = 0;
                // The position is saved as its Vector3 string under "<stuId>_pos", once per
                // half-second tick.
                PlayerPrefs.SetString(stuId.ToString() + "_pos", transform.localPosition.ToString());
                GetMoveMode();
            }

            switch (robotMoveMode)
            {
                case RobotMoveMode.Left:
                    // The mode is reset to None as soon as it is used, so each draw applies one
                    // stroke, a single change to targetVelocity, not a push on every step.
                    robotMoveMode = RobotMoveMode.None;
                    player_Boat.state.SetAnimation(0, "left-paddling", false);
                    player_Boat.timeScale = 3f;
                    // The stroke adds LeftSpeed_Normal to the current sideways target. For
                    // example, with LeftSpeed_Normal 1, LeftSpeed_AccMax 2 and x at 1.5, the sum
                    // 2.5 is clamped to +2. The up part falls back to UpSpeed_Normal.
                    targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.right * (LeftSpeed_Normal + targetVelocity.x);
                    if (System.Math.Abs(targetVelocity.x) > LeftSpeed_AccMax)
                    {
                        targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.right * (LeftSpeed_AccMax);
                    }

                    break;

                case RobotMoveMode.Right:
                    robotMoveMode = RobotMoveMode.None;
                    player_Boat.state.SetAnimation(0, "right-paddling", false);
                    player_Boat.timeScale = 3f;
                    // The mirror of Left: LeftSpeed_Normal is subtracted, and a sum beyond the
                    // limit is clamped to minus LeftSpeed_AccMax.
                    targetVelocity = Vector3.up * UpSpeed_Normal +
                                     Vector3.right * (-LeftSpeed_Normal + targetVelocity.x);
                    if (System.Math.Abs(targetVelocity.x) > LeftSpeed_AccMax)
                    {
                        targetVelocity = Vector3.up * UpSpeed_Normal + Vector3.left * (LeftSpeed_AccMax);
                    }

                    break;

                case RobotMoveMode.Up:
                    robotMoveMode = RobotMoveMode.None;
                    player_Boat.state.SetAnimation(0, "paddling", false);
                    player_Boat.timeScale = 3f;
                    // An Up stroke drops all sideways drift and raises the up speed to
                    // UpSpeed_Acc, until the next Left or Right stroke restores UpSpeed_Normal.
                    targetVelocity = Vector3.up * UpSpeed_Acc;
                    break;
            }

            // With a 0.02 step the factor is 0.06, so velocity closes 6% of the gap to
            // targetVelocity on each step.
            velocity = Vector3.Lerp(velocity, targetVelocity, 3 * Time.deltaTime);
            // Movement is a transform write, not a rigidbody velocity, so it still happens under
            // the FreezeAll constraint.
            transform.localPosition += velocity * Time.deltaTime;
        }
    }

    void GetMoveMode()
    {
        // Draws from Unity's global generator, so robots drawing in the same frame get their own
        // moves.
        int roll = Random.Range(0, 10);
        // Rolls 0, 1 and 2 give Left, Right and Up, 10% each; rolls 3 to 9 all become None, 70% in
        // total.
        if (roll >= 4) roll = 3;
        robotMoveMode = (RobotMoveMode)roll;
    }

    void GetEvalTime()
    {
        player_Boat.state.SetAnimation(0, "idle", true);
        player_Boat.timeScale = 3f;
        // This reseeds Unity's shared generator from elapsed real time in hundredths of a second,
        // which affects every later Random draw, including GetMoveMode in all robots.
        Random.InitState((int)(Time.realtimeSinceStartup * 100));
        // The integer overload excludes the upper bound, so the countdown is a whole number from
        // 90 to 119 seconds.
        evalTimer = Random.Range(90, 120);
    }

    /// <summary>
    /// 恢复机器人渲染
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayerEvalSucceed()
    {
        // If the game has stopped, this returns before changing anything, so isEvaling stays true
        // and the robot stays frozen.
        if (RaceGameManager._instance.gameStop) yield break;
        CommonData.WriteIntoTxt("机器人" + stuId + ":" + gameObject.name + "：答题环节通过", true);
        // The collider stays off while the robot is hidden and moved, so it cannot hit anything on
        // the way to its new spot.
        GetComponent<CapsuleCollider2D>().enabled = false;
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        //漩涡预制体
        GameObject whirlPool =
            Instantiate(RaceGameManager._instance.whirlPoolPrefab, RaceGameManager._instance.playerParent);
        // The +2 z offset places the whirlpool at a different depth from the robot.
        whirlPool.transform.localPosition = transform.localPosition + new Vector3(0, 0, 2f);
        HideAllChildren(transform, false);
        yield return new WaitForSecondsRealtime(.5f);
        whirlPool.SetActive(false);
        float timeElapsed = 0f;
        Vector3 startPos = transform.localPosition;

        //恢复移动
        Vector3 endPos;
        // The count is one-based and the table is zero-based: the first completed eval uses
        // evalEndPos[0]. Once the count exceeds the table, the robot moves 6 units up from where
        // it is.
        if (completeEvalCount > 0 && completeEvalCount <= RaceConfigManager.evalEndPos.Length)
        {
            float endPosY = RaceConfigManager.evalEndPos[completeEvalCount - 1];
            endPos = new Vector3(transform.localPosition.x, endPosY, -20f);
        }
        else
        {
            endPos = transform.localPosition + new Vector3(0f, 6f, 0f);
        }

        CommonData.WriteIntoTxt("机器人" + stuId + " evalEndPos:" + endPos, true);
        // The move interpolates from the fixed start over half a second of scaled time, one step
        // per frame.
        while (timeElapsed < .5f)
        {
            transform.localPosition = Vector3.Lerp(startPos, endPos, timeElapsed / .5f);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        GetComponent<CapsuleCollider2D>().enabled = true;
        whirlPool.SetActive(true);
        // A negative time scale plays the whirlpool animation backwards for the reappearance.
        whirlPool.GetComponent<SkeletonAnimation>().state.TimeScale = -1;
        whirlPool.transform.localPosition = transform.localPosition + new Vector3(0, -1f, 2f);
        HideAllChildren(transform, true);
        // Clearing isEvaling here, after the move, is what lets FixedUpdate resume steering.
        isEvaling = false;
        yield return new WaitForSecondsRealtime(.5f);
        Destroy(whirlPool);
    }

    /// <summary>
    /// Toggles the Renderer on every descendant at any depth. The parent's own renderer is left
    /// unchanged, and objects stay active, so scripts keep running.
    /// </summary>
    void HideAllChildren(Transform parent, bool isShow)
    {
        foreach (Transform child in parent)
        {
            Renderer renderer = child.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = isShow;
            }

            // 如果子对象也有子对象，递归隐藏
            if (child.childCount > 0)
            {
                HideAllChildren(child, isShow);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Award barriers are removed on contact with no effect on speed or state.
        if (collision.gameObject.tag == "award_barrier")
        {
            Destroy(collision.gameObject);
        }
        else if (collision.gameObject.tag == "scene_barrier")
        {
            isCollidered = true;
            Bounce(collision.contacts[0].normal);
            StartCoroutine(PlayEffect());
            // A scene barrier resets both velocities to the normal up speed. A crash with another
            // racer below drops velocity to UPSpeed_Reduced but keeps the normal target, so the
            // robot speeds back up through the Lerp.
            velocity = Vector3.up * UpSpeed_Normal;
            targetVelocity = Vector3.up * UpSpeed_Normal;
        }
        else if (collision.gameObject.tag == "playerCollision" || collision.gameObject.tag == "Player")
        {
            isCollidered = true;
            Bounce(collision.contacts[0].normal);
            velocity = Vector3.up * UPSpeed_Reduced;
            targetVelocity = Vector3.up * UpSpeed_Normal;
        }
        else if (collision.gameObject.tag == "level_barrier")
        {
            // A level barrier starts an answer round: the countdown is drawn, and the body is
            // frozen until PlayerEvalSucceed lifts it.
            isEvaling = true;
            GetEvalTime();
            SetFreeze();
        }
    }

    /// <summary>
    /// FreezeAll stops the rigidbody from moving under forces and collisions. Transform writes
    /// still move it, which is how the finish glide and the eval move work.
    /// </summary>
    public void SetFreeze()
    {
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
        rigidbody2D.freezeRotation = true;
    }

    /// <summary>
    /// The effect lasts dizzinessDuration real-time seconds, unaffected by Time.timeScale.
    /// </summary>
    IEnumerator PlayEffect()
    {
        player_Dizziness.SetActive(true);
        yield return new WaitForSecondsRealtime(RaceConfigManager.dizzinessDuration);
        player_Dizziness.SetActive(false);
    }

    /// <summary>
    /// For 2 real-time seconds, all three speeds, the sideways one included, drop to
    /// UPSpeed_Reduced; then they are restored from config.
    /// </summary>
    IEnumerator ReduceAcc()
    {
        UpSpeed_Normal = RaceConfigManager.UPSpeed_Reduced;
        UpSpeed_Acc = RaceConfigManager.UPSpeed_Reduced;
        LeftSpeed_Normal = RaceConfigManager.UPSpeed_Reduced;
        yield return new WaitForSecondsRealtime(2f);
        UpSpeed_Normal = RaceConfigManager.UpSpeed_Normal;
        UpSpeed_Acc = RaceConfigManager.UpSpeed_Acc;
        LeftSpeed_Normal = RaceConfigManager.LeftSpeed_Normal;
    }

    /// <summary>
    /// The impulse of 0.1 depends on the contact normal. A sideways normal beyond 0.1 in x pushes
    /// diagonally up toward that side. Otherwise, a normal opposing the robot's up direction, such
    /// as (0,-1) from a head-on hit, pushes it down; any other normal pushes it up with double
    /// strength.
    /// </summary>
    void Bounce(Vector2 normal)
    {
        if (normal.x > 0.1f)
        {
            rigidbody2D.AddForce(new Vector2(1f, 1f) * .1f, ForceMode2D.Impulse);
        }
        else if (normal.x < -0.1f)
        {
            rigidbody2D.AddForce(new Vector2(-1, 1f) * .1f, ForceMode2D.Impulse);
        }
        else
        {
            if (Vector2.Dot((Vector2)transform.up, normal) < 0)
            {
                rigidbody2D.AddForce(new Vector2(0, -1f) * .1f, ForceMode2D.Impulse);
            }
            else
            {
                rigidbody2D.AddForce(new Vector2(0, 2f) * .1f, ForceMode2D.Impulse);
            }
        }
    }
}
