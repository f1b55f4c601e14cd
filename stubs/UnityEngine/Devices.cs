// Stand-in for the Unity engine: Animator, audio, particles, renderers, materials, textures, the
// social platform and the Android bridge. Each prints one line when a user would see or hear it.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>
        /// Both are empty: no trigger is set and nothing rebinds, whereas Unity's Animator queues
        /// the trigger for its state machine.
        /// </summary>
        public void SetTrigger(string name) { }
        public void Rebind() { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    // Plays in real time; a clip that does not loop stops by itself after its length.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        bool m_Playing, m_Paused;
        float m_End, m_Left;

        public bool isPlaying { get { return m_Playing && !m_Paused && (loop || Time.realtimeSinceStartup < m_End); } }

        public void Play()
        {
            if (!clip) return;
            m_Playing = true;
            m_Paused = false;
            m_End = Time.realtimeSinceStartup + clip.length;
            Say("play");
        }

        public void Stop()
        {
            if (isPlaying) Say("stop");
            m_Playing = m_Paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_Paused = true;
            m_Left = m_End - Time.realtimeSinceStartup;
            Say("pause");
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_End = Time.realtimeSinceStartup + m_Left;
            Say("unpause");
        }

        void Say(string what) { EngineHost.Print("[audio] " + what + " " + clip.name); }

        internal override void Message(string method)
        {
            if (method == "OnEnable" && playOnAwake) Play();
            else if (method == "OnDisable") m_Playing = m_Paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = true;
            EngineHost.Print("[fx] play " + name);
        }

        public void Stop(bool withChildren = true)
        {
            bool any = false;
            foreach (ParticleSystem p in Systems(withChildren))
            {
                any |= p.m_Playing;
                p.m_Playing = false;
            }
            if (any) EngineHost.Print("[fx] stop " + name);
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        // Systems that start by themselves are announced at the end of the frame if still shown,
        // so pooled copies parked in the frame they were made stay silent.
        internal static readonly List<ParticleSystem> woken = new List<ParticleSystem>();

        internal override void OnLive(bool value)
        {
            m_Playing = value && playOnAwake;
            if (m_Playing) woken.Add(this);
        }

        internal static void Announce()
        {
            foreach (ParticleSystem p in woken)
                if (p.m_Playing && p.live) EngineHost.Print("[fx] play " + p.name);
            woken.Clear();
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public void Emit() { EngineHost.Print("[fx] emit " + name); }
        /// <summary>
        /// Empty here; the legacy Unity ParticleEmitter removes all its particles.
        /// </summary>
        public void ClearParticles() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool useLightProbes = true;
        [SerializeField] Material m_Material;
        [NonSerialized] bool m_Own;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; m_Own = false; }
        }

        // The renderer's own copy, made on first use as in Unity.
        public Material material
        {
            get
            {
                if (!m_Own) m_Material = m_Material ? new Material(m_Material) : new Material((Shader)null);
                m_Own = true;
                return m_Material;
            }
            set { m_Material = value; m_Own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Fixed at two positions with no positionCount, so a third index throws here.
        /// </summary>
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, even for an unknown name; Unity's Shader.Find returns null
        /// when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }

        /// <summary>
        /// Copies only name, shader, colour and main texture; Unity's copy constructor copies every
        /// property of the source.
        /// </summary>
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    // The local platform: sign-in succeeds as a local user.
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            internal bool signedIn;

            public void Authenticate(Action<bool> callback)
            {
                signedIn = true;
                if (callback != null) callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.signedIn) EngineHost.Print("[social] score " + score + " to " + board);
            if (callback != null) callback(user.signedIn);
        }

        public static void ShowLeaderboardUI() { EngineHost.Print("[social] leaderboard"); }
        public static void ShowAchievementsUI() { EngineHost.Print("[social] achievements"); }

        internal static void Reset() { user.signedIn = false; }
    }

    // Records what is set on an Intent; the activity prints the intent it is asked to start.
    public class AndroidJavaObject
    {
        readonly string className;
        string action, type;
        readonly List<string> extras = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            // Only startActivity does anything here, and it prints rather than starting an
            // activity; Unity forwards each call to the Java object.
            if (methodName == "startActivity") EngineHost.Print("[intent] " + args[0].ToString().Replace("\n", "\\n"));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "setAction") action = (string)args[0];
            else if (methodName == "setType") type = (string)args[0];
            else if (methodName == "putExtra") extras.Add(args[0] + "=" + args[1]);
            return this is T ? (T)(object)this : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName != "createChooser") return default(T);
            var chooser = new AndroidJavaObject("android.content.Intent") { action = "android.intent.action.CHOOSER" };
            chooser.extras.Add("android.intent.extra.TITLE=" + args[1]);
            chooser.extras.Add("android.intent.extra.INTENT=" + args[0]);
            return (T)(object)chooser;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) != typeof(string)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            // Only ACTION_ and EXTRA_ names map to Android's constant strings; any other field
            // gives back its own name rather than the Java value.
            string value = fieldName.StartsWith("ACTION_") ? "android.intent.action." + fieldName.Substring(7)
                : fieldName.StartsWith("EXTRA_") ? "android.intent.extra." + fieldName.Substring(6) : fieldName;
            return (T)(object)value;
        }

        public override string ToString()
        {
            return action == null ? className : "{" + action + (type != null ? " " + type : "") + (extras.Count > 0 ? " " + string.Join(" ", extras) : "") + "}";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
