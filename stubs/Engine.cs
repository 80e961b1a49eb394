// Stand-in for the Unity engine, not Unity itself: the player loop (messages, coroutines, frames,
// Instantiate, deferred Destroy, scene loading). Engine.Frame is the host's call that runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
            public bool stopped;
        }

        /// <summary>
        /// Each frame advances time by exactly 0.02 and sends FixedUpdate once, unlike Unity, which
        /// runs as many fixed steps as real time calls for. New behaviours also receive FixedUpdate
        /// before their Start, whereas Unity calls Start first.
        /// </summary>
        public static void Frame()
        {
            time += 0.02;
            Send("FixedUpdate");
            Resume(r => r.body.Current is WaitForFixedUpdate);
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // OnEnable, OnDisable and LateUpdate are never sent here, unlike Unity.
            Send("Update");
            Resume(Due);
            foreach (var group in ActiveComponents().OfType<HorizontalOrVerticalLayoutGroup>().ToList())
            {
                group.Arrange();
            }
            Resume(r => r.body.Current is WaitForEndOfFrame);
            while (doomed.Count > 0)
            {
                var batch = doomed.ToList();
                doomed.Clear();
                batch.ForEach(DestroyNow);
            }
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).ToList();
        }

        private static List<MonoBehaviour> Live()
        {
            return behaviours.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList();
        }

        private static void Send(string message)
        {
            Live().ForEach(b => Call(b, message));
        }

        // Finds the message by name on the class or its base classes, whatever its access.
        private static void Call(MonoBehaviour behaviour, string message)
        {
            var type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                if (method?.Invoke(behaviour, null) is IEnumerator routine)
                {
                    StartRoutine(behaviour, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            routines.Where(r => r.owner == owner).ToList().ForEach(r => r.stopped = true);
        }

        private static void Step(Routine routine)
        {
            try
            {
                routine.stopped = !routine.body.MoveNext();
            }
            catch (Exception e)
            {
                routine.stopped = true;
                Debug.Log(e);
            }
            if (routine.body.Current is WaitForSeconds wait)
            {
                routine.until = time + wait.seconds - 1e-9;
            }
        }

        private static bool Due(Routine routine)
        {
            switch (routine.body.Current)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return time >= routine.until;
                case WaitUntil wait:
                    return wait.predicate();
            }
            return false;
        }

        private static void Resume(Func<Routine, bool> ready)
        {
            routines.RemoveAll(r => r.stopped);
            // The routine of an inactive object is only paused and resumes once the object is
            // active again, unlike Unity, which stops a behaviour's coroutines when its object is
            // deactivated.
            foreach (var routine in routines.Where(r => r.owner.gameObject.activeInHierarchy && ready(r)).ToList())
            {
                if (!routine.stopped)
                {
                    Step(routine);
                }
            }
        }

        internal static Component Add(GameObject gameObject, Type type, bool wake)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            // As Unity's serializer does, null serialized lists and arrays start empty.
            foreach (var field in SerializedFields(type).Where(f => f.GetValue(component) == null))
            {
                if (field.FieldType.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (typeof(IList).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            if (wake)
            {
                Wake(gameObject);
            }
            return component;
        }

        // Awake for each component not yet awoken, when its object is active in the hierarchy.
        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                behaviours.Add(behaviour);
                Call(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToList())
            {
                Wake(child.gameObject);
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            bool engineType = type.Assembly == typeof(Engine).Assembly;
            for (var t = type; t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(flags))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (engineType || serialized && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(original, parent, map, original.name + "(Clone)");
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var field in SerializedFields(pair.Key.GetType()))
                {
                    field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                }
            }
            Wake(copy);
            return copy;
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map, string name)
        {
            var copy = new GameObject(name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localAngle = source.transform.localAngle;
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)copy.transform).rect = rect.rect;
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                map[component] = Add(copy, component.GetType(), false);
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, map, child.gameObject.name);
            }
            return copy;
        }

        // References to objects inside the original point to their copies; lists and arrays are new.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object original)
            {
                return map.TryGetValue(original, out var copy) ? copy : original;
            }
            if (value is Array array)
            {
                var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
            }
            // Any other reference, such as an instance of a plain serializable class, is shared
            // between original and copy, unlike Unity's serializer, which copies it.
            return value;
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (!gameObject.doomed)
            {
                gameObject.doomed = true;
                doomed.Add(gameObject);
            }
        }

        internal static void Keep(GameObject gameObject) => kept.Add(gameObject);

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            gameObject.transform.Attach(null);
            foreach (var child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                StopRoutines(behaviour);
                Call(behaviour, "OnDestroy");
                behaviours.Remove(behaviour);
            }
            gameObject.components.ForEach(c => c.destroyed = true);
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            kept.Remove(gameObject);
        }

        // Every root but the kept ones and the new scene's goes at once; then the new roots wake.
        internal static void LoadScene(GameObject[] roots)
        {
            // Old roots are destroyed and new ones activated within this call, whereas Unity's
            // LoadScene completes in the next frame.
            foreach (var old in objects.Where(o => o.transform.parent is null && !kept.Contains(o) && !roots.Contains(o)).ToList())
            {
                DestroyNow(old);
            }
            foreach (var root in roots)
            {
                root.SetActive(true);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02, unlike Unity's, which can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        // Set by the host, which plays the mouse.
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // As in the editor: the Assets folder of the project, here the current directory.
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
