// Stand-in for the game engine's player loop: life cycle messages by reflection, coroutines,
// Invoke, Instantiate and Destroy. Host (the player and the operating system) drives it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        internal static int FrameCount;

        internal static void Register(Component component)
        {
            if (component is Behaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
        }

        /// <summary>
        /// Calls the most derived method of that name, public or not; an exception is logged, as the
        /// engine does, and the loop goes on.
        /// </summary>
        internal static void Send(Object target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != typeof(Component); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && !m.IsAbstract && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Brings each component's messages in line with its object's state: Awake on first
        /// activation, then OnEnable, component by component; OnDisable on deactivation.
        /// </summary>
        internal static void Refresh(GameObject gameObject, bool withChildren)
        {
            var active = gameObject.activeInHierarchy;
            foreach (var component in gameObject.components.ToArray())
            {
                if (!(component is Behaviour behaviour) || behaviour.destroyed)
                {
                    continue;
                }
                if (active && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                var shouldBeEnabled = active && behaviour.enabled;
                if (shouldBeEnabled && !behaviour.lifeEnabled)
                {
                    behaviour.lifeEnabled = true;
                    Send(behaviour, "OnEnable");
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                else if (!shouldBeEnabled && behaviour.lifeEnabled)
                {
                    behaviour.lifeEnabled = false;
                    Send(behaviour, "OnDisable");
                }
                if (!active)
                {
                    coroutines.RemoveAll(c => c.Owner == behaviour);
                }
            }
            if (withChildren)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    Refresh(child.gameObject, true);
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var found = new List<GameObject>();
            foreach (var root in Roots.ToArray())
            {
                collectActive(root, found);
            }
            return found;
        }

        private static void collectActive(GameObject gameObject, List<GameObject> found)
        {
            if (gameObject.destroyed || !gameObject.activeSelfValue)
            {
                return;
            }
            found.Add(gameObject);
            foreach (var child in gameObject.transform.children.ToArray())
            {
                collectActive(child.gameObject, found);
            }
        }

        /// <summary>
        /// Copies the whole tree: public and [SerializeField] fields, references inside the tree
        /// pointed at their copies, and UnityEvent listeners on the tree's components re-bound.
        /// </summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = cloneObjects(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToArray())
            {
                copyFields(pair.Key, pair.Value, map);
            }
            if (parent != null)
            {
                Roots.Remove(copy);
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
            }
            Refresh(copy, true);
            return copy;
        }

        private static GameObject cloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                var copied = (Component)Activator.CreateInstance(component.GetType(), true);
                copied.gameObject = copy;
                copy.components.Add(copied);
                map[component] = copied;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = cloneObjects(child.gameObject, map);
                Roots.Remove(childCopy);
                childCopy.transform.parentValue = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            foreach (var component in copy.components.Skip(1))
            {
                Register(component);
            }
            return copy;
        }

        private static void copyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            Func<object, object> remap = value => value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value;
            for (var type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }
                    var value = field.GetValue(source);
                    // Values that are not engine objects, such as lists, arrays or serializable
                    // class instances, are shared by reference with the source here, whereas
                    // Unity's Instantiate gives the clone its own copies of them.
                    field.SetValue(target, value is UnityEventBase unityEvent ? unityEvent.CloneWith(remap) : remap(value));
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                destroyTree(gameObject);
                if (gameObject.transform.parentValue != null)
                {
                    gameObject.transform.parentValue.children.Remove(gameObject.transform);
                }
                Roots.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                destroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void destroyTree(GameObject gameObject)
        {
            foreach (var component in gameObject.components.ToArray())
            {
                destroyComponent(component);
            }
            gameObject.destroyed = true;
            foreach (var child in gameObject.transform.children.ToArray())
            {
                destroyTree(child.gameObject);
            }
        }

        private static void destroyComponent(Component component)
        {
            if (component is Behaviour behaviour)
            {
                if (behaviour.lifeEnabled)
                {
                    behaviour.lifeEnabled = false;
                    Send(behaviour, "OnDisable");
                }
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                behaviours.Remove(behaviour);
                coroutines.RemoveAll(c => c.Owner == behaviour);
                Invokes.RemoveAll(i => i.Owner == behaviour);
            }
            component.destroyed = true;
        }

        internal static void Step(Coroutine coroutine)
        {
            bool running;
            try
            {
                running = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                running = false;
            }
            if (!running)
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.Waiting = coroutine.Routine.Current;
            coroutine.YieldFrame = FrameCount;
            if (coroutine.Waiting is WaitForSeconds wait)
            {
                coroutine.Due = Time.time + wait.Seconds;
            }
            if (!coroutines.Contains(coroutine))
            {
                coroutines.Add(coroutine);
            }
        }

        private static bool isDue(Coroutine coroutine)
        {
            switch (coroutine.Waiting)
            {
                case null:
                    return coroutine.YieldFrame < FrameCount;
                case WaitForSeconds _:
                    return Time.time >= coroutine.Due;
                case AsyncOperation operation:
                    return operation.isDone;
                // Any other yield value, such as a nested Coroutine, a WaitUntil or a
                // WaitForFixedUpdate, never comes due here, so that coroutine stops advancing,
                // whereas Unity resumes it once the awaited condition holds.
                default:
                    return false;
            }
        }

        internal static void RunFrame()
        {
            FrameCount++;
            // Time.time is unscaled wall-clock time since start in this stub, unlike Unity, whose
            // Time.time follows Time.timeScale, so WaitForSeconds and Invoke delays here ignore
            // any time scale.
            var now = (float)Clock.Elapsed.TotalSeconds;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            Input.BeginFrame();
            for (var pass = 0; pass < 10; pass++)
            {
                var toStart = behaviours.Where(b => b.lifeEnabled && !b.started).ToList();
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (var behaviour in toStart.Where(b => b.lifeEnabled && !b.started))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Only Update is sent each frame in this stub; Unity also calls FixedUpdate and
            // LateUpdate on enabled behaviours.
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.lifeEnabled && behaviour.started && !behaviour.destroyed)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (var invoke in Invokes.ToArray().Where(i => Time.time >= i.Due))
            {
                Invokes.Remove(invoke);
                Send(invoke.Owner, invoke.Method);
            }
            foreach (var coroutine in coroutines.ToArray().Where(isDue))
            {
                Step(coroutine);
            }
            foreach (var coroutine in coroutines.ToArray().Where(c => c.Waiting is WaitForEndOfFrame))
            {
                Step(coroutine);
            }
            foreach (var obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (var behaviour in behaviours.ToArray().Where(b => b.lifeEnabled))
            {
                Send(behaviour, message, args);
            }
        }

        internal static void DestroyAll()
        {
            foreach (var root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            Roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Invokes.Clear();
            pendingDestroy.Clear();
        }
    }
}
