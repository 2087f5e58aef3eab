// Stand-in for the Unity engine and TextMesh Pro: the components that the scripts use. Audio makes
// no sound; a Collider's radius stands in for its shape.
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Material : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        float duration = 5;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => isPlaying = false;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public float duration { get => system.duration; set => system.duration = value; }
        }
    }

    public enum ForceMode { VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>Stand-in for the collider's shape, set by the scene.</summary>
        public float radius;
    }

    public class MeshCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class MeshRenderer : Component
    {
        Material[] shared = new Material[1];

        /// <summary>A copy of the array, as in Unity.</summary>
        public Material[] materials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
        public Material material { get => shared[0]; set => shared[0] = value; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class Unused { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class Unused { }
}

namespace TMPro
{
    public abstract class TMP_InputValidator : UnityEngine.ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public float alpha = 1;
        public UnityEngine.Color32 color = new UnityEngine.Color32(255, 255, 255, 255);
    }
}
