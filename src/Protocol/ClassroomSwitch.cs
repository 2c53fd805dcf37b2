namespace Protocol
{
    /// <summary>
    /// Class-switch keys compared with ircmessage_sc_class_switch.key. The member is the key that
    /// closes the red-envelope game (ToKClose.CLOSE), the same key as
    /// IrcClassSwitchNativeToUnityType.beforeClassGame.
    /// </summary>
    public enum ClassroomSwitch
    {
        RkqdclsqzjA = 221,
    }
}
