// Stand-in for Unity's rendering, audio and particle components: placeholders that keep their state and
// draw or play nothing (Renderer, Material, Texture, AudioClip, AudioSource, Camera, TextMesh, GUIText,
// GUITexture, ParticleEmitter, ParticleAnimator). Not Unity.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Texture : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
        public void SetTexture(string propertyName, Texture texture) { if (propertyName == "_MainTex") mainTexture = texture; }
        internal Material Copy() => new Material { color = color, mainTexture = mainTexture, name = name };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal bool seen;
    }

    public class TextMesh : Component { public string text = ""; }
    public class GUIText : Behaviour { public string text = ""; }
    public class GUITexture : Behaviour { public Rect pixelInset; }
    public class ParticleAnimator : Component { }

    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public float minEmission, maxEmission;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop, since nothing plays. In Unity it turns false once the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Does nothing. Unity creates a temporary object that plays the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public TransparencySortMode transparencySortMode;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);
        float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float sx = (position.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2 - 1;
            float sy = (position.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2 - 1;
            return new Ray(transform.position, transform.rotation * new Vector3(sx * Tan * Aspect, sy * Tan, 1));
        }

        bool Sees(Vector3 point)
        {
            var p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return p.z > 0 && Math.Abs(p.x) <= p.z * Tan * Aspect && Math.Abs(p.y) <= p.z * Tan;
        }

        /// <summary>Sends OnBecameVisible/OnBecameInvisible when a renderer's object enters the view of any enabled camera, or leaves them all.</summary>
        internal static void Visibility()
        {
            var cams = Engine.Live<Camera>().Where(c => c.enabled).ToList();
            foreach (var r in Engine.Live<Renderer>())
            {
                // Only the object's position is tested against an endless view cone. Unity's
                // visibility also uses renderer bounds, clip planes and culling mask, which are
                // all ignored here.
                bool sees = r.enabled && cams.Any(c => c.Sees(r.transform.position));
                if (sees == r.seen) continue;
                r.seen = sees;
                r.gameObject.SendMessage(sees ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
