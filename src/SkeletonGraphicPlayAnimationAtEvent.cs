using Spine.Unity;
using UnityEngine;

/// <summary>
/// On the "&lt;pet&gt;_UI" prefabs: plays the pet's idle on its SkeletonGraphic.
/// </summary>
public class SkeletonGraphicPlayAnimationAtEvent : MonoBehaviour
{
    public string idleAnimation = "idle";

    /// <summary>
    /// Loops idle and returns the length of one play, in seconds.
    /// </summary>
    public float PlayIdle()
    {
        var skeletonGraphic = GetComponent<SkeletonGraphic>();
        var entry = skeletonGraphic.AnimationState.SetAnimation(0, idleAnimation, true);
        return entry.Animation.Duration;
    }
}
