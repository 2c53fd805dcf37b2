using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UniFramework.Singleton;



/// <summary>
/// Bridge between the game and the host app. Requests carry a numeric index whose reply is routed
/// back through funcDic; index "-1" marks a one-way send or a push from the host.
/// </summary>
public class NativeManager : MonoSinglton<NativeManager>
{
    private static long _nextIndex = 0;


    private static GameObject hostBridge;
    private static Timer timer;

    /// <summary>
    /// Entries are added per request. The start and http handlers remove their entry on the first
    /// reply; a speech-to-text entry stays for the several replies of its request.
    /// </summary>
    static Dictionary<string, Action<string>> funcDic = new Dictionary<string, Action<string>>();//native 线程

    private static bool standAloneDataSc;//独立启动数据是否获取完毕

    /// <summary>
    /// Each read returns the current value and then advances it, so the first read yields 0, then
    /// 1, 2 and so on. Every read consumes a number, even when it is only used for a log.
    /// </summary>
    private static long nextIndex
    {
        get
        {
            var index = _nextIndex;
            _nextIndex += 1;
            return index;
        }
    }

    #region 提供调用

    /// <summary>
    /// 完整管线以及所有 bundle 加载完成
    /// </summary>
    public static void SceneMesPipelineLoaded()
    {
        NativeManager.UntiyToNative(string.Empty, "app.api.lifeCycle.mesPipelineLoaded", string.Empty);
    }

    /// <summary>
    /// 当前场景及子物体 awake/start 全部执行完毕
    /// </summary>
    /// <param name="respStatus"></param>
    public static void SceneLoaded(string respStatus)
    {
        Protocol.RespStatus respData = new Protocol.RespStatus();
        respData.status = respStatus;
        NativeManager.UntiyToNative(string.Empty, "app.api.lifeCycle.sceneDidLoad", respData.SaveToString());
    }

    /// <summary>
    /// 获取native第一个场景数据
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetNativeSceneData(Action<object> callBack)
    {
        // The key is taken before the handler is stored, so a reply carrying this index finds the
        // handler below.
        var hashKey = nextIndex.ToString();
        NativeManager.funcDic[hashKey] = (str) =>
        {
            NativeManager.funcDic.Remove(hashKey);
            var respData = Protocol.Result.CreateFromJSON(str);
            // Every launch field is overwritten from the host reply, and online_time is reset to 0
            // before the callback runs.
            GameConfig.stu_id = respData.stuId;
            GameConfig.appVersion = respData.appVersion;
            GameConfig.tal_token = respData.tal_token;
            GameConfig.course_id = respData.courseId;
            GameConfig.grade_id = respData.gradeId;
            GameConfig.class_id = respData.classId;
            GameConfig.biz_id = respData.bizId;
            GameConfig.scene_name = respData.sceneName;
            GameConfig.online_time = 0;
            GameConfig.plan_id = respData.planId;
            GameConfig.patchTime = respData.patchTime;

            callBack?.Invoke(null);

            //直接用场景名加载然后程序退出，等待app启动
            standAloneDataSc = true;
        };

        // Any earlier watchdog is disposed first, so only one six-second countdown is ever
        // pending.
        DestroyTimer();
        // This fires once, 6000 ms from now, and hands the check to the main thread. If no start
        // reply has arrived by then, CheckStandAloneData quits the application.
        var mainContext = SynchronizationContext.Current;
        timer = new Timer(state => mainContext.Post(CheckStandAloneData, state), null, 6 * 1000, Timeout.Infinite); //设置计时器
        // The flag is cleared only after the new timer exists. A reply that lands in between still
        // sets it back to true.
        standAloneDataSc = false;  //是否打开启动返回了消息

        GameConfig.mainscene_active = true;//本地存储主场景已经激活

        // The start request is sent last, after the handler and the timer are both in place.
        NativeManager.UntiyToNative(hashKey, "app.api.lifeCycle.start", string.Empty);

    }

    /// <summary>
    /// 发送网络请求 回调是string
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="cb"></param>
    public static void SendNativeHttp(string url, string data, Action<string> cb)
    {
        var hashKey = nextIndex.ToString();
        // The wrapper allows cb to be null; the reply is then consumed and dropped. The entry goes
        // with the first reply.
        NativeManager.funcDic[hashKey] = (str) =>
        {
            NativeManager.funcDic.Remove(hashKey);
            cb?.Invoke(str);
        };

        Protocol.httpData_cn httpData = new Protocol.httpData_cn();
        httpData.url = url;
        httpData.headers = new Protocol.Headers();
        httpData.data = data;
        // The host is asked to retry once; this side adds no retry of its own.
        httpData.config = new Protocol.Config { retryCount = 1 };
        NativeManager.UntiyToNative(hashKey, "api.httpclient.request", httpData.SaveToString());
    }



    /// <summary>
    /// test find 退出游戏
    /// </summary>
    public static void ClearAll()
    {
        // Each manager is torn down before the resource-clear event and the asset unload, so none
        // of them still holds references when unused assets are freed.
        MonoSinglton<CharacterManager>.Instance.OnDestroy();
        AudioManager.Instance.OnDestroy();
        UIManager.Instance.OnDestroy();
        OnLineTimeManager.Instance.OnDestroy();
        MonoSinglton<InteractionManager>.Instance.OnDestroy();
        NetManager.Instance.OnDestroy();
        PlayerData_BeforeClassGame.Instance.OnDestroy();
        LogManager.Instance.OnDestroy();

        //清除场景资源
        EventManager.instance.SendEvent(GameEvent.ClearAllResource, null);

        Resources.UnloadUnusedAssets();

        BeforeCalssGameConfig.boxOpened = false;

        GameConfig.mainscene_active = false;//禁用场景


        // Stopping the watchdog here keeps a pending start timeout from quitting the app after
        // teardown.
        DestroyTimer();
        standAloneDataSc = false;

    }

    /// <summary>
    /// 退出应用
    /// </summary>
    /// <param name="data"></param>
    public static void QuitGame(string data)
    {
        // Local state is cleared before the host is told to close.
        ClearAll();
        NativeManager.UntiyToNative("", "app.api.lifeCycle.close", data);


    }


    /// <summary>
    /// 统一发送日志
    /// </summary>
    /// <param name="data"></param>
    public static void SendNativeLog(string data)
    {
        // A fresh index is used only to tag the message; no handler is registered, so any reply is
        // ignored.
        NativeManager.UntiyToNative(nextIndex.ToString(), "app.sys.bury.afterClass", data);
    }

    /// <summary>
    /// 使用Live属性上传日志
    /// </summary>
    /// <param name="data"></param>
    public static void SendNativeLiveLog(string data)
    {
        NativeManager.UntiyToNative(nextIndex.ToString(), "app.bus.api.sno", data);
    }

    /// <summary>
    /// 普通消息发送
    /// </summary>
    /// <param name="API"></param>
    /// <param name="data"></param>
    public static void SendNativeIRCMessage(string API, string data)
    {
        // "-1" marks a one-way message with no reply expected.
        NativeManager.UntiyToNative("-1", API, data);
    }


    /// <summary>
    /// 打开PC 设备STT
    /// </summary>
    /// <param name="data"></param>
    /// <param name="cb"></param>
    public static void OpenPcSttMessage(string data, Action<string> cb)
    {
        var hashKey = nextIndex.ToString();
        NativeManager.funcDic[hashKey] = (str) =>
        {
            cb?.Invoke(str);
        };
        NativeManager.UntiyToNative(hashKey, "app.api.pc.stt", data);
    }

    /// <summary>
    /// PingPC 设备返回在线状态
    /// </summary>
    /// <param name="ackNum_"></param>
    public static void PingPCIPCStatus(int ackNum_)
    {
        Protocol.PingACK_Message ackNumData = new Protocol.PingACK_Message();
        ackNumData.ackNum = ackNum_;
        NativeManager.UntiyToNative("-1", "app.api.pc.ping", ackNumData.SaveToString());
    }


    /// <summary>
    /// 普通发送消息
    /// </summary>
    /// <param name="API"></param>
    /// <param name="data"></param>
    public static void SendNativeCommonMessage(string API, string data)
    {
        NativeManager.UntiyToNative("-1", API, data);
    }

    #endregion




    #region apinative通用接口



    /// <summary>
    /// 原生交互
    /// </summary>
    public static void UntiyToNative(string Index, string API, string Data)
    {
        // The API name is left out of this log; only the index and the payload are printed.
        Debug.Log(CommonData.GetTime() + " " + nameof(NativeManager) + ":send native消息 " + Index + " " + Data + " ");
        Protocol.untiyToNative json = new Protocol.untiyToNative
        {
            Index = Index,
            API = API,
            Data = Data
        };

        // This requires Init to have run first. Before that, hostBridge is null and every send throws.
        NativeManager.hostBridge.SendMessage("Unity2Native", json.SaveToString());

    }


    /// <summary>
    /// Native消息,C#处理
    /// </summary>
    /// <param name="msg"></param>
    private void NativeMessage(string msg)
    {
        Protocol.nativeToUnity nativeToUnity = Protocol.nativeToUnity.CreateFromJSON(msg);
        Debug.Log(string.Format("收到 native消息 {0} {1} {2} {3}", nativeToUnity.API, nativeToUnity.Index, nativeToUnity.Result, NativeManager.funcDic.ContainsKey(nativeToUnity.Index)));

        //--当时仿微信系统原生事件推送
        if (nativeToUnity.Index.Equals("-1"))	//主动推送@
        {
            if (nativeToUnity.API.Equals("app.app.api.reloadScene"))
            {
                //重启界面
                NativeManager.GetNativeSceneData(dataCallBack =>
                {
                    MonoSinglton<SceneManager>.Instance.LoadScene(GameConfig.scene_name);
                });
            }
            else if (nativeToUnity.API.Equals("app.app.api.ircMessage"))
            {
                //接受信鸽消息
                MonoSinglton<IRCManager>.Instance.ReceivedMessage(nativeToUnity.Result);
            }
            else if (nativeToUnity.API.Equals("app.app.api.ircFrameSync"))
            {
                //接受信鸽帧同步消息
                MonoSinglton<IRCManager>.Instance.ReceivedFrameSyncMessage(nativeToUnity.Result);
            }
            else if (nativeToUnity.API.Equals("app.sys.addiction"))
            {
                //接受防沉迷消息

                var addiction_result = Protocol.nativeToUnity_addiction_message.CreateFromJSON(nativeToUnity.Result);
                // The event fires only when the payload has a message, so the timeout tip is
                // refreshed only with real text.
                if (addiction_result.message != null)
                {
                    EventManager.instance.SendEvent(GameEvent.OverTimeTips, new List<object> { addiction_result.message });
                }
            }
            else if (nativeToUnity.API.Equals("app.app.api.forceQuitApp"))
            {
                //原生Native强退
                var result = Protocol.nativeToUnity_forceQuit_result.CreateFromJSON(nativeToUnity.Result);

                switch (result.type)
                {
                    // Type 1 is taken with no action on this side.
                    case 1:
                        //native 强退
                        break;
                    case 2:
                        //强退回首页待机
                        Application.Quit();
                        break;
                    default:
                        break;
                }

            }
            else if (nativeToUnity.API.Equals("app.api.pc.ping"))
            {
                //Pc设备ping消息
                var result = Protocol.PingACK_Message.CreateFromJSON(nativeToUnity.Result);
                EventManager.instance.SendEvent(GameEvent.PingIPCStatus, new List<object> { result });

            }
            else if (nativeToUnity.API.Equals("app.bus.voiceRecoginze"))
            {
                Debug.Log("接收到音频数据！！");

                var result = VoiceRecoginzeResult.CreateFromJSON(nativeToUnity.Result);
                EventManager.instance.SendEvent(GameEvent.VoiceRecNativeMessage, new List<object> { result });
            }
            else if (nativeToUnity.API.Equals("app.sys.permission"))
            {

                //所有权限回调
                var permissionBean = PermissionBean.CreateFromJSON(nativeToUnity.Result);

                //传递到UI管理类
                MonoSinglton<PermissionManager>.Instance.ReceivePermissionResult(permissionBean);
            }
            else if (nativeToUnity.API.Equals(GameApiConfig.FrameSyncCallBackAPI))
            {
                //帧同步数据回调
                var frameData = Protocol.FrameSyncCallBack_Data.CreateFromJSON(nativeToUnity.Result);
                EventManager.instance.SendEvent(GameEvent.FrameSyncCallBack, new List<object> { frameData });
            }
        }
        else //request后的Native回调
        {
            Action<string> func;
            // Replies whose index is unknown or already consumed are dropped without error. A
            // start or http handler has left the map, so a repeated reply does not run it again.
            if (NativeManager.funcDic.TryGetValue(nativeToUnity.Index, out func) && func != null)
            {
                func(nativeToUnity.Result);
            }
        }
    }

    #endregion

    public void Init()
    {
        // The bridge target is found by name, so a GameObject called "ApplicationQuit" must exist
        // when this runs.
        NativeManager.hostBridge = GameObject.Find("ApplicationQuit");
    }

    private void Awake()
    {
        // 保持场景切换的时候，当前对象不被销毁
        DontDestroyOnLoad(this);
    }

    #region find 启动线程查询独立启动

    /// <summary>
    /// 检查数据是否获取完毕
    /// </summary>
    /// <param name="state"></param>
    private static void CheckStandAloneData(object state)
    {
        if (standAloneDataSc == false)
        {
            //强制退出游戏
            Application.Quit();
        }
    }

    private static void DestroyTimer()
    {
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }
    }
    #endregion

    #region find 独立测试

    /// <summary>
    /// Runs the same start-then-load sequence as a host reload, without the host having to push it.
    /// </summary>
    public void TestLoadPetscen()
    {
        NativeManager.GetNativeSceneData(callBack =>
            {
                MonoSinglton<SceneManager>.Instance.LoadScene(GameConfig.scene_name);
            });
    }
    #endregion
}
