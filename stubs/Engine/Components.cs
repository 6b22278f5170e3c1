/*
 * Stand-in for the Unity engine (not Unity's code): the components the game reads and plays.
 * Nothing is drawn or heard: Camera maps screen pixels to the world (orthographic, centred on
 * itself); SpriteRenderer, Texture2D and Material hold their values; Animation, ParticleSystem
 * and AudioSource record what was played, and Animator takes what it is asked to play.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.SceneObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (var c in go.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5f;

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
        /// <summary>
        /// Every camera is treated as orthographic and unrotated here, and the rotation and
        /// projection mode are ignored, unlike Unity, which applies the camera's projection and
        /// rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
    }

    /// <summary>Pixels held in memory, opaque white until set.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Color[] Pixels
        {
            get
            {
                if (pixels == null) { pixels = new Color[width * height]; for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white; }
                return pixels;
            }
        }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = Pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public void Apply(bool updateMipmaps) { }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public Material material { get; set; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Takes the states and triggers asked for; nothing runs.</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void SetTrigger(string name) { }
        public void Update(float deltaTime) { }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Both overloads always return true, and isPlaying never turns false again, whereas
        /// Unity's Animation.Play returns false when there is no clip to play and stops playing
        /// when a clip ends.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int Plays { get; private set; }
        public void Play() { isPlaying = true; Plays++; }
        public void Pause() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>The clips played, in order.</summary>
        public readonly List<string> Played = new List<string>();
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, unlike Unity, where
        /// it clears once the clip has finished.
        /// </summary>
        public void Play() { isPlaying = true; if (clip != null) Played.Add(clip.name); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Played.Add(c.name); }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
    }
}
