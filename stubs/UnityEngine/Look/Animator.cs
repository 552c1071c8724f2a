// Stand-in for UnityEngine's Animator, RuntimeAnimatorController, AnimationClip and AnimatorClipInfo: remembers parameters and the state played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Settable here so a scene can give its clips their lengths (Unity reads it from the asset).
        public float length = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] Dictionary<string, object> parameters;
        [NonSerialized] string state;

        Dictionary<string, object> Params { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }

        // Stand-in only: the state last started by Play or CrossFade (null before).
        public string currentState { get { return state; } }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        public void SetFloat(string name, float value) { Params[name] = value; }
        public void SetBool(string name, bool value) { Params[name] = value; }
        public void SetInteger(string name, int value) { Params[name] = value; }
        public void SetTrigger(string name) { Params[name] = true; }
        public void ResetTrigger(string name) { Params[name] = false; }
        public float GetFloat(string name) { object v; return Params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public bool GetBool(string name) { object v; return Params.TryGetValue(name, out v) && v is bool && (bool)v; }
        public int GetInteger(string name) { object v; return Params.TryGetValue(name, out v) && v is int ? (int)v : 0; }

        // The clip named like the current state from runtimeAnimatorController, else a one-second clip of that name.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (state == null) return new AnimatorClipInfo[0];
            AnimationClip clip = null;
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null)
                foreach (var c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == state) { clip = c; break; }
            if (clip == null) clip = new AnimationClip { name = state };
            return new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
    }
}
