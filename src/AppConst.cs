/// <summary>
/// Values are set explicitly and NotDetermined is 0, so an unset status reads as not yet decided;
/// keep the numbers when adding members.
/// </summary>
public enum AuthorStatus
{
    /// <summary>
    /// 用户尚未作出选择
    /// </summary>
    NotDetermined=0,
    /// <summary>
    /// 受系统限制，无法使用摄像头
    /// </summary>
    Restricted = 1,
    /// <summary>
    /// 用户拒绝
    /// </summary>
    Denied=2,
    /// <summary>
    /// 用户允许使用摄像头
    /// </summary>
    Authorized=3,
}

/// <summary>
/// 权限类型
/// </summary>
public enum PermissionType
{
    /// <summary>
    /// 调摄像头
    /// </summary>
    Camera = 201,

    /// <summary>
    /// 麦克风
    /// </summary>
    Microphone = 202,

    /// <summary>
    /// 相册
    /// </summary>
    Album = 205,
}

/// <summary>
/// 权限操作类型
/// </summary>
public enum PermissionActionType
{
    /// <summary>
    /// 请求权限状态
    /// </summary>
    Check = 1,

    /// <summary>
    /// 跳转至权限设置界面
    /// </summary>
    Setting = 2
}
