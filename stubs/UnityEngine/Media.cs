// Stand-in for the Unity engine: sprites, renderers, particles, audio, UI Image and Text, and the renderer
// types (Camera, RenderTexture, Graphics, CommandBuffer) that compile and draw nothing. These hold what is set
// so a host can show it as text; no picture and no sound are made.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public int sortingOrder;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPaused;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public void Play() { isPaused = false; }
        public void Pause() { isPaused = true; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>
    /// Keeps the clip it plays, how long it has played (frames at 60 a second) and a list of the one-shots, so a
    /// host can show them.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// Stays true until Stop, and time keeps growing, whatever the clip's length; in Unity,
        /// isPlaying turns false once a non-looping clip has finished.
        /// </summary>
        public bool isPlaying;
        int startFrame;
        readonly List<AudioClip> oneShots = new List<AudioClip>();

        public float time
        {
            get { return isPlaying ? (Time.frameCount - startFrame) / 60f : 0f; }
            set { startFrame = Time.frameCount - (int)(value * 60f); }
        }
        public IReadOnlyList<AudioClip> OneShots { get { return oneShots; } }
        public void Play() { isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }
    }

    public class Camera : Behaviour { }

    public class RenderTexture : Object { }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest) { }
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
    }
}

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier(); }
        public static implicit operator RenderTargetIdentifier(RenderTexture texture) { return new RenderTargetIdentifier(); }
    }

    public class CommandBuffer
    {
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) { }
        public void SetGlobalVector(int nameID, Vector4 value) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }
}
