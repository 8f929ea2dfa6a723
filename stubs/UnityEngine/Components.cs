// Stand-in for Unity's components that only hold state here (nothing is drawn or played):
// Animator, AudioSource, AudioClip, Sprite, Material, the renderers, TextMesh, Camera and Screen.
// Clips, sprites and materials are named blanks made by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Material : Object { public Material(string name) { this.name = name; } }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class TextMesh : Component { public string text = ""; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.Live().Where(go => go.tag == "MainCamera")
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>The ray from the camera through a point of the screen (pixels, from the bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 point)
        {
            float k = 2 * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360) / Screen.height;
            var t = transform;
            return new Ray(t.position, t.forward + t.right * ((point.x - Screen.width / 2f) * k) + t.up * ((point.y - Screen.height / 2f) * k));
        }
    }

    /// <summary>The headset's eye buffer; there is no window here.</summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
