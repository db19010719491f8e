// Stand-in of Unity's animation, sound, effects, art and UI: not the engine. Nothing is drawn or
// heard; a clip that starts, an Animator parameter that changes and an effect that starts or stops
// are printed instead.
namespace UnityEngine
{
    public class Animator : Component
    {
        readonly Dictionary<string, object> Parameters = new();
        public float speed { get; set; } = 1;

        /// <summary>
        /// Any name is stored here; Unity's Animator only has the parameters its controller
        /// defines.
        /// </summary>
        public void SetBool(string name, bool value) => Set(name, value);
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int value) => Set(name, value);
        public int GetInteger(string name) => Parameters.TryGetValue(name, out var v) ? (int)v : 0;

        void Set(string name, object value)
        {
            var old = Parameters.TryGetValue(name, out var v) ? v : Activator.CreateInstance(value.GetType());
            Parameters[name] = value;
            if (!value.Equals(old)) Engine.Print(this, $"{name} = {value}");
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Stays true after Play until Stop is called, unlike Unity, where it turns false once the
        /// clip has finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print(this, "plays " + clip?.name);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Engine.Print(this, "plays " + clip?.name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => Switch(true);
        public void Stop() => Switch(false);

        void Switch(bool on)
        {
            if (isPlaying != on) Engine.Print(this, on ? "effect starts" : "effect stops");
            isPlaying = on;
        }
    }

    public class Sprite : Object { }

    public class RenderTexture : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}
