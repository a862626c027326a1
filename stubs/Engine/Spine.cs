// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons keep the values they are given;
// no skeleton data or rendering is here.
using System;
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

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Current = new TrackEntry { Animation = animationName, Loop = loop };
            return Current;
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
        readonly Spine.AnimationState m_state = new Spine.AnimationState();
        public Spine.AnimationState state { get { return m_state; } }
        public Spine.AnimationState AnimationState { get { return m_state; } }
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
