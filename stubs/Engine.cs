// Stand-in for the Unity engine's player loop and scene management (UnityEngine.SceneManagement):
// the host registers one builder per scene index and drives the frames; the scripts' messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable) are sent by name, as the
// engine does. Not the engine itself: no rendering, no editor, no asset loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static bool loading;
        static int? pendingScene;
        static float fixedTime;
        internal static int sceneIndex;
        internal static int sceneCount => builders.Count;
        public static bool Quitting { get; set; }

        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>A template outside the scene, for the scripts to Instantiate: no messages reach it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { template = true };

        internal static bool InScene(GameObject go)
        {
            Transform root = go.transform;
            while (root.parent != null) root = root.parent;
            return !go.destroyed && !root.gameObject.template;
        }

        /// <summary>The live scene's active objects, in the order they were made.</summary>
        internal static IEnumerable<GameObject> Live() => objects.ToList().Where(go => InScene(go) && go.activeInHierarchy);
        internal static IEnumerable<T> Live<T>() => Live().SelectMany(go => go.components).OfType<T>();

        /// <summary>Sends Awake once and OnEnable or OnDisable where a component of go or its children comes alive or goes.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                bool live = !loading && InScene(c.gameObject) && c.gameObject.activeInHierarchy;
                if (live && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                live = live && !c.destroyed && c.gameObject.activeInHierarchy;
                bool on = live && (!(c is Behaviour b) || b.enabled);
                if (on != c.on)
                {
                    c.on = on;
                    Send(c, on ? "OnEnable" : "OnDisable");
                }
            }
            for (int i = 0; i < go.transform.childCount; i++) Refresh(go.transform.GetChild(i).gameObject);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, an exception in a script is logged and the frame goes on.
                Debug.LogError($"{e.InnerException.GetType().Name} in {c.GetType().Name}.{message}: {e.InnerException.Message}");
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, Vector3 localPosition)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = Copy(original, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            copy.transform.SetParentKeepLocal(parent);
            copy.transform.localPosition = localPosition;
            loading = wasLoading;
            Refresh(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.CopyLocal(original.transform);
            foreach (Component c in original.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            for (int i = 0; i < original.transform.childCount; i++)
                Copy(original.transform.GetChild(i).gameObject, map).transform.SetParentKeepLocal(copy.transform);
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]); references into the original point to the copy's own parts.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = f.GetValue(from);
                    // Lists and arrays end up shared by reference between original and clone.
                    // Unity's Instantiate gives the clone its own copies of serialized
                    // collections.
                    f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
            }
        }

        internal static void Destroy(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            for (int i = 0; i < go.transform.childCount; i++) Destroy(go.transform.GetChild(i).gameObject);
            Refresh(go);
            objects.Remove(go);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Any yielded value other than WaitForSeconds resumes at the next frame, including a
            // nested coroutine. Unity would first run the nested one to its end.
            if (routine.MoveNext())
                coroutines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>Replaces the live scene with the one that builder buildIndex lays out.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) Destroy(go);
            objects.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            sceneIndex = buildIndex;
            loading = true;
            builders[buildIndex]();
            loading = false;
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) Refresh(go);
        }

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        /// <summary>One frame: Start, FixedUpdate with the physics step per fixedDeltaTime of scaled time, Update, LateUpdate, then coroutines.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s times timeScale. Unity measures the real time
            // between frames instead.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                if (!Runs(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Send(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            foreach (MonoBehaviour b in behaviours) if (b.started && Runs(b)) Send(b, "Update");
            foreach (MonoBehaviour b in behaviours) if (b.started && Runs(b)) Send(b, "LateUpdate");
            // Coroutines resume after LateUpdate here. Unity resumes yield null and WaitForSeconds
            // after Update, before LateUpdate.
            foreach (var c in coroutines.ToList())
            {
                coroutines.Remove(c);
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) continue;
                if (Time.time < c.resumeAt) coroutines.Add(c);
                else StartCoroutine(c.owner, c.routine);
            }
            Input.EndFrame();
            if (pendingScene is int next)
            {
                pendingScene = null;
                LoadScene(next);
            }
        }

        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().ToList();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public GameObject[] GetRootGameObjects() => Engine.Live().Where(go => go.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.sceneCount;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
