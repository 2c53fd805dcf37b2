using UnityEngine;

/// <summary>
/// Settings and flags of the before-class lobby.
/// </summary>
public static class BeforeCalssGameConfig
{
    public enum ClassTime
    {
        BeforeClass_Welcome,
        BeforeClass_Rank,
        BeforeClass_BeginClassCountDown,
        ClassBegin,
    }

    /// <summary>
    /// Set once the lobby's box has been opened; NativeManager.ClearAll resets it.
    /// </summary>
    public static bool boxOpened;

    /// <summary>
    /// Students per lobby page. A page (MainPetScrollItem) has 18 seats and refreshes only the
    /// seats of its first mainPetPagePetItemCount random indexes, so every seat is in use.
    /// </summary>
    public static int mainPetPagePetItemCount = 18;

    /// <summary>
    /// Width of one lobby page in canvas units; MainPetPanel sets it from the screen.
    /// </summary>
    public static float mainPetPreferredWidth;

    /// <summary>
    /// Game time until which likes and messages are held back.
    /// </summary>
    private static float likeBtnEnableTime = float.MinValue;

    /// <summary>
    /// False for about one second after SendLikeMessBtnStatus.
    /// </summary>
    public static bool likeBtnEnable
    {
        get { return Time.time >= likeBtnEnableTime; }
    }

    public static void SendLikeMessBtnStatus()
    {
        likeBtnEnableTime = Time.time + 1f;
    }
}
