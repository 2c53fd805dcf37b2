/// <summary>
/// Dotted API method names, each exposed as a read-only static property that returns a fixed
/// string.
/// </summary>
public class GameApiConfig
{
    public static string JoinChatSubRoomAPI => "app.bus.joinChatSubRoom";
    public static string LeaveChatSubRoomAPI => "app.bus.leaveChatSubRoom";
    public static string IRCFrameSyncMessageAPI => "app.sys.irc.frameSynchronize";
    public static string CheckPermissionAPI => "app.sys.permission";
    public static string IRCDestoryCoinAPI => "app.sys.irc.coin";
    public static string IRCEvalSuccessAPI => "app.sys.irc.evalSuccess";

    public static string VoiceRecAPI => "app.bus.voiceRecoginze";
    public static string FrameSyncCallBackAPI => "app.sys.frameMsgIdCallBack";
}
