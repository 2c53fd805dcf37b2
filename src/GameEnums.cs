// Enums whose members the code uses only by name, cast to int or printed with ToString.
// Values are taken from what the code shows next to their uses (see each comment).

/// <summary>
/// Shop confirmation tips: the closeType of CloseTips. Numbered like StaticConfig.TipsConfig
/// (Tips_Buy = 1, Tips_Save = 2); -1 means no button.
/// </summary>
public enum TipsClick
{
    TipsClick_Buy = 1,
    TipsClick_Save = 2,
}

/// <summary>
/// ircmessage_sc_close_chat_bean.type (sent as a string): which chat switch a close-chat message
/// carries. chatAll carries "open", chatWordAll carries "disable". The numbers are not shown
/// anywhere in the code.
/// </summary>
public enum ICCloseType
{
    chatAll = 1,
    chatWordAll = 2,
}

/// <summary>
/// closeType sent to the host when a class switch ends a lobby game (the red-envelope game and
/// InteractiveAlwaysController make the same decision).
/// </summary>
public enum ToKClose
{
    CLOSE = 2,
    LESSON = 3,
}

/// <summary>
/// RewardResultData.type: 0 reward (as InteractiveDisplayController passes), 3 for the honour
/// compensation (as InteractiveAlwaysController passes for the same reply).
/// </summary>
public enum ResultModel
{
    REWARD = 0,
    HONOUR = 3,
}

/// <summary>
/// Prefab names loaded with ToString().
/// </summary>
public enum ResName
{
    ContentLoopScroll,
}

/// <summary>
/// YooAsset package names loaded with ToString(); the same name as GameConfig.packageName.
/// </summary>
public enum ResPackageName
{
    DefaultPackage,
}

/// <summary>
/// Keys of class-switch messages (ircmessage_sc_class_switch.key). beforeClassGame is the key
/// that closes a lobby game (closeType 2 in InteractiveAlwaysController): the class is over
/// (IRCEventType_Initiative_End, the key RaceUITest sends as "class to no class"); the other
/// switch key (Class_Switch 102, the lesson countdown) leads to the lesson (closeType 3).
/// </summary>
public enum IrcClassSwitchNativeToUnityType
{
    beforeClassGame = 221,
}

/// <summary>
/// unityToNative_QuitGame.type: 2 is the quit of a game, as InteractiveAlwaysController and
/// SwitchBar write it.
/// </summary>
public enum NativeToUnity
{
    UNITY_QUIT_GAME = 2,
}

/// <summary>
/// Type of the race chat sub-room join/leave message: 100010218, the same value as
/// StaticConfig.IRCEventType.IRCEventType_Onlien_Status.
/// </summary>
public enum MessageTypes
{
    MSG_itemRaceStuBase = 100010218,
}
