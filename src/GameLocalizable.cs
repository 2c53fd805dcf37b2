/// <summary>
/// Holds a fixed Chinese tip text for microphone errors.
/// </summary>
public class GameLocalizable
{
    public GameLocalizable()
    {

    }

    public static string MicroError_Tip_Stanalone = "麦克风异常：请先确认是否有外接设备，然后返回到学习中心->更多->设备调试进行设置";
}
