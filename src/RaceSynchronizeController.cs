/*
 * Streams this player's position as frame messages about 15 times a second. Sending starts on the
 * in-position or reconnection event and stops on either end event. The same class receives other
 * players' frames and hands them to RaceIRCManager to place their racers. Frame ids continue from
 * the id cached for the current plan, and acknowledgments update that cache. Sending is held back
 * until receiveRecoverMes is set: either no cached id exists, or one of this player's own frames
 * has come back.
 */
using System.Collections;
using System.Collections.Generic;
using PbMessage;
using Protocol;
using UnityEngine;
using UnityEngine.Events;
using Google.Protobuf;

public class RaceSynchronizeController : MonoBehaviour
{
    Coroutine sendMesCoroutine;

    /// <summary>
    /// msgId for the next frame sent; it goes up by one for each frame actually sent.
    /// </summary>
    private int frameIndex;
    /// <summary>
    /// Gate on sending: frames go out only after this is true, so a restarted client does not send
    /// before its own earlier frames are seen again.
    /// </summary>
    bool receiveRecoverMes;
    /// <summary>
    /// Starts true so that the first BeginSync launches the send loop.
    /// </summary>
    bool stopSync = true;

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.StudentsAreInPositionEnd, BeginSync);
        EventManager.instance.AddEvent(GameEvent.ReachTheEndGameEnd, StopSync);
        EventManager.instance.AddEvent(GameEvent.EndGameTimeEnd, StopSync);
        EventManager.instance.AddEvent(GameEvent.RaceFrameSynchronize, RaceFrameSynchronize);
        EventManager.instance.AddEvent(GameEvent.RaceReconnection, BeginSync);
        EventManager.instance.AddEvent(GameEvent.FrameSyncCallBack, OnReceiveFrameSyncCallBack);
        frameIndex = RaceThrougnCacheTools.RaceCacheMsgId(GameConfig.plan_id);
        // A cached id of zero means there is nothing to recover, so sending may begin at once.
        if (frameIndex == 0) {
            receiveRecoverMes = true;
            CommonData.WriteIntoTxt($"receiveRecoverMes = true", true);
        }
        CommonData.WriteIntoTxt($"初始化本地帧消息：{frameIndex}", true);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.StudentsAreInPositionEnd, BeginSync);
        EventManager.instance.RemoveEventFunc(GameEvent.ReachTheEndGameEnd, StopSync);
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameTimeEnd, StopSync);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceFrameSynchronize, RaceFrameSynchronize);
        EventManager.instance.RemoveEventFunc(GameEvent.RaceReconnection,BeginSync);
        EventManager.instance.RemoveEventFunc(GameEvent.FrameSyncCallBack, OnReceiveFrameSyncCallBack);
        // Disabling ends the send loop, so the next BeginSync may start it again.
        stopSync = true;
    }

    /// <summary>
    /// 开始发送玩家位置
    /// </summary>
    /// <param name="data"></param>
    void BeginSync(List<object> data)
    {
        // Starting sync is guarded so that the in-position event and a reconnect cannot run two
        // send loops; a loop stopped but still waiting out its interval is ended here, too.
        if (stopSync)
        {
            stopSync = false;
            CommonData.WriteIntoTxt("开始帧同步",true);
            if (sendMesCoroutine != null)
            {
                StopCoroutine(sendMesCoroutine);
            }
            sendMesCoroutine = StartCoroutine(SendFrames());
        }
    }
    
    private void OnReceiveFrameSyncCallBack(List<object> data)
    {
        if(data == null) return;
            
        // Null data is ignored, but the payload must be a FrameSyncCallBack_Data, or the explicit
        // cast throws.
        FrameSyncCallBack_Data frameSyncCallBack_Data = (FrameSyncCallBack_Data)data[0];
        RaceThrougnCacheTools.SetRaceCacheMsgId(frameSyncCallBack_Data.messageId, GameConfig.plan_id);
        CommonData.WriteIntoTxt($"存储帧消息保留，帧id：{frameSyncCallBack_Data.messageId}", true);
    }

    void RaceFrameSynchronize(List<object> data)
    {
        irc_message_frame message = (irc_message_frame)data[0];
        ClientMessage clientMessage =  ClientMessage.Parser.ParseFrom(message.clientMes);
        // Seeing one of this player's own frames come back opens the sending gate; every frame,
        // including own ones, is still passed on to SetPlayersPos.
        if (clientMessage.Sender.StuId == GameConfig.stu_id && !receiveRecoverMes) {
            CommonData.WriteIntoTxt($"receiveRecoverMes = true", true);
            receiveRecoverMes = true;
        }
        RaceIRCManager.Instance.SetPlayersPos(clientMessage);
    }

    void StopSync(List<object> data)
    {
        CommonData.WriteIntoTxt("stopSync",true);
        // Only sets the flag; the loop notices it at the top of its next pass.
        stopSync = true;
    }
    IEnumerator SendFrames()
    {
        while (true)
        {
            // The flag is checked before the wait, so a stop that arrives during the wait still
            // lets that pass send its frame.
            if (stopSync)
            {
                CommonData.WriteIntoTxt("结束帧同步",true);
                yield break;
            }
            yield return new WaitForSeconds(1 / 15f);

            if (!receiveRecoverMes)
            {
                CommonData.WriteIntoTxt("没有收到恢复消息", true);
                // Skipping here also skips the increment, so frame ids stay contiguous once
                // sending begins.
                continue;
            }
            var clientMessage = RaceIRCManager.Instance.IrcFramePos();
            irc_message_frame messageFrame = new irc_message_frame();
            messageFrame.clientMes = clientMessage.ToByteArray();

            messageFrame.groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId;
            messageFrame.roomId = PlayerData_BeforeClassGame.Instance.roomId;
            // The key joins plan_id, the numeric event type and stuId with no separators.
            messageFrame.key = GameConfig.plan_id + ((int)StaticConfig.IRCEventType.IRCEventType_Frame_Synchronize).ToString() + PlayerData_BeforeClassGame.Instance.stuInfo.stuId;
            messageFrame.msgId = frameIndex;
            MonoSinglton<IRCManager>.Instance.SendMessage(GameApiConfig.IRCFrameSyncMessageAPI, messageFrame.SaveToString());
            // At 15 frames a second, this logs about once per second.
            if (frameIndex % 15 == 0)
                CommonData.WriteIntoTxt(
                    $"更新最新的帧消息=={clientMessage.Sender.Location}帧消息id{frameIndex}clientMes：{messageFrame.clientMes}", true);
            frameIndex++;
        }
    }
}
