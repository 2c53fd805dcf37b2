// Stand-in for the Spine runtime (namespace Spine): skeleton data made on demand by name (no real skeleton
// files exist), AnimationState whose TrackEntry callbacks fire on the simulated clock after a fixed stand-in
// duration per animation, Skeleton with slots, skins and attachments as plain named objects.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public override string ToString() => Name;
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public override string ToString() => Data.Name;
    }

    public class SlotData
    {
        public SlotData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// Skeleton data with no file behind it: animations, events, bones, slots and skins are made on demand by
    /// name. Every animation lasts defaultDuration seconds; stand-in events (per animation name) fire at half
    /// of it.
    /// </summary>
    public class SkeletonData
    {
        public const float defaultDuration = 1f;

        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        readonly Dictionary<string, EventData> events = new Dictionary<string, EventData>();
        readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        internal readonly Dictionary<string, List<string>> eventsOfAnimation = new Dictionary<string, List<string>>();

        public string Name { get; set; }
        public Skin DefaultSkin { get; } = new Skin("default");

        public Animation FindAnimation(string animationName)
        {
            // Unlike the Spine runtime, whose FindAnimation returns null for a name it does not
            // hold, any non-empty name here makes and keeps a new animation lasting
            // defaultDuration, so SetAnimation by name throws only for a null or empty name.
            if (string.IsNullOrEmpty(animationName)) return null;
            if (!animations.TryGetValue(animationName, out var a))
                animations[animationName] = a = new Animation(animationName, defaultDuration);
            return a;
        }

        public EventData FindEvent(string eventDataName)
        {
            // An unknown non-empty name makes and keeps a new EventData here, where Spine returns
            // null.
            if (string.IsNullOrEmpty(eventDataName)) return null;
            if (!events.TryGetValue(eventDataName, out var e))
                events[eventDataName] = e = new EventData(eventDataName);
            return e;
        }

        public Skin FindSkin(string skinName)
        {
            // An unknown non-empty name makes and keeps a new skin here, where Spine returns null.
            if (string.IsNullOrEmpty(skinName)) return null;
            if (skinName == "default") return DefaultSkin;
            if (!skins.TryGetValue(skinName, out var s)) skins[skinName] = s = new Skin(skinName);
            return s;
        }

        /// <summary>Declares a stand-in event: eventName fires at half of each play of animationName.</summary>
        public void AddStandInEvent(string animationName, string eventName)
        {
            if (!eventsOfAnimation.TryGetValue(animationName, out var l)) eventsOfAnimation[animationName] = l = new List<string>();
            if (!l.Contains(eventName)) l.Add(eventName);
            FindEvent(eventName);
        }
    }

    public class Slot
    {
        public Slot(SlotData data, Skeleton skeleton)
        {
            Data = data;
            Skeleton = skeleton;
        }

        public SlotData Data { get; }
        public Skeleton Skeleton { get; }
        public Attachment Attachment { get; set; }
        public override string ToString() => Data.Name;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        readonly Dictionary<string, Attachment> attachments = new Dictionary<string, Attachment>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; }
        public Skin Skin { get; set; }

        /// <summary>
        /// Spine's SetSkin(string) throws for a name it cannot find; here any non-empty name yields
        /// a skin, and a null or empty name sets Skin to null.
        /// </summary>
        public void SetSkin(string skinName) { Skin = Data.FindSkin(skinName); }

        public Slot FindSlot(string slotName)
        {
            // An unknown non-empty name makes and keeps a new slot here, where Spine returns null.
            if (string.IsNullOrEmpty(slotName)) return null;
            if (!slots.TryGetValue(slotName, out var s)) slots[slotName] = s = new Slot(new SlotData(slotName), this);
            return s;
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            // Spine looks the attachment up in the skins and gives null when it is absent; here
            // the skin is ignored and each slot and name pair makes and keeps its own attachment.
            if (string.IsNullOrEmpty(attachmentName)) return null;
            string key = slotName + "/" + attachmentName;
            if (!attachments.TryGetValue(key, out var a)) attachments[key] = a = new Attachment(attachmentName);
            return a;
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        internal AnimationState state;
        internal bool started, ended, completedOnce;
        internal TrackEntry next;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }
        public bool IsComplete => TrackTime >= AnimationEnd - AnimationStart;

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() { Start?.Invoke(this); }
        internal void OnInterrupt() { Interrupt?.Invoke(this); }
        internal void OnEnd() { End?.Invoke(this); }
        internal void OnDispose() { Dispose?.Invoke(this); }
        internal void OnComplete() { Complete?.Invoke(this); }
        internal void OnEvent(Event e) { Event?.Invoke(this, e); }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    /// <summary>
    /// Tracks of entries. Update advances the current entry of each track: Start fires at its first update,
    /// Complete at the end of each play (each loop), End when it is replaced or cleared; queued entries
    /// (AddAnimation) start after their delay.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { Data = data; }

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var a = Data.SkeletonData.FindAnimation(animationName);
            if (a == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return SetAnimation(trackIndex, a, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            var entry = NewEntry(trackIndex, animation, loop);
            var current = GetCurrent(trackIndex);
            if (current != null)
            {
                DisposeQueue(current);
                FireInterrupt(current);
                FireEnd(current);
            }
            SetTrack(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animation, loop);
                first.Delay = Math.Max(0f, delay);
                first.TrackTime = -first.Delay;
                return first;
            }
            while (last.next != null) last = last.next;
            var entry = NewEntry(trackIndex, animation, loop);
            // A zero or negative delay is counted from the full length of the last entry, whether
            // or not it loops; Spine's runtime also allows for the loops already played and for
            // the mix duration. For example, a last entry lasting 1 s with delay -0.25 gives Delay
            // 0.75.
            if (delay <= 0f) delay = Math.Max(0f, delay + (last.AnimationEnd - last.AnimationStart));
            entry.Delay = delay;
            last.next = entry;
            return entry;
        }

        /// <summary>Advances every track by delta seconds (scaled by TimeScale and each entry's TimeScale).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                float d0 = delta;
                while (i < tracks.Count && tracks[i] != null)
                {
                    var e = tracks[i];
                    float d = d0 * e.TimeScale;
                    float before = e.TrackTime;
                    e.TrackTime += d;
                    if (e.TrackTime < 0f || (d <= 0f && e.started)) break;
                    if (!e.started)
                    {
                        e.started = true;
                        // Start reaches the AnimationState listeners before the entry's own, the
                        // reverse of Spine, which fires the entry's listener first; the other
                        // events here go to the entry first.
                        Start?.Invoke(e);
                        e.OnStart();
                        if (i >= tracks.Count || tracks[i] != e) break;
                    }
                    FireTimed(e, Math.Max(0f, before), e.TrackTime);
                    if (i >= tracks.Count || tracks[i] != e) break;
                    var n = e.next;
                    if (n == null || e.TrackTime < n.Delay) break;
                    d0 = e.TrackTime - n.Delay;
                    e.next = null;
                    FireInterrupt(e);
                    FireEnd(e);
                    if (i >= tracks.Count || tracks[i] != e) break;
                    n.TrackTime = 0f;
                    tracks[i] = n;
                }
            }
        }

        /// <summary>Stand-in events at half of each play, then Complete at the end of each play.</summary>
        void FireTimed(TrackEntry e, float from, float to)
        {
            float dur = e.AnimationEnd - e.AnimationStart;
            Data.SkeletonData.eventsOfAnimation.TryGetValue(e.Animation.Name, out var evs);
            if (dur <= 0f)
            {
                if (!e.completedOnce)
                {
                    e.completedOnce = true;
                    FireEvents(e, evs, 0f);
                    FireComplete(e);
                }
                return;
            }
            int plays = e.Loop ? int.MaxValue : 1;
            // walk the half-points and ends that lie in (from, to]
            int k = (int)Math.Floor(from / dur);
            for (; k < plays; k++)
            {
                float half = k * dur + dur * 0.5f, end = (k + 1) * dur;
                if (half > to) break;
                if (half > from) FireEvents(e, evs, dur * 0.5f);
                if (end > to) break;
                if (end > from) FireComplete(e);
            }
        }

        void FireEvents(TrackEntry e, List<string> names, float time)
        {
            if (names == null) return;
            foreach (var name in names.ToArray())
            {
                var ev = new Event(time, Data.SkeletonData.FindEvent(name));
                e.OnEvent(ev);
                Event?.Invoke(e, ev);
            }
        }

        void FireComplete(TrackEntry e)
        {
            e.OnComplete();
            Complete?.Invoke(e);
        }

        void FireInterrupt(TrackEntry e)
        {
            if (!e.started) return;
            e.OnInterrupt();
            Interrupt?.Invoke(e);
        }

        void FireEnd(TrackEntry e)
        {
            if (e.ended) return;
            e.ended = true;
            e.OnEnd();
            End?.Invoke(e);
            e.OnDispose();
            Dispose?.Invoke(e);
        }

        void DisposeQueue(TrackEntry e)
        {
            var n = e.next;
            e.next = null;
            while (n != null)
            {
                n.OnDispose();
                Dispose?.Invoke(n);
                n = n.next;
            }
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            return new TrackEntry
            {
                state = this,
                TrackIndex = trackIndex,
                Animation = animation,
                Loop = loop,
                AnimationStart = 0f,
                AnimationEnd = animation.Duration,
            };
        }

        void SetTrack(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
        }
    }
}
