// Stand-in for the Unity engine (UnityEngine): the player's frame loop and scene loading, and the host's side
// of it (what Unity's editor, scene files and window do): register scene builders, start, run frames, keys, focus.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> ToDestroy = new List<Object>();
        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static int? _sceneToLoad;
        private static int _deferred;

        public static void RegisterScene(int buildIndex, Action build) => Scenes[buildIndex] = build;

        // A new run of the player: every object of the last run is gone, time and input start over.
        public static void Start(int buildIndex)
        {
            Objects.ForEach(MarkDestroyed);
            Objects.Clear();
            Coroutines.Clear();
            ToDestroy.Clear();
            Input.Clear();
            Screen.Reset();
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = 0;
            Application.targetFrameRate = -1;
            Application.quit = false;
            _sceneToLoad = null;
            SynchronizationContext.SetSynchronizationContext(new FrameContext());
            Load(buildIndex);
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.frameCount++;
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => !b.started))
            {
                if (!behaviour || !behaviour.isActiveAndEnabled) continue;
                behaviour.started = true;
                Invoke(behaviour, "Start");
            }
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Live<Rigidbody>().ForEach(body => body.Step(Time.deltaTime));
            }
            Each("Update");
            while (Posted.TryDequeue(out var action)) Safely(action);
            foreach (var coroutine in Coroutines.ToList())
            {
                if (!coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy) Coroutines.Remove(coroutine);
                else if (Time.frameCount >= coroutine.ResumeFrame && Time.time >= coroutine.ResumeAt) Step(coroutine);
            }
            Live<Animator>().ForEach(animator => animator.Step(Time.deltaTime));
            Each("LateUpdate");
            foreach (var camera in Live<Camera>())
            {
                var source = new RenderTexture(Screen.width, Screen.height);
                foreach (var effect in camera.gameObject.components.OfType<Behaviour>().Where(b => b.enabled).ToList())
                {
                    var method = FindMethod(effect.GetType(), "OnRenderImage");
                    if (method == null) continue;
                    var destination = new RenderTexture(Screen.width, Screen.height);
                    Call(effect, method, source, destination);
                    source = destination;
                }
            }
            Input.EndFrame();
            Screen.EndFrame();
            ToDestroy.ToList().ForEach(obj => Destroy(obj, true));
            ToDestroy.Clear();
            if (_sceneToLoad is int index)
            {
                _sceneToLoad = null;
                Load(index);
            }
        }

        public static void Run(float seconds)
        {
            var end = Time.unscaledTime + seconds - 0.001f;
            while (Time.unscaledTime < end && !Application.quit) Frame();
        }

        public static bool HasQuit => Application.quit;

        public static void Press(KeyCode key) => Input.Press(key, false);
        public static void Hold(KeyCode key) => Input.Press(key, true);
        public static void Release(KeyCode key) => Input.Release(key);

        // Unity tells every active behaviour, started or not.
        public static void Focus(bool hasFocus) => Live<MonoBehaviour>().ForEach(b => Invoke(b, "OnApplicationFocus", hasFocus));

        // Sets a serialized field by name, as a scene or asset file would.
        public static T Set<T>(T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // A prefab: an object kept as an asset, outside every scene, to be instantiated.
        public static GameObject MakeAsset(GameObject prefab)
        {
            prefab.asset = true;
            Objects.Remove(prefab);
            return prefab;
        }

        // An animation clip of the scene's: while the animator plays `state`, the field goes from 0 to 1 over `length` seconds.
        public static void AddClip(Animator animator, string state, object target, string field, float length) =>
            animator.Clips[state] = (target, target.GetType().GetField(field), length);

        internal static void LoadLater(int buildIndex) => _sceneToLoad = buildIndex;

        private static void Load(int buildIndex)
        {
            foreach (var go in Objects.Where(go => !go.persistent && go.transform.parent == null).ToList()) Destroy(go, true);
            var count = Objects.Count;
            _deferred++;
            try
            {
                Scenes[buildIndex]();
            }
            finally
            {
                _deferred--;
            }
            Debug.Log("Scene " + buildIndex + " loaded");
            Objects.Skip(count).Where(go => go.transform.parent == null).ToList().ForEach(Enable);
        }

        private static List<T> Live<T>() where T : Component =>
            Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();

        private static void Each(string method)
        {
            foreach (var behaviour in Live<MonoBehaviour>().Where(b => b.started))
            {
                if (behaviour && behaviour.isActiveAndEnabled) Invoke(behaviour, method);
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            go.transform.children.SelectMany(child => Subtree(child.gameObject)).Prepend(go);

        internal static void Enable(GameObject root)
        {
            if (_deferred > 0) return;
            foreach (var go in Subtree(root).Where(go => go.activeInHierarchy).ToList())
            {
                go.components.ToList().ForEach(Wake);
            }
        }

        internal static void Added(Component component)
        {
            if (_deferred == 0 && component.gameObject.activeInHierarchy) Wake(component);
        }

        private static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Invoke(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && component) Invoke(component, "OnEnable");
        }

        internal static void Disable(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<Behaviour>().Where(b => b.enabled && b.awoken).ToList())
            {
                Invoke(behaviour, "OnDisable");
            }
        }

        internal static void Destroy(Object obj, bool now)
        {
            if (!now)
            {
                ToDestroy.Add(obj);
                return;
            }
            if (!obj) return;
            if (obj is GameObject root)
            {
                foreach (var go in Subtree(root).ToList())
                {
                    if (go.activeInHierarchy) Disable(go);
                    go.components.Where(c => c.awoken).ToList().ForEach(c => Invoke(c, "OnDestroy"));
                    MarkDestroyed(go);
                    Objects.Remove(go);
                }
                root.transform.SetParent(null);
                return;
            }
            if (obj is Component component)
            {
                if (component is Behaviour b && b.isActiveAndEnabled) Invoke(b, "OnDisable");
                if (component.awoken) Invoke(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        // Instantiate: a copy of the object and its components, their references to the original pointing at the copy.
        internal static GameObject Copy(GameObject original)
        {
            _deferred++;
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy, [original.transform] = copy.transform };
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.GetComponent(component.GetType()) ?? copy.AddComponent(component.GetType());
            }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                    }
                }
            }
            copy.SetActive(original.activeSelf);
            _deferred--;
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            if (Step(coroutine)) Coroutines.Add(coroutine);
            return coroutine;
        }

        private static bool Step(Coroutine coroutine)
        {
            try
            {
                if (coroutine.Routine.MoveNext())
                {
                    var wait = coroutine.Routine.Current as WaitForSeconds;
                    coroutine.ResumeAt = Time.time + (wait?.Seconds ?? 0);
                    coroutine.ResumeFrame = Time.frameCount + 1;
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Coroutines.Remove(coroutine);
            return false;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!Methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                Methods[(type, name)] = method;
            }
            return method;
        }

        internal static void Invoke(Component component, string name, params object[] args)
        {
            var method = FindMethod(component.GetType(), name);
            if (method != null) Call(component, method, method.GetParameters().Length == 0 ? null : args);
        }

        internal static void Call(object target, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // A listener's or a callback's exception is logged and the game goes on, as in Unity.
        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Unity's synchronization context: async continuations run in the frame loop.
        private sealed class FrameContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => Posted.Enqueue(() => callback(state));
            public override void Send(SendOrPostCallback callback, object state) => callback(state);
        }
    }
}
