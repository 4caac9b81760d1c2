// Stand-in for Unity's built-in components the scripts touch: colliders, renderers and materials,
// particle systems, animations, audio. They keep their state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Material : Object
    {
        [SerializeField] Dictionary<string, float> floats = new Dictionary<string, float>();
        [SerializeField] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Vector2 mainTextureOffset;

        public Material()
        {
        }
        public Material(Material source)
        {
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            mainTextureOffset = source.mainTextureOffset;
            name = source.name;
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int lightmapIndex = -1;
        public Vector4 lightmapTilingOffset;
        Material instance;

        /// <summary>As in Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null)
                {
                    instance = new Material(sharedMaterial);
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.isPlaying = false;
            }
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
    }
}
