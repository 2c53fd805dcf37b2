/*
 * Sends backend requests: it picks a base domain from the current scene, or a mock server prefix
 * in the editor, and forwards the full URL through NativeManager.SendNativeHttp, whose reply
 * string reaches the caller's callback. ProcessSC then dispatches a parsed reply by its stat flag
 * and logs failures to a text file. A direct UnityWebRequest POST path turns any transport failure
 * into a JSON error reply, so callers parse one format either way.
 */
using Protocol;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UniFramework.Singleton;


public class NetManager : MonoSinglton<NetManager>
{

    /// <summary>
    /// Http POST 网络请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="postData"></param>
    /// <param name="callback"></param>
    private void SengHttpPost(string url, string postData, Action<string> callback)
    {
        StartCoroutine(HttpPost(url, postData, string.Empty, string.Empty, callback));

    }

    IEnumerator HttpPost(string url, string postData, string authToken, string cookieValue, Action<string> callback)
    {
        byte[] postDataBytes = Encoding.UTF8.GetBytes(postData);

        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(postDataBytes);
        request.downloadHandler = new DownloadHandlerBuffer();

        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("Authorization", authToken);
        request.SetRequestHeader("Cookie", "cookieName=" + cookieValue + "; path=/; domain=domain.com");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            string responseText = request.downloadHandler.text;
            callback?.Invoke(responseText);
        }
        else
        {
            // Any non-success result, including connection and HTTP errors, is reported as this
            // JSON object with code 50000 and stat 0, so a callback that handles stat 0 also
            // covers network failure.
            nativerror_vsc respData = new nativerror_vsc();
            respData.code = 50000;
            respData.stat = 0;
            respData.msg = "Net work Error";
            callback?.Invoke(respData.SaveToString());
        }
    }



    /// <summary>
    /// 发送后台请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="postData"></param>
    /// <param name="callback"></param>
    /// <param name="netDominType"></param>
    public void SendServerMessage(string url, string postData, Action<string> callback = null, int netDominType = -1)
    {
        // -1 自动适配场景域名 or 1.pet 2.小游戏
        string domain_name = "https://app.petclass.example/pet";
        // Only netDominType 1 forces the pet domain; -1, 2 or any other value fall through to the
        // scene check, and a scene other than the two named keeps the pet default. Example: scene
        // BeforeClassGame with netDominType 2 gives the studentlive base.
        if (GameConfig.scene_name == GameScene.PetCultivate.ToString() || netDominType == 1)
        {
            domain_name = "https://app.petclass.example/pet";
        }
        else if (GameConfig.scene_name == GameScene.BeforeClassGame.ToString())
        {
            domain_name = "https://studentlive.petclass.example/v1/student";
        }

        //级测试 || 远证调服务器 || 映射本地项目服务器
        if (DebugConfig.isEditor() && (!url.Equals("/v1/resource/get") && !url.Equals("/puzzle/preGame/getRankList")))
        {
            // In the editor "/a/b" becomes the mock prefix plus "/a/b". Because that starts with
            // the prefix and a slash, the send below passes it on unchanged instead of prepending
            // the domain. The two excluded paths still go to the real domain.
            url = "http://yapi.mockserver.example/mock/3300" + url;
        }

        //级测试 || 远证调服务器 || 映射本地项目服务器
        NativeManager.SendNativeHttp(url.StartsWith("http://yapi.mockserver.example/mock/3300/") ? url : domain_name + url, postData, callback);
    }

    /// <summary>
    /// 处理后台请求，统一显示系统提示信息（仅用于HTTP短连接业务）
    /// </summary>
    /// <param name="sc"></param>
    /// <param name="stat"></param>
    /// <param name="code"></param>
    /// <param name="msg"></param>
    /// <param name="successCB"></param>
    /// <param name="failedCB"></param>
    public void ProcessSC<T>(T sc, int stat, int code, string msg, Action<T> successCB, Action<T> failedCB = null)
    {
        // 0失败 1成功
        if (stat == 1)
        {
            // A stat of 1 calls successCB, and a stat of 0 writes the log line and calls failedCB;
            // any other stat value calls neither.
            if (successCB != null)
            {
                successCB(sc);
            }
        }
        else if (stat == 0)
        {
            CommonData.WriteIntoTxt(string.Format("{0} stat == {1} code = {2}\r\nmsg = {3}", typeof(T).Name, stat, code, msg) + "错误日志.", true);
            if (failedCB != null)
            {
                failedCB(sc);
            }
        }
    }

    /// <summary>
    /// 转换类型
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="input"></param>
    /// <returns></returns>
    public static T2 ConvertType<T1, T2>(T1 input)
    {
        // T2 needs a public parameterless constructor. GetProperties returns public properties
        // only, so public fields are not copied. A property is copied only when both its name and
        // its type match exactly; any other stays at T2's default.
        T2 result = Activator.CreateInstance<T2>();
        var sourceProperties = typeof(T1).GetProperties();
        var destinationProperties = typeof(T2).GetProperties();

        foreach (var sourceProperty in sourceProperties)
        {
            var destinationProperty = destinationProperties.FirstOrDefault(p => p.Name == sourceProperty.Name);
            if (destinationProperty != null && destinationProperty.PropertyType == sourceProperty.PropertyType)
            {
                destinationProperty.SetValue(result, sourceProperty.GetValue(input));
            }
        }

        return result;
    }


    private void Start()
    {
        // 保持场景切换的时候，当前对象不被销毁
        DontDestroyOnLoad(this);
    }





    /// <summary>
    /// 清理工作
    /// </summary>
    public void OnDestroy()
    {
        // NativeManager.ClearAll calls this method directly, so the shared Instance reference is
        // cleared as part of that teardown and not only when Unity destroys the object.
        NetManager.Instance = null;

    }
}
