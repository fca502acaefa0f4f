// Stand-in for Unity's camera and for the plain parts that only hold state here: renderers,
// materials, particles, audio, GUI textures, text meshes, textures, render settings. No rendering
// and no sound output.
using System;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        float Aspect => (float)Screen.width / Screen.height;
        float HalfHeight => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight * l.z;
            if (Math.Abs(h) < 1e-6f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / (2 * h * Aspect), 0.5f + l.y / (2 * h), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight * v.z;
            var l = new Vector3((v.x - 0.5f) * 2 * h * Aspect, (v.y - 0.5f) * 2 * h, v.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 far = ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Vector2 mainTextureOffset;
        public Texture2D mainTexture;
        internal Material Copy() => (Material)CloneShallow();
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        Material mat;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public Material material { get => mat ??= new Material(); set => mat = value; }
        internal override Component CloneFor(GameObject owner)
        {
            var r = (Renderer)base.CloneFor(owner);
            r.mat = mat?.Copy();
            return r;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f, time = 5f;
    }

    public class ParticleEmitter : Component
    {
        bool isEnabled = true;
        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool emit = true;
        public float minEmission, maxEmission, minEnergy, maxEnergy;
        public int particleCount;
        /// <summary>Emits a burst of minEmission particles (at least one).</summary>
        public void Emit() => particleCount += Math.Max(1, (int)minEmission);
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>
        /// Once set, isPlaying stays true, since nothing here clears it; in Unity it turns false
        /// when the clip ends or is stopped.
        /// </summary>
        public bool isPlaying;
        public void Play() => isPlaying = true;
        /// <summary>
        /// The body is empty, so no sound object appears; Unity instead creates a temporary object
        /// at the position that plays the clip and then removes itself.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        /// <summary>True when the screen point lies inside pixelInset.</summary>
        public bool HitTest(Vector3 screenPosition) => pixelInset.Contains(screenPosition);
    }

    public class GUILayer : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogDensity;
    }

    public class ReflectionProbe : Behaviour
    {
        public int renderCount;
        public int RenderProbe() => ++renderCount;
    }
}
