// Plain stand-in for what the engine draws and plays (no renderer, no audio): each part keeps
// what it is given and shows or plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its parameters; a trigger reads as a bool until it is reset.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        internal override void AfterClone() => parameters = new Dictionary<string, object>(parameters);

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
        public string sortingLayerName = "Default";
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled
            {
                get => system.emitting;
                set => system.emitting = value;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    /// <summary>
    /// Plays nothing: Play marks it playing with its clip until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>
    /// Draws nothing; keeps the last label's text.
    /// </summary>
    public static class GUI
    {
        public static string lastLabel;

        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }
}
