/*
 * Moves one remote rival's boat from positions received over the network and handles its finish,
 * collisions and answer gates. SetTargetPosition stores the furthest position seen and snaps the
 * boat forward on large jumps. FixedUpdate eases the boat toward that target, detects the finish
 * line and then drifts the boat off screen. Hitting a level barrier freezes the boat until
 * PlayerEvalSucceed carries it through a whirlpool to the gate's end position and plays a boost.
 * The finish flag is mirrored into RaceGameManager's otherPlayersDic, and the finishing order into
 * PlayerData_BeforeClassGame.rankList.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceOtherPlayerCollider : MonoBehaviour
{
    Rigidbody2D rigidbody2D;
    public GameObject player_Dizziness;
    public SkeletonAnimation player_Boat;
    /// <summary>
    /// Local finish flag. Once it is set, FixedUpdate only runs the off-screen drift.
    /// </summary>
    bool isReached;
    bool isOverScreen;
    /// <summary>
    /// True from hitting a level barrier until the eval move finishes or a snap clears it. While it
    /// is true, FixedUpdate does not move the boat.
    /// </summary>
    bool isEvaling;
    /// <summary>
    /// True while the boost animation after a passed question is playing.
    /// </summary>
    public bool isEvalEffect;

    public Vector3 playerStartPos;
    float timer;
    public int stuId;
    public bool isOffline = false;
    /// <summary>
    /// Furthest position received. It starts at the spawn position, so the boat stays put until a
    /// higher y arrives.
    /// </summary>
    Vector3 targetPosition;
    // Start is called before the first frame update
    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        targetPosition = transform.localPosition;
    }
    public void SetTargetPosition(Vector3 position) {



        // A jump of more than 6 units ahead is not eased: the boat is placed there directly,
        // unless it is offline or the game has stopped.
        if (position.y - transform.localPosition.y > 6 && !isOffline &&!RaceGameManager._instance.gameStop)
        {

            CommonData.WriteIntoTxt(this.stuId + "位置异常,直接闪现" + position + " - " + this.transform.localPosition, true);
            int evalIndex = RaceGameManager._instance.otherPlayersDic[stuId].evalIndex;

            // evalIndex is 1-based into evalEndPos. A snap that would land below the passed gate's
            // end is raised to it. For example, evalIndex 2 with evalEndPos[1] = 40 and position.y
            // 35 puts the boat at y 40.
            if (evalIndex >= 1 && evalIndex <= RaceConfigManager.evalEndPos.Length)
            {
                if (position.y < RaceConfigManager.evalEndPos[evalIndex - 1])
                {
                    transform.localPosition = new Vector3(position.x, RaceConfigManager.evalEndPos[evalIndex - 1], -20);
                    CommonData.WriteIntoTxt(this.stuId + "位置越过答题区，防止不动" + transform.localPosition, true);

                }
                else
                {
					 transform.localPosition = position;
                }
            }
            else
            {
				 transform.localPosition = position;
            }
            // A snap also undoes any half-finished eval state. Renderers, collider and freedom of
            // position come back, with only rotation frozen.
            this.isEvaling = false;
            HideAllChildren(transform, true);
            GetComponent<CapsuleCollider2D>().enabled = true;
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        }

        // Only a higher y replaces the target, so late or out-of-order updates never pull the boat
        // backwards.
        if (targetPosition.y < position.y)
        {
            targetPosition = position;
        }
        
    }
    void FixedUpdate()
    {

        if (!isOverScreen&&isReached&& RaceGameManager._instance.gameStart && !RaceGameManager._instance.gameStop)
        {

            // After finishing, the rival drifts to 8 units past the line and out of view. Lerp
            // approaches only asymptotically (float rounding stalls it short of the point), so the
            // drift ends within a hundredth of a unit.
            Vector3 basePos = new Vector3(transform.localPosition.x, RaceConfigManager.GameOverPos + 8, -20);
            transform.localPosition = Vector3.Lerp(transform.localPosition, basePos, Time.deltaTime * 0.5f);
            if ((basePos - transform.localPosition).magnitude < 0.01f)
            {
                isOverScreen = true;

            }
        }
        // The boat does not move before the start, after the stop, after finishing, during a gate
        // or while offline. An offline boat stays where it is.
        if (!RaceGameManager._instance.gameStart || RaceGameManager._instance.gameStop || isReached || isEvaling || isOffline) return;

        // The finish counts from half a unit before GameOverPos. The rival is added to rankList
        // only once, so its index there is its finishing order.
        if (transform.localPosition.y > RaceConfigManager.GameOverPos-0.5f)
        {
            CommonData.WriteIntoTxt(this.stuId + "到达终点", true);
            isReached = true;
            RaceGameManager._instance.otherPlayersDic[stuId].isReached = true;
            if (!PlayerData_BeforeClassGame.Instance.rankList.Contains(stuId))
            {
                PlayerData_BeforeClassGame.Instance.rankList.Add(stuId);
            }
            CommonData.WriteIntoTxt("rankList:" + string.Join(", ", PlayerData_BeforeClassGame.Instance.rankList), true);
            SetFreeze(false);
        }
        else
        {
            if (targetPosition.y > transform.localPosition.y)
            {
                // In FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step, the boat
                // covers 4% of the remaining gap on each step.
                transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * 2);
            }

            // Logs the position about every five seconds of play.
            timer += Time.deltaTime;
            if (timer > 5)
            {
                timer = 0;
                CommonData.WriteIntoTxt(this.stuId + "更新位置:" + transform.localPosition.ToString(), true);
            }
        }
	}
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Rivals destroy award items they touch. Scene barriers and other boats only show the
        // dizziness effect and do not change the rival's path here.
        if (collision.gameObject.tag == "award_barrier")
        {
            Destroy(collision.gameObject);
        }
        else if (collision.gameObject.tag == "scene_barrier")
        {
            StartCoroutine(PlayEffect());
        }
        else if (collision.gameObject.tag == "level_barrier")
        {
            // Freezes Y, so the boat waits at the gate until PlayerEvalSucceed or a snap releases
            // it.
            isEvaling = true;
            CommonData.WriteIntoTxt(stuId + " isEvaling", true);
            SetFreeze();
        }
        else if (collision.gameObject.tag == "playerCollision"||collision.gameObject.tag=="Player")
        {
            StartCoroutine(PlayEffect());
		}
    }

    public void PlayerEvalSucceed(int evalIndex,float score)
    {
        StartCoroutine(_PlayerEvalSucceed(evalIndex,score));
    }
    IEnumerator _PlayerEvalSucceed(int evalIndex, float score)
    {
        CommonData.WriteIntoTxt(this.stuId + " evalSucceed", true);

        // The collider is turned off and the renderers hidden, so the boat is invisible and hits
        // nothing while it moves.
        GetComponent<CapsuleCollider2D>().enabled = false;
        rigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
        GameObject whirlPool= GameObject.Instantiate(RaceGameManager._instance.whirlPoolPrefab, RaceGameManager._instance.playerParent);
        whirlPool.transform.localPosition = transform.localPosition + new Vector3(0, 0, 2);
        HideAllChildren(transform, false);
        yield return new WaitForSecondsRealtime(0.5f);
        whirlPool.SetActive(false);
        CommonData.WriteIntoTxt(this.stuId+" evalEndPos index"+evalIndex + " - "+ RaceConfigManager.evalEndPos.Length, true);
        float timeElapsed = 0f;
        Vector3 startPos = transform.localPosition;

        // 目标位置
        Vector3 endPos;

        // 判断是否在有效索引范围内，若超出范围则直接向上移动8m
        if (evalIndex > 0 && evalIndex <= RaceConfigManager.evalEndPos.Length)
        {
            // The boat lands on the passed gate's end y. An index outside 1..Length just moves it
            // 8 units up.
            float endPosY = RaceConfigManager.evalEndPos[evalIndex-1];
            // 设置目标位置，平滑移动到 evalIndex 对应的 y 坐标
            endPos = new Vector3(transform.localPosition.x, endPosY, -20);
        }
        else
        {
            // 超出范围时直接向上移动8m
            endPos = transform.localPosition + new Vector3(0, 8, 0);
        }

        // 使用 Lerp 实现平滑移动，且用time计时控制移动时间
        while (timeElapsed < 0.5f)
        {
            // Lerps from a fixed start over 0.5 s of scaled time. The last step stops short of the
            // end, which is why endPos is assigned exactly afterwards.
            transform.localPosition = Vector3.Lerp(startPos, endPos, timeElapsed / 0.5f);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // 移动结束后，确保玩家位置准确
        transform.localPosition = endPos;
        HideAllChildren(transform, true);
        whirlPool.SetActive(true);
		// The same whirlpool is replayed in reverse, one unit below the boat, as the exit effect.
		whirlPool.GetComponent<SkeletonAnimation>().state.TimeScale = -1;
		whirlPool.transform.localPosition = transform.localPosition + new Vector3(0, -1, 2);
		GetComponent<CapsuleCollider2D>().enabled = true;
        isEvaling = false;
        CommonData.WriteIntoTxt(this.stuId + " evalEndPos finished in "+ transform.localPosition, true);

        isEvalEffect = true;
        float timer = 0;
        // Scores below 80 get the L1 boost for boostDurationByScore60; all others get the L2 boost
        // for boostDurationByScore80.
        if (score < 80)
        {
            player_Boat.state.SetAnimation(0, "speed-up-L1-loop", true);
            timer = RaceConfigManager.boostDurationByScore60;
        }
        else
        {
            player_Boat.state.SetAnimation(0, "speed-up-L2-loop", true);
            timer = RaceConfigManager.boostDurationByScore80;
        }
        player_Boat.timeScale = 1;
		yield return new WaitForSecondsRealtime(0.5f);
		GameObject.Destroy(whirlPool);
		// The two waits add up to the boost duration, so the boost lasts timer seconds from when
		// its animation starts. A duration under 0.5 still lasts 0.5.
		yield return new WaitForSecondsRealtime(timer - 0.5f);

        CommonData.WriteIntoTxt(this.stuId + "答题加速特效结束", true);
        isEvalEffect = false;
        player_Boat.state.SetAnimation(0, "idle", false);

    }

    /// <summary>
    /// Sets enabled on the Renderers of every descendant, recursively, but not on parent itself.
    /// isShow true shows them and false hides them.
    /// </summary>
    void HideAllChildren(Transform parent, bool isShow)
    {
        foreach (Transform child in parent)
        {
            // 检查当前子物体是否有 Renderer 组件
            var renderer = child.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = isShow;  // 显示或隐藏该子物体
            }

            // 递归调用，处理该子物体的子物体
            if (child.childCount > 0)
            {
                HideAllChildren(child, isShow);
            }
        }
    }
    /// <summary>
    /// true freezes X and Y, false freezes only Y. Assigning constraints replaces the earlier
    /// flags, and rotation is frozen in both cases.
    /// </summary>
    public void SetFreeze(bool FreezePositionAll = false)
    {
        if (FreezePositionAll)
        {
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePosition;
        }
        else
        {
            rigidbody2D.constraints = RigidbodyConstraints2D.FreezePositionY;

        }
        rigidbody2D.freezeRotation = true;
    }

    /// <summary>
    /// Shows the dizziness object for dizzinessDuration seconds of real time.
    /// </summary>
    IEnumerator PlayEffect()
    {
        player_Dizziness.SetActive(true);
        yield return new WaitForSecondsRealtime(RaceConfigManager.dizzinessDuration);
        player_Dizziness.SetActive(false);
    }

}
