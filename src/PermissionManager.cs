/*
 * Sends permission-check and open-settings requests to the native side and routes the replies back
 * to stored callbacks. Requests go out with index "-1", so replies arrive as pushed
 * "app.sys.permission" messages that NativeManager hands to ReceivePermissionResult. That method
 * picks the callback by the reply's actionType, not by request. Each field holds one callback, so
 * a newer request replaces a pending one, and callbacks stay set after firing until
 * ClearCacheData. The last settings result is cached so a later waiter can be answered at once.
 */
using System;
using System.Collections;
using ApiMivivexPC.Data;
using UnityEngine;
using UniFramework.Singleton;



public class PermissionManager : MonoSinglton<PermissionManager>
{
    //权限结果回调
    private Action<PermissionBean> scCallBack;
    private Action<PermissionBean> onPermissionCallBack; // 打开设置界面的临时回调

    /// <summary>
    /// A value of -1 means no settings reply has arrived yet; after that it holds the authorStatus
    /// of the latest settings reply, whatever its value.
    /// </summary>
    private int cachePermissionStatus = -1;  //缓存上次的权限


    /// <summary>
    /// 获取权限
    /// </summary>
    /// <param name="permissionType"></param>
    /// <param name="scCallBack_"></param>
    public void GetPermission(int permissionType, string message_ , string description_ , Action<object> scCallBack_ = null)
    {
        PermissionBean permission_ = new PermissionBean()
        {
            permissionType = permissionType,
            message = message_,
            description =description_,
            actionType = (int)PermissionActionType.Check
        };

        // Action<object> converts to Action<PermissionBean> through delegate contravariance. A
        // null argument clears any earlier check callback.
        this.scCallBack = scCallBack_;

        NativeManager.SendNativeCommonMessage(GameApiConfig.CheckPermissionAPI, permission_.SaveToString());

        CommonData.WriteIntoTxt("权限逻辑 ：获取= " + permission_.SaveToString() + "回调:" + scCallBack_, true);
    }

    /// <summary>
    /// 打开系统权限界面
    /// </summary>
    /// <param name="permissionType"></param>
    public void OpenPermissionSetting(int permissionType , Action<object> scCallBack_ = null)
    {
        PermissionBean permission_ = new PermissionBean()
        {
            permissionType = permissionType,
            actionType = (int)PermissionActionType.Setting
        };

        this.onPermissionCallBack= scCallBack_;

        NativeManager.SendNativeCommonMessage(GameApiConfig.CheckPermissionAPI, permission_.SaveToString());

        CommonData.WriteIntoTxt("获取权限逻辑 ：去设置= " + permission_.SaveToString() + "回调:" + scCallBack_, true);
    }

    /// <summary>
    /// 等待设置权限返回消息
    /// </summary>
    /// <param name="scCallBack_"></param>
    public void WaitPCPermissionSetting( Action<object> scCallBack_ = null)
    {
        this.onPermissionCallBack = scCallBack_;

        // Only a cached OK answers at once, with a new bean that carries just authorStatus.
        // Otherwise the callback waits for the next settings reply that is OK.
        if (cachePermissionStatus == PermissionAuthorStatus.OK)
        {
            onPermissionCallBack?.Invoke(new PermissionBean(){authorStatus = cachePermissionStatus});
            CommonData.WriteIntoTxt("获取权限逻辑PC ：00结果= " + cachePermissionStatus + "回调:" + scCallBack_, true);
        }

        CommonData.WriteIntoTxt("获取权限逻辑PC ：111结果= " + cachePermissionStatus + "回调:" + onPermissionCallBack, true);

    }

    /// <summary>
    /// 接收权限数据分发
    /// </summary>
    /// <param name="permissionBean"></param>
    public void  ReceivePermissionResult(PermissionBean permissionBean)
    {

        if (permissionBean== null)
        {
            CommonData.WriteIntoTxt("获取权限逻辑 ：结果异常 ", true);
            return;
        }
        
        if (permissionBean.actionType == (int)PermissionActionType.Setting)
        {
            cachePermissionStatus = permissionBean.authorStatus;
            
            // A non-OK settings reply updates the cache but leaves the callback uncalled and still
            // stored, so the waiter is answered only by a later OK reply.
            if (permissionBean != null &&  permissionBean.authorStatus == PermissionAuthorStatus.OK)
            {
                onPermissionCallBack?.Invoke(permissionBean);
                CommonData.WriteIntoTxt("等待权限设置返回了结果 ：获取结果= " + permissionBean.SaveToString() + "回调:" + onPermissionCallBack, true);
            }
            else
            {
                UnityEngine.Debug.Log("权限未打开，弹窗不消失");
                CommonData.WriteIntoTxt("等待权限设置返回了结果 ：获取结果= " + permissionBean.SaveToString(), true);
            }

        }
        else
        {
            //接受到权限结果
            scCallBack?.Invoke(permissionBean);
            CommonData.WriteIntoTxt("获取权限逻辑 ：获取结果= " + permissionBean.SaveToString() + "回调:" + scCallBack, true);
        }
    }

    /// <summary>
    /// 清除回调 在场景释放的时候使用
    /// </summary>
    public void ClearCacheData()
    {
        this.scCallBack = null;
        this.onPermissionCallBack = null;
        CommonData.WriteIntoTxt("权限逻辑 ：清空了CallBack回调 ", true);
    }


#region test find 本地扫描权限陪跑

    IEnumerator testPermission()
    {
        yield return new WaitForSeconds(2);
        PermissionBean permission_ = new PermissionBean()
        {
            permissionType = (int)PermissionType.Microphone,
            authorStatus = PermissionAuthorStatus.OK
        };

        // The bean's actionType is left at 0, so this reply goes to scCallBack through the
        // non-settings branch.
        this.ReceivePermissionResult(permission_);
    }
#endregion

}



/// <summary>
/// 权限类
/// </summary>
[Serializable]
public class PermissionBean
{
   public int permissionType;// type 权限类型
    
    public string message;// 悬窗权限自定义文案 可选
    
   public string description;// 权限描述，如"麦克风权限"

   public int authorStatus;// 当前权限授权状态 0 未知状态，1 未授权弹窗拒绝，2 拒绝，授权，3 允许授权

   public int actionType;// 类型 1.获取权限状态  2. 去设置

    public bool forcePermission;// 不支持权限  无视类型 主动触发指定权限窗口  销毁之前的

    public string cancelContent;// 取消按钮文案 可选

    public string sureContent;// 确定按钮文案 可选

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="jsonString"></param>
    /// <returns></returns>
    public static PermissionBean CreateFromJSON(string jsonString)
    {
        // JSON keys are mapped onto the public fields above by name; keys absent from the JSON
        // leave their fields at the defaults.
        return JsonUtility.FromJson<PermissionBean>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
