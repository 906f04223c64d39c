// Stand-in for the Unity engine: cameras, and rendering and sound kept as records only (no renderer,
// no audio device). Not Unity's code; only the members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic only: screen points map straight onto the camera's view rectangle.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cams = new List<Camera>();
                foreach (GameObject go in Engine.sceneObjects)
                    if (go.activeInHierarchy)
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled) cams.Add(cam);
                return cams.ToArray();
            }
        }

        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)), transform.forward); }

        public Vector3 ScreenToWorldPoint(Vector3 pos)
        {
            float aspect = (float)Screen.width / Screen.height;
            float u = (pos.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
            float v = (pos.y / Screen.height * 2f - 1f) * orthographicSize;
            return transform.position + transform.right * u + transform.up * v + transform.forward * pos.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 d = position - transform.position;
            float u = Vector3.Dot(d, transform.right) / (orthographicSize * aspect);
            float v = Vector3.Dot(d, transform.up) / orthographicSize;
            return new Vector3((u + 1f) * 0.5f * Screen.width, (v + 1f) * 0.5f * Screen.height, Vector3.Dot(d, transform.forward));
        }
    }

    public static class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        internal Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
    }

    public sealed class Sprite : Object { internal Sprite(string name) { this.name = name; } }

    /// <summary>material and materials hand out this renderer's own copies, named "Name (Instance)".</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material[] m_Instances;

        public Material[] materials
        {
            get
            {
                if (m_Instances == null)
                {
                    if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material("Default-Material") };
                    m_Instances = Array.ConvertAll(sharedMaterials, m => new Material(m) { name = m.name + " (Instance)" });
                }
                return m_Instances;
            }
        }
        public Material material { get { return materials[0]; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        internal string state;
        /// <summary>
        /// This only records the state name. Unity's Animator would switch to that state and
        /// animate it.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object { internal AudioClip(string name) { this.name = name; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float maxDistance = 500f;
        public bool ignoreListenerVolume;
        /// <summary>
        /// Both Play and PlayOneShot do nothing here. Unity would start playing the clip through
        /// the audio device.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Handheld
    {
        /// <summary>
        /// This counts calls in Engine.Vibrations instead of vibrating the device as Unity does.
        /// </summary>
        public static void Vibrate() { Engine.Vibrations++; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// This writes to the console just as Log does, with no error level. Unity marks the entry
        /// as an error.
        /// </summary>
        public static void LogError(object message) { Console.WriteLine(message); }
    }
}
