// Stand-in for the Unity engine: rendering, UI, sound and animator parts, which only hold their values.
// Nothing is drawn or played; AudioSource records what it was given to play.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// A null clip is recorded as "(no clip)" here, whereas Unity reports an error for it.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Host.Heard.Add(clip ? clip.name : "(no clip)");
    }

    /// <summary>
    /// Gizmos and Debug.DrawRay draw nothing here, whereas Unity draws them in the editor's scene
    /// view.
    /// </summary>
    public static class Gizmos
    {
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Host side, standing for a state of a controller asset: entered by a trigger, which it consumes,
    /// or by a bool, which keeps it while true; after length seconds it calls its animation event and
    /// a trigger state returns to the default one.
    /// </summary>
    public class AnimatorState
    {
        public readonly string name, parameter, tag, animationEvent;
        public readonly bool trigger;
        public readonly float length;

        public AnimatorState(string name, string parameter = null, bool trigger = true, float length = 0.5f, string tag = null, string animationEvent = null)
        {
            this.name = name; this.parameter = parameter; this.trigger = trigger;
            this.length = length; this.tag = tag; this.animationEvent = animationEvent;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>Host side: the states, the first being the default.</summary>
        public readonly List<AnimatorState> states = new List<AnimatorState>();
    }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public struct AnimatorStateInfo
    {
        private readonly AnimatorState state;
        internal AnimatorStateInfo(AnimatorState state) { this.state = state; }
        public bool IsTag(string tag) => state != null && state.tag == tag;
    }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        private RuntimeAnimatorController controller;
        private AnimatorState current;
        private float stateTime;
        private bool eventDone;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> triggers = new HashSet<string>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; Enter(Default); }
        }

        /// <summary>Host side: the name of the state playing.</summary>
        public string stateName => current?.name;

        private AnimatorState Default => controller?.states.FirstOrDefault();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// An unknown parameter quietly gives false here, where Unity also logs a warning.
        /// </summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current);

        private void Enter(AnimatorState state)
        {
            current = state;
            stateTime = 0;
            eventDone = false;
        }

        internal void Tick(float deltaTime)
        {
            if (current == null) return;
            stateTime += deltaTime;
            if (current != Default && !eventDone && stateTime >= current.length)
            {
                eventDone = true;
                var played = current;
                if (played.animationEvent != null)
                    foreach (var c in gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(c, played.animationEvent);
                if (played.trigger && current == played) Enter(Default);
            }
            if (current != Default && !current.trigger && !GetBool(current.parameter)) Enter(Default);
            if (current != Default && !current.trigger) return;
            foreach (var s in controller.states.Skip(1))
                if (s != current && (s.trigger ? triggers.Remove(s.parameter) : GetBool(s.parameter))) { Enter(s); break; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
