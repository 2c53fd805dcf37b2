/*
 * Keeps a heartbeat with the native side. Each round sends a numbered ping through
 * NativeManager.PingPCIPCStatus and waits five seconds. If an acknowledgement with the same number
 * arrived through the PingIPCStatus event, the number is incremented and the next round starts;
 * otherwise the application quits. OnEnable subscribes the handler that records the
 * acknowledgement, and the stored coroutine lets OnDisable stop the loop.
 */
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

public class PingPCStatus : MonoBehaviour
{
    private bool receiveIPCStatus = false;
    private int ping_syn_num = 0;
    private int ping_ack_num = 0;
    
    private Coroutine coroutine;
    // Set when OnDisable stopped a running heartbeat, so OnEnable starts it again.
    private bool pingStopped;
    
    private void Start()
    {
        StopPingCoroutine();
        // Each round stores the coroutine of the next one, so StopPingCoroutine stops the round
        // that is running.
        coroutine = StartCoroutine(BeginPingIPCTask());
    }

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.PingIPCStatus,OnReceiveIPCStatus);
        if (pingStopped)
        {
            pingStopped = false;
            coroutine = StartCoroutine(BeginPingIPCTask());
        }
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.PingIPCStatus, OnReceiveIPCStatus);  
        pingStopped = coroutine != null;
        StopPingCoroutine();
    }

    private IEnumerator BeginPingIPCTask()
    {
        receiveIPCStatus = false;
        NativeManager.PingPCIPCStatus(ping_syn_num);
        yield return new WaitForSeconds(5.0f);
        
        // Example: a round sends 3. An ack of 3 within the five seconds moves the count to 4,
        // while no ack or an ack of 2 quits the application.
        if (receiveIPCStatus && ping_syn_num == ping_ack_num)
        {
            ping_syn_num++;
            coroutine = StartCoroutine(BeginPingIPCTask());
        }
        else
        {
            Application.Quit();
        }
    }

    private void OnReceiveIPCStatus(List<object> data)
    {
        // Payloads whose first element is not a PingACK_Message are ignored and do not count as an
        // answer.
        PingACK_Message pingACK_Message = data[0] as PingACK_Message;
        
        if (pingACK_Message == null)
        {
            return;
        }

        receiveIPCStatus = true;
        ping_ack_num = pingACK_Message.ackNum;
    }
    
    private void StopPingCoroutine()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
}
