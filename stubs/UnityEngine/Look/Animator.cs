// Stand-in for UnityEngine's Animator, AnimationClip and AnimatorClipInfo: remembers parameters and the state played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length => 1f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string state;

        // The state last started by Play or CrossFade (null before).
        public void Play(string stateName) { state = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        // A one-second clip named like the current state.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
    }
}
