// Plain stand-in for the Unity engine's camera, renderers, particles and animator (UnityEngine). It
// renders nothing and plays no clips: the animator keeps the triggers and floats it was given and
// the state that CrossFade or Play last set on each layer, so it is never in a transition.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(); }
        }
    }

    public class Renderer : Behaviour
    {
    }

    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class AnimationEvent
    {
        public float floatParameter;
        public int intParameter;
        public string stringParameter;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>The triggers set, in order (for the host to read).</summary>
        public List<string> triggers { get; } = new List<string>();

        /// <summary>The state of each layer (for the host to read).</summary>
        public Dictionary<int, string> states { get; } = new Dictionary<int, string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        /// <summary>Goes to the state on the base layer.</summary>
        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(stateName, 0);
        }

        public void Play(string stateName, int layer)
        {
            states[layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state;
            states.TryGetValue(layerIndex, out state);
            return new AnimatorStateInfo(state);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return name == state;
        }
    }
}
