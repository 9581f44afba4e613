// Stand-in for Unity's engine: Animator and legacy Animation. A state's time runs by deltaTime x
// speed; its length and its events come from the clip table the host declares (else 1 s, no
// events); an Animator's own controller's clips stand before them. Clip events are sent by method
// name to the components of the animated GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal sealed class ClipInfo
    {
        internal float length = 1f;
        internal bool loop;
        internal (float time, string method, object arg)[] events = Array.Empty<(float, string, object)>();
    }

    /// <summary>Host: the animation clips whose length or events the game waits on, by state name.</summary>
    internal static class Clips
    {
        internal static readonly Dictionary<string, ClipInfo> table = new Dictionary<string, ClipInfo>();
        static readonly ClipInfo plain = new ClipInfo();

        internal static void Declare(string name, float length, bool loop, params (float, string, object)[] events) =>
            table[name] = new ClipInfo { length = length, loop = loop, events = events };

        // The clip of that name in the controller's own clips (declared as "controller/name"), else
        // the shared one.
        internal static ClipInfo Get(string name, string controller = null) =>
            controller != null && table.TryGetValue(controller + "/" + name, out ClipInfo own) ? own : name != null && table.TryGetValue(name, out ClipInfo c) ? c : plain;

        // Moves a state's time from prev to now (normalized) and sends the events passed on the way.
        // Returns false when an event handler switched the state (checked through the version).
        internal static bool Fire(GameObject go, ClipInfo clip, float prev, float now, Func<bool> stillSame)
        {
            foreach ((float time, string method, object arg) e in clip.events)
            {
                for (int k = clip.loop ? (int)Math.Floor(prev) : 0; k <= (clip.loop ? (int)Math.Floor(now) : 0); k++)
                {
                    float t = k + e.time;
                    if (prev < t && t <= now)
                    {
                        bool received = false;
                        foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                            received |= Engine.SendMessage(m, e.method, e.arg);
                        if (!received) Debug.Log("AnimationEvent '" + e.method + "' on '" + go.name + "' has no receiver");
                        if (!stillSame()) return false;
                    }
                }
            }
            return true;
        }
    }

    public class AnimationClip : Object { }

    public struct AnimatorStateInfo
    {
        internal string state, layer;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == state || name == layer + "." + state;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        sealed class Layer
        {
            internal string state = "";
            internal float time, lastNorm;
            internal int version;
        }

        // Host: what Unity's animator controller would hold.
        internal string defaultState = "";
        internal string controller;
        internal string[] layerNames = { "Base Layer" };
        internal List<(int layer, string from, string trigger, string to)> transitions = new List<(int, string, string, string)>();
        internal List<(StateMachineBehaviour behaviour, int layer, string state)> behaviours = new List<(StateMachineBehaviour, int, string)>();
        Layer[] layers;
        bool behavioursEnabled;

        public float speed { get; set; } = 1f;

        internal override void EngineEnable()
        {
            Rebind();
            if (!behavioursEnabled)
            {
                behavioursEnabled = true;
                foreach (var b in behaviours) Engine.SendMessage(b.behaviour, "OnEnable");
            }
        }

        internal override void EngineTick(float dt) => Update(dt);

        Layer L(int i)
        {
            if (layers == null) Rebind();
            return layers[Math.Max(0, Math.Min(i, layers.Length - 1))];
        }

        public void Rebind()
        {
            layers = layerNames.Select((n, i) => new Layer { state = i == 0 ? defaultState : "", lastNorm = -1e-4f }).ToArray();
        }

        public void Play(string stateName) => Play(stateName, 0, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Layer l = L(layer < 0 ? 0 : layer);
            l.state = stateName;
            l.time = normalizedTime * Clips.Get(stateName, controller).length;
            l.lastNorm = normalizedTime - 1e-4f;
            l.version++;
        }
        // A state hash of 0 is the current state, as in Unity; the game passes no other.
        public void Play(int stateNameHash, int layer, float normalizedTime) => Play(L(layer < 0 ? 0 : layer).state, layer, normalizedTime);
        /// <summary>
        /// The transition duration is ignored, and the state starts at once from time 0 on layer 0;
        /// Unity's CrossFade blends into the new state over that normalized duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName, 0, 0f);

        /// <summary>
        /// A trigger only fires transitions that match at the moment it is set and is not kept
        /// otherwise, unlike Unity, where a trigger stays set until a transition consumes it.
        /// </summary>
        public void SetTrigger(string name)
        {
            for (int i = 0; i < (layers ?? Array.Empty<Layer>()).Length; i++)
            {
                var t = transitions.FirstOrDefault(x => x.layer == i && x.trigger == name && (x.from == null || x.from == layers[i].state));
                if (t.to != null) Play(t.to, i, 0f);
            }
        }

        public int GetLayerIndex(string layerName) => Array.IndexOf(layerNames, layerName);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = L(layerIndex);
            return new AnimatorStateInfo { state = l.state, layer = layerNames[Math.Max(0, Math.Min(layerIndex, layerNames.Length - 1))], normalizedTime = l.time / Clips.Get(l.state, controller).length };
        }

        public void Update(float deltaTime)
        {
            if (layers == null) Rebind();
            for (int i = 0; i < layers.Length; i++)
            {
                Layer l = layers[i];
                if (l.state == "") continue;
                ClipInfo clip = Clips.Get(l.state, controller);
                int version = l.version;
                l.time += deltaTime * speed;
                float now = l.time / clip.length;
                if (!Clips.Fire(go, clip, l.lastNorm, now, () => l.version == version)) continue;
                l.lastNorm = now;
                if (now >= 1f)
                {
                    var exit = transitions.FirstOrDefault(x => x.layer == i && x.trigger == null && x.from == l.state);
                    if (exit.to != null) { Play(exit.to, i, 0f); continue; }
                }
                foreach (var b in behaviours.ToArray())
                    if (b.layer == i && (b.state == null || b.state == l.state))
                        Engine.Call(() => b.behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(i), i));
            }
        }
    }

    public class AnimationState
    {
        readonly Animation owner;
        readonly string clip;
        internal AnimationState(Animation owner, string clip) { this.owner = owner; this.clip = clip; }
        /// <summary>
        /// Only a setter is given here, and it does nothing unless that clip is the current one,
        /// whereas Unity's AnimationState.normalizedTime can also be read.
        /// </summary>
        public float normalizedTime { set => owner.SetTime(clip, value); }
    }

    public class Animation : Behaviour
    {
        // Host: the default clip, played when the component is enabled.
        internal string defaultClip;
        internal bool playAutomatically = true;
        string state;
        float time, lastNorm;
        bool playing;
        int version;

        public AnimationClip clip => new AnimationClip { name = defaultClip };
        public AnimationState this[string name] => new AnimationState(this, name);
        internal bool IsPlaying(string name) => playing && state == name;

        public bool Play(string animation)
        {
            state = animation;
            time = 0;
            lastNorm = -1e-4f;
            playing = true;
            version++;
            // Play always reports true, even for a name with no declared clip, unlike Unity, which
            // returns false when the animation cannot be played.
            return true;
        }

        public void Stop()
        {
            playing = false;
            time = 0;
            version++;
        }

        internal void SetTime(string name, float normalized)
        {
            if (state != name) return;
            time = normalized * Clips.Get(name).length;
            lastNorm = normalized;
        }

        internal override void EngineEnable()
        {
            if (playAutomatically && defaultClip != null) Play(defaultClip);
        }

        internal override void EngineTick(float dt)
        {
            if (!playing) return;
            ClipInfo c = Clips.Get(state);
            int v = version;
            time += dt;
            float now = time / c.length;
            if (!Clips.Fire(go, c, lastNorm, now, () => version == v)) return;
            lastNorm = now;
            if (!c.loop && now >= 1f) playing = false;
        }
    }
}
