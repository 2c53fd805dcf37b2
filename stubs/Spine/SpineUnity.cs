// Stand-in for spine-unity (namespace Spine.Unity): SkeletonDataAsset and AnimationReferenceAsset as
// placeholder assets made by name, SkeletonAnimation (world) and SkeletonGraphic (UI) whose AnimationState is
// advanced each frame by their Update, BoneFollower, and the SpineEvent inspector attribute. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonComponent
    {
    }

    public interface IAnimationStateComponent
    {
    }

    /// <summary>A skeleton asset with no file: its SkeletonData makes animations on demand (see Spine.SkeletonData).</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData data;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (data == null) data = new SkeletonData { Name = name };
            return data;
        }
    }

    /// <summary>A named animation of a skeleton; with no animationName set, the asset's own name is used.</summary>
    public class AnimationReferenceAsset : ScriptableObject
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string animationName;
        Spine.Animation animation;

        public Spine.Animation Animation
        {
            get
            {
                if (animation == null) Initialize();
                return animation;
            }
        }

        public void Initialize()
        {
            string n = string.IsNullOrEmpty(animationName) ? name : animationName;
            animation = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true).FindAnimation(n) : new Spine.Animation(n, SkeletonData.defaultDuration);
        }
    }

    /// <summary>Shared set-up of SkeletonAnimation and SkeletonGraphic.</summary>
    internal static class SkeletonSetup
    {
        /// <summary>standInEvents entries are "animation:event": the event fires at half of each play of the animation.</summary>
        public static SkeletonData Data(SkeletonDataAsset asset, string[] standInEvents)
        {
            var data = asset != null ? asset.GetSkeletonData(true) : new SkeletonData { Name = "<none>" };
            if (standInEvents != null)
                foreach (var s in standInEvents)
                {
                    if (string.IsNullOrEmpty(s)) continue;
                    int c = s.IndexOf(':');
                    if (c > 0) data.AddStandInEvent(s.Substring(0, c), s.Substring(c + 1));
                }
            return data;
        }
    }

    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        /// <summary>Stand-in only: "animation:event" pairs, the event firing at half of each play.</summary>
        public string[] standInEvents;

        // Runtime state, rebuilt on first use (the engine's Instantiate does not copy these classes).
        Skeleton _skeleton;
        public bool valid => _skeleton != null;
        public Skeleton skeleton { get { if (!valid) Initialize(false); return _skeleton; } set { _skeleton = value; } }
        public Skeleton Skeleton => skeleton;

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (valid && !overwrite) return;
            var data = SkeletonSetup.Data(skeletonDataAsset, standInEvents);
            _skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") _skeleton.SetSkin(initialSkinName);
            AfterInitialize(data);
        }

        internal virtual void AfterInitialize(SkeletonData data) { }
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimationStateComponent
    {
        public float timeScale = 1f;
        public bool loop;
        [SerializeField] protected string _animationName;

        Spine.AnimationState _state;

        public Spine.AnimationState state { get { if (!valid || _state == null) Initialize(true); return _state; } }
        public Spine.AnimationState AnimationState => state;

        internal override void AfterInitialize(SkeletonData data)
        {
            _state = new Spine.AnimationState(new AnimationStateData(data));
            if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
        }

        public virtual void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic, ISkeletonComponent, IAnimationStateComponent
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        public bool unscaledTime;
        /// <summary>Stand-in only: "animation:event" pairs, the event firing at half of each play.</summary>
        public string[] standInEvents;

        // Runtime state, rebuilt on first use (the engine's Instantiate does not copy these classes).
        Skeleton _skeleton;
        Spine.AnimationState _state;
        public bool IsValid => _skeleton != null && _state != null;
        public Skeleton Skeleton { get { if (!IsValid) Initialize(true); return _skeleton; } set { _skeleton = value; } }
        public Spine.AnimationState AnimationState { get { if (!IsValid) Initialize(true); return _state; } }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            var data = SkeletonSetup.Data(skeletonDataAsset, standInEvents);
            _skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") _skeleton.SetSkin(initialSkinName);
            _state = new Spine.AnimationState(new AnimationStateData(data));
            if (!string.IsNullOrEmpty(startingAnimation)) _state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public virtual void Update()
        {
            if (freeze) return;
            AnimationState.Update((unscaledTime ? Player.frameTime : Time.deltaTime) * timeScale);
        }
    }

    /// <summary>Follows a bone: with no skeleton positions, it stays where it is.</summary>
    public class BoneFollower : MonoBehaviour
    {
    }

    public abstract class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
        public bool fallbackToTextField;
    }

    public class SpineEvent : SpineAttributeBase
    {
        public bool audioOnly;
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false, bool audioOnly = false)
        {
            this.startsWith = startsWith; this.dataField = dataField; this.includeNone = includeNone; this.fallbackToTextField = fallbackToTextField; this.audioOnly = audioOnly;
        }
    }
}

namespace Spine.Unity
{
    /// <summary>For the player's `screen`: a skeleton prints "spine &lt;animation on track 0&gt;".</summary>
    internal static class SpineDescriber
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            Player.describers.Add(c =>
            {
                Spine.AnimationState s = null;
                if (c is SkeletonAnimation sa && sa.valid) s = sa.state;
                else if (c is SkeletonGraphic sg && sg.IsValid) s = sg.AnimationState;
                var e = s?.GetCurrent(0);
                return e == null ? null : "spine " + e.Animation.Name;
            });
        }
    }
}
