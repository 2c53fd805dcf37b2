/*
 * Maps each CharacterState to the animation name used for it, and looks names up by state.
 */
using System.Collections.Generic;
using HotUpdate.Tools;

internal class CharacterStateDefine
{
    public enum CharacterState
    {
        Idle,
        Walk,
        Run,
        Crouch,
        Jump,
        Fall,
        Attack
    }
    private static Dictionary<CharacterState, string> stateAnimDic = new Dictionary<CharacterState, string>()
    {
        { CharacterState.Idle, "idle" },
        { CharacterState.Walk, "walk" },
        { CharacterState.Run, "run" },
        { CharacterState.Crouch, "crouch" },
        { CharacterState.Jump, "jump" },
        { CharacterState.Fall,"fall" },
        {CharacterState.Attack,"attack"}
    };
    /// <summary>
    /// For a state missing from the table, logs an error and returns null. Every current enum value
    /// is listed.
    /// </summary>
    public static string GetAnimName(CharacterState characterState)
    {
        var animName = string.Empty;
        var hasKey = stateAnimDic.TryGetValue(characterState, out animName);
        if (!hasKey)
        {
            DebugLogger.LogError(string.Format("GetAnimName error characterState = {0}", characterState));
        }
        return animName;
    }
}
