// Stand-in for the Unity engine's audio, animation, rendering and editor types, not the engine:
// there is no sound device or renderer, so each keeps what it was told, for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public List<AudioClip> OneShots { get; } = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            OneShots.Add(clip);
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public List<string> Triggers { get; } = new List<string>();

        public void SetFloat(string name, float value) => Parameters[name] = value;

        public void SetBool(string name, bool value) => Parameters[name] = value;

        /// <summary>
        /// Each call is kept in Triggers, whereas Unity holds a trigger as a single flag until a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is discarded, so nothing adds it, whereas Unity adds the required
        /// component when this one is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
