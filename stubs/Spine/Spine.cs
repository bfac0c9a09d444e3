// Stand-in for the Spine runtime (Spine.Unity plug-in, not available here): keeps the animations set on each track; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    [Serializable]
    public class Animation
    {
        public string name;
        public float duration;
    }

    [Serializable]
    public class SkeletonData
    {
        public List<Animation> animations = new List<Animation>();
        public Animation FindAnimation(string name) => animations.Find(a => a.name == name);
    }

    public class TrackEntry
    {
        public Animation Animation;
        public float Delay;
        public float TrackTime;
        public TrackEntry Next;
    }

    public class AnimationState
    {
        internal object owner;
        internal SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal static AnimationState Of(ref AnimationState state, object owner, Spine.Unity.SkeletonDataAsset asset)
        {
            if (state == null || !ReferenceEquals(state.owner, owner))
                state = new AnimationState { owner = owner, data = asset != null ? asset.GetSkeletonData(true) : null };
            return state;
        }

        /// <summary>
        /// An unknown animation name gives a zero-duration placeholder here, unlike the Spine
        /// runtime, whose overloads that take a name throw ArgumentException.
        /// </summary>
        TrackEntry Entry(string name, float delay) => new TrackEntry
        {
            Delay = delay,
            Animation = data?.FindAnimation(name) ?? new Animation { name = name }
        };

        void SetCurrent(int track, TrackEntry e)
        {
            while (tracks.Count <= track) tracks.Add(null);
            tracks[track] = e;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = Entry(animationName, 0);
            SetCurrent(trackIndex, e);
            return e;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry e = Entry(animationName, delay), last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null) { SetCurrent(trackIndex, e); return e; }
            while (last.Next != null) last = last.Next;
            // For a delay of zero or less, this stub adds only the previous entry's duration; the
            // Spine runtime also subtracts the mix duration.
            if (delay <= 0) e.Delay = Math.Max(0, last.Animation.duration + delay);
            last.Next = e;
            return e;
        }

        public void SetEmptyAnimations(float mixDuration)
        {
            for (int i = 0; i < tracks.Count; i++)
                if (tracks[i] != null) SetCurrent(i, Entry("<empty>", 0));
        }

        public void ClearTracks() { tracks.Clear(); }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                e.TrackTime += delta;
                if (e.Next != null && e.TrackTime >= e.Next.Delay) { e.Next.TrackTime = e.TrackTime - e.Next.Delay; tracks[i] = e.Next; }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public SkeletonData skeletonData;
        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ??= new SkeletonData();
    }

    // What SkeletonGraphic and SkeletonAnimation share here.
    public abstract class SkeletonComponent : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return Spine.AnimationState.Of(ref state, this, skeletonDataAsset); }
        }

        void Update() { if (state != null && ReferenceEquals(state.owner, this)) state.Update(Time.deltaTime); }
    }

    public class SkeletonGraphic : SkeletonComponent { }
    public class SkeletonAnimation : SkeletonComponent { }

    public class BoneFollowerGraphic : MonoBehaviour
    {
        /// <summary>
        /// The body is empty here; in the Spine runtime, SetBone picks the named bone for the
        /// follower to track.
        /// </summary>
        public void SetBone(string name) { }
    }
}
