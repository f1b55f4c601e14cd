// The stand-in engine's own host API (not part of Unity): registers scenes, prefabs and resources,
// runs the frame loop, feeds input and collects what the stand-ins print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested;
        public static string ActiveScene;
        public static int ExceptionCount;

        internal static int hold;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<GameObject> assets = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && ReferenceEquals(go.transform.m_Parent, null)) DestroyNow(go);
            foreach (GameObject go in assets) Kill(go);
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            resources.Clear();
            loads.Clear();
            assets.Clear();
            scenes.Clear();
            Coroutine.all.Clear();
            ParticleSystem.woken.Clear();
            Time.Reset();
            Input.Reset();
            Social.Reset();
            StuckPixel.SPAndroidShare.Reset();
            PlayerPrefs.Load();
            hold = 0;
            QuitRequested = false;
            ActiveScene = null;
        }

        public static GameObject Prefab(string name, Action<GameObject> fill)
        {
            GameObject root;
            hold++;
            try
            {
                root = new GameObject(name);
                fill(root);
            }
            finally { hold--; }
            MarkAsset(root);
            assets.Add(root);
            return root;
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
            foreach (Transform t in go.transform.children) MarkAsset(t.gameObject);
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources.RemoveAll(r => r.Key == path && r.Value.GetType() == asset.GetType());
            resources.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name)
        {
            Action build = scenes[name];
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.keep && ReferenceEquals(go.transform.m_Parent, null)) DestroyNow(go);
            ActiveScene = name;
            hold++;
            try { build(); }
            finally { hold--; }
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (go.IsLive) c.SetLive(true);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.frame); i > 0; i--) Step();
        }

        // One frame: scene activation, fixed steps, Start, Update, coroutines, LateUpdate, end of
        // frame, deferred destroys, input cleanup.
        public static void Step()
        {
            while (loads.Count > 0 && loads[0].allowSceneActivation)
            {
                AsyncOperation op = loads[0];
                loads.RemoveAt(0);
                LoadScene(op.sceneName);
                op.m_Done = true;
            }
            Time.Advance();
            while (Time.NextFixedStep())
            {
                Time.inFixed = true;
                ForEach("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutine.Run(Coroutine.Fixed);
                Time.inFixed = false;
            }
            // Start runs after the fixed steps, so a new behaviour misses FixedUpdate in its first
            // frame; Unity runs Start before a script's first FixedUpdate.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !b.onEnabled) continue;
                b.started = true;
                object result;
                if (Call(b, "Start", null, out result) && result is IEnumerator) b.StartCoroutine((IEnumerator)result);
            }
            ForEach("Update");
            Coroutine.Run(Coroutine.Frame);
            ForEach("LateUpdate");
            Coroutine.Run(Coroutine.EndOfFrame);
            // Destroys happen after the end-of-frame coroutines; Unity finishes them after the
            // Update loop and before rendering, so before those coroutines resume.
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            ParticleSystem.Announce();
            Input.EndFrame();
        }

        static void ForEach(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                object result;
                if (b.started && b.onEnabled) Call(b, method, null, out result);
            }
        }

        public static void SetTouch(Vector2 screenPos, TouchPhase phase)
        {
            Vector2 previous = Input.touch.HasValue ? Input.touch.Value.position : screenPos;
            Input.touch = new Touch { position = screenPos, deltaPosition = screenPos - previous, phase = phase };
        }

        public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }

        public static IEnumerable<GameObject> AllLive()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.IsLive) yield return go;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in objects)
                if (!go.destroyed && go.name == name) return go;
            return null;
        }

        internal static void Print(string line) { Output.WriteLine(line); }

        internal static void Report(Exception e)
        {
            ExceptionCount++;
            string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        // The most derived method of that name (any access, up the class hierarchy) taking at most
        // one argument.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
            methods[(type, name)] = found;
            return found;
        }

        // Calls the method by name with the argument (dropped when it takes none, converted from a
        // string when needed); exceptions are reported, as Unity logs them, and the frame goes on.
        internal static bool Call(object target, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] p = m.GetParameters();
            try
            {
                if (p.Length == 1 && arg is string && p[0].ParameterType != typeof(string) && p[0].ParameterType != typeof(object))
                    arg = Convert.ChangeType(arg, p[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, p.Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || go.isAsset || go.destroyed) return;
            if (!now) Sleep(go);
            else if (hold == 0) Wake(go);
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive) return;
                c.SetLive(true);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf && go.IsLive) Wake(t.gameObject);
        }

        static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) c.SetLive(false);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf) Sleep(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject)
            {
                GameObject go = (GameObject)o;
                if (go.activeInHierarchy) Sleep(go);
                Kill(go);
                go.transform.Detach();
            }
            else if (o is Component)
            {
                Component c = (Component)o;
                c.SetLive(false);
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) KillComponent(c);
            foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c is Behaviour && ((Behaviour)c).awoken) ((Behaviour)c).Message("OnDestroy");
            if (c is MonoBehaviour)
            {
                ((MonoBehaviour)c).StopAllCoroutines();
                behaviours.Remove((MonoBehaviour)c);
            }
            c.destroyed = true;
        }
    }
}
