// Stand-in for the Unity engine: the built-in components (renderers, camera, GUI elements,
// particles, sound). They keep their settings; nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material current;
        bool ownsMaterial;

        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapTilingOffset = new Vector4(1, 1, 0, 0);

        public Material sharedMaterial {
            get { return current; }
            set { current = value; ownsMaterial = false; }
        }

        /// <summary>The renderer's own copy of its material, made on the first read.</summary>
        public Material material {
            get {
                if (!ownsMaterial && current != null) {
                    current = new Material(current) { name = current.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return current;
            }
            set { sharedMaterial = value; }
        }

        internal override Component CloneComponent() {
            Renderer r = (Renderer)base.CloneComponent();
            r.ownsMaterial = false;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;
        const float fieldOfView = 60, nearClipPlane = 0.3f;

        public bool orthographic;
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public int cullingMask = -1;

        /// <summary>The first enabled camera on an active object named "Main Camera", else the first enabled camera.</summary>
        public static Camera main {
            get {
                Camera first = null;
                foreach (Object o in FindObjectsOfType(typeof(Camera))) {
                    Camera c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.gameObject.name == "Main Camera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>Width over height of the screen unless set.</summary>
        public float aspect {
            get { return fixedAspect ?? (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        /// <summary>Pixels from the bottom left, z the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * halfHeight * aspect,
                                        (position.y / Screen.height * 2 - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>A ray from the near plane through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class ParticleEmitter : Component
    {
        /// <summary>No particles exist: simulating only adds up the time run ahead.</summary>
        public float simulated;

        public void Simulate(float deltaTime) { simulated += deltaTime; }
    }

    public class AudioSource : Behaviour
    {
        float position;

        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = clip != null;
            position = 0;
            if (clip != null && !mute) Driver.Heard.Add(clip.name);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null && !mute) Driver.Heard.Add(clip.name); }

        /// <summary>A clip that does not loop ends after its length in real time.</summary>
        internal void Advance(float seconds) {
            position += seconds;
            if (isPlaying && !loop && position >= clip.length) isPlaying = false;
        }

        internal override Component CloneComponent() {
            AudioSource a = (AudioSource)base.CloneComponent();
            a.isPlaying = false;
            return a;
        }
    }
}
