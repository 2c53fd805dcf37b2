/*
 * Test buttons that fake network and game events through EventManager, so the race's handlers can
 * be triggered by hand. The event each method sends does not always match its name.
 */
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

public class RaceUITest : MonoBehaviour
{
    public void MainPlayerOffline()
    {
        // Builds an offline status holding the local student and every other player who is not in
        // robotPlayersDic.
        irc_online_status onlineStatus = new irc_online_status();
        onlineStatus.online = false;
        List<int> stuIds = new List<int>();
        stuIds.Add((RaceGameManager._instance.stuInfo.stuId));
        foreach (var playerEntry in RaceGameManager._instance.otherPlayersDic)
        {
            // Robots are skipped, so only the local student and real players are marked offline.
            if (!RaceGameManager._instance.robotPlayersDic.ContainsKey(playerEntry.Key))
            {
                stuIds.Add(playerEntry.Value.stuId);
            }
        }
        onlineStatus.stuIds = stuIds;
        EventManager.instance.SendEvent(GameEvent.RaceIrcOnlineStatus, new List<object> { onlineStatus });
    }
    
    public void MainPlayerOnLine()
    {
        // Only the local student is marked online; the others stay as the last status left them.
        irc_online_status onlineStatus = new irc_online_status();
        onlineStatus.online = true;
        List<int> stuIds = new List<int>();
        stuIds.Add((RaceGameManager._instance.stuInfo.stuId));
        onlineStatus.stuIds = stuIds;
        EventManager.instance.SendEvent(GameEvent.RaceIrcOnlineStatus, new List<object> { onlineStatus });
    }
    public void OtherPlayerOffLine()
    {
        // Sends a class-switch message with the beforeClassGame key; no offline status is sent.
        ircmessage_sc_class_switch ircmessage = new ircmessage_sc_class_switch();
        ircmessage.key = ((int)IrcClassSwitchNativeToUnityType.beforeClassGame).ToString();
        EventManager.instance.SendEvent(GameEvent.IrcClassSwitchNativeToUnity, new List<object> { ircmessage });
    }
    
    public void OtherPlayerOnLine()
    {
        // Sends EndGameTimeEnd, which stops frame sync in RaceSynchronizeController.
        EventManager.instance.SendEvent(GameEvent.EndGameTimeEnd, null);
    }

    public void GameStop()
    {
        EventManager.instance.SendEvent(GameEvent.EndGameTimeStart, null);
    }
    public void GetIRCPos()
    {
        EventManager.instance.SendEvent(GameEvent.StudentsAreInPositionStart, null);
    }

    /// <summary>
    /// Calls IrcFramePos about 15 times a real-time second until the game stops, without sending
    /// the result anywhere.
    /// </summary>
    IEnumerator GetIRCPOS()
    {
        while (!RaceGameManager._instance.gameStop)
        {
            yield return new WaitForSecondsRealtime(1 / 15f);
            RaceIRCManager.Instance.IrcFramePos();
        }
    }
}
