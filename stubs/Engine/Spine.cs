// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons keep the values they are given;
// no skeleton data or rendering is here. The events an animation's data holds come from a table
// the start gives (SkeletonAnimation.Data) and are raised on the simulated clock once the
// animation is set, until another animation replaces it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public string name;
        public string Name { get { return name; } }
        public EventData(string name) { this.name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        public string Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public event EventDelegate Event;
        public TrackEntry Current { get; private set; }

        /// <summary>The skeleton data's events: animation → (event, seconds into the animation), in order.</summary>
        internal Dictionary<string, (string name, float at)[]> data;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = Current = new TrackEntry { Animation = animationName, Loop = loop };
            if (data == null || !data.TryGetValue(animationName, out var events)) return entry;
            float start = Time.time;
            int next = 0;
            Engine.EveryFrame(() =>
            {
                while (Current == entry && next < events.Length && Time.time - start >= events[next].at) Fire(trackIndex, events[next++].name);
                return Current == entry && next < events.Length;
            });
            return entry;
        }

        /// <summary>Raises an animation event, as the skeleton's data would at its frame.</summary>
        public void Fire(int trackIndex, string eventName) { Event?.Invoke(this, trackIndex, new Event(new EventData(eventName))); }
    }

    public class Skeleton
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public bool FlipX { get; set; }
        public readonly System.Collections.Generic.Dictionary<string, string> Attachments = new System.Collections.Generic.Dictionary<string, string>();
        public void SetAttachment(string slotName, string attachmentName) { if (slotName != null) Attachments[slotName] = attachmentName; }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        readonly Skeleton m_skeleton = new Skeleton();
        public Skeleton skeleton { get { return m_skeleton; } }
        public Skeleton Skeleton { get { return m_skeleton; } }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        /// <summary>Skeleton data by the name of the object that holds the skeleton (or an ancestor): animation → its events.</summary>
        public static readonly Dictionary<string, Dictionary<string, (string name, float at)[]>> Data = new Dictionary<string, Dictionary<string, (string, float)[]>>();
        readonly Spine.AnimationState m_state = new Spine.AnimationState();
        public Spine.AnimationState state { get { return State(); } }
        public Spine.AnimationState AnimationState { get { return State(); } }

        Spine.AnimationState State()
        {
            for (Transform t = transform; m_state.data == null && t != null; t = t.parent)
                Data.TryGetValue(t.name.Replace("(Clone)", ""), out m_state.data);
            return m_state;
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color) { skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "") { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : PropertyAttribute
    {
        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : PropertyAttribute
    {
        public SpineAttachment(bool currentSkinOnly = true, bool returnAttachmentPath = false, bool placeholdersOnly = false, string slotField = "", string dataField = "") { }
    }
}
