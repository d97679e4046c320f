// Plain stand-in for Unity's rendering and effects components (Camera, ParticleSystem, Animator,
// Animation, renderers, materials, lights, textures, immediate-mode GUI, gizmos, render settings).
// Written from what the game scripts call; this is not Unity's code and draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    // ---------------------------------------------------------------- Camera

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera", else null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineLoop.ActiveComponents<Camera>())
                    if (c != null && c.enabled && c.gameObject.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        /// <summary>Perspective projection through the camera's transform onto a Screen.width x Screen.height screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float w = Screen.width, h = Screen.height;
            float scale = (h / 2f) / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(w / 2f + local.x / local.z * scale, h / 2f + local.y / local.z * scale, local.z);
        }
    }

    // ---------------------------------------------------------------- ParticleSystem

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public class ParticleSystem : Component
    {
        // Inspector state (copied to clones).
        public float duration = 1f;
        public bool loop;
        public ParticleSystemStopAction stopAction = ParticleSystemStopAction.None;

        // Runtime state.
        private bool _playing;
        private float _remaining;
        private bool _stopActionPending;

        public bool isPlaying => _playing;

        /// <summary>Starts (or restarts) playing; child systems too when withChildren. Ignored on an inactive object.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.PlaySelf();
        }

        /// <summary>Stops playing (children too when withChildren); the stop action runs on the next frame, when the particles are gone.</summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.StopSelf();
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            yield return this;
            if (!withChildren) yield break;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (!ReferenceEquals(ps, this)) yield return ps;
        }

        private void PlaySelf()
        {
            if (this == null || !gameObject.activeInHierarchy) return;
            _playing = true;
            _remaining = duration;
            _stopActionPending = false;
        }

        private void StopSelf()
        {
            if (this == null || !_playing) return;
            _playing = false;
            _stopActionPending = true;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (_stopActionPending)
            {
                _stopActionPending = false;
                RunStopAction();
                return;
            }
            if (!_playing || loop) return;
            _remaining -= deltaTime;
            if (_remaining <= 0f)
            {
                _playing = false;
                RunStopAction();
            }
        }

        internal override void EngineDisable()
        {
            _playing = false;
            _stopActionPending = false;
        }

        private void RunStopAction()
        {
            switch (stopAction)
            {
                case ParticleSystemStopAction.Disable: gameObject.SetActive(false); break;
                case ParticleSystemStopAction.Destroy: Destroy(gameObject); break;
                case ParticleSystemStopAction.Callback: ScriptEvents.Invoke(gameObject, "OnParticleSystemStopped"); break;
            }
        }
    }

    // Calls a parameterless method by name (any visibility, most derived declaration) on every MonoBehaviour of a GameObject.
    internal static class ScriptEvents
    {
        internal static void Invoke(GameObject go, string method)
        {
            if (go == null || string.IsNullOrEmpty(method)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(method, flags, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    try { m.Invoke(mb, null); }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    break;
                }
            }
        }
    }

    // ---------------------------------------------------------------- Animator / Animation

    public class Animator : Behaviour
    {
        // Inspector state: the default clip's length in seconds (0 = no clip) and the method named by
        // the event at its end (called with no argument on the object's MonoBehaviours).
        public float clipLength;
        public string clipEndEvent;

        // Runtime state.
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private float _clipTime;
        private bool _clipPlaying;

        public void SetTrigger(string name) => _triggers.Add(name);

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;

        /// <summary>Stand-in's own read-out (not Unity's): whether a trigger is set and not yet consumed by the clip restarting.</summary>
        public bool HasTrigger(string name) => _triggers.Contains(name);

        /// <summary>Back to defaults: triggers and bools cleared, the default clip restarted.</summary>
        public void Rebind()
        {
            _bools.Clear();
            RestartClip();
        }

        private void RestartClip()
        {
            _triggers.Clear();
            _clipTime = 0f;
            _clipPlaying = clipLength > 0f;
        }

        internal override void EngineEnable() => RestartClip();

        internal override void EngineUpdate(float deltaTime)
        {
            if (!_clipPlaying) return;
            _clipTime += deltaTime;
            if (_clipTime < clipLength) return;
            _clipPlaying = false; // plays once; set before the event, which may Rebind
            ScriptEvents.Invoke(gameObject, clipEndEvent);
        }
    }

    public class Animation : Behaviour
    {
        private bool _playing;

        public bool isPlaying => _playing;

        public bool Play()
        {
            _playing = true;
            return true;
        }
    }

    // ---------------------------------------------------------------- Renderers and materials

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material[] _sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>Returns the shared material (the stand-in makes no per-renderer copy).</summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 10f;
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        private readonly int _width, _height;
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            _width = Math.Max(1, width);
            _height = Math.Max(1, height);
            _pixels = new Color[_width * _height];
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white;
        }

        public override int width => _width;
        public override int height => _height;

        private int Index(int x, int y) => Math.Clamp(y, 0, _height - 1) * _width + Math.Clamp(x, 0, _width - 1);

        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;


        public void Apply() { }
    }

    // ---------------------------------------------------------------- Immediate-mode GUI

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        private static readonly List<string> _drawn = new List<string>();

        /// <summary>
        /// Stand-in's own read-out (not Unity's): what Label and DrawTexture drew this frame, e.g.
        /// "Label (0,0,100,20): text" or "Texture (0,0,1080,1920) alpha=0.50" (alpha is GUI.color.a).
        /// </summary>
        public static IReadOnlyList<string> DrawnThisFrame => _drawn;

        /// <summary>Called by the frame loop before OnGUI: clears the record and resets GUI.color to white.</summary>
        internal static void BeginFrame()
        {
            _drawn.Clear();
            color = Color.white;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            _drawn.Add("Label " + Format(position) + ": " + text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            _drawn.Add("Texture " + Format(position) + " alpha=" + color.a.ToString("0.00", CultureInfo.InvariantCulture));
        }

        private static string Format(Rect r)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + r.x.ToString("0.##", c) + "," + r.y.ToString("0.##", c) + ","
                + r.width.ToString("0.##", c) + "," + r.height.ToString("0.##", c) + ")";
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // ---------------------------------------------------------------- Render settings

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance = 0f;
        public static float fogEndDistance = 300f;
        public static Material skybox;
    }
}
