// Stand-in for the game engine (UnityEngine): objects, game objects, components and transforms,
// with the engine's life cycle run by Engine below. Only what src/ and the other stand-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// A destroyed object compares equal to null, as the engine's objects do.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool isNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !isNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return isNull(a) ? isNull(b) : !isNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject may be passed here; Unity also takes a component, copies its whole
            // game object and returns the copy's matching component, but here such a call fails
            // the cast with an InvalidCastException.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var gameObject in Engine.ActiveObjects())
            {
                var found = gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every game object gets a RectTransform as its first component, where Unity gives
            // ordinary game objects a plain Transform; transform relies on it staying at index 0.
            var rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            components.Add(rectTransform);
            Engine.Roots.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            Engine.Refresh(this, true);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            Engine.Refresh(this, false);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// <summary>
        /// Depth first; an object whose own active flag is off is skipped with its children unless
        /// told otherwise.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (gameObject.destroyed || (!includeInactive && !gameObject.activeSelfValue))
            {
                return;
            }
            found.AddRange(gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in gameObject.transform.children.ToArray())
            {
                collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var current = transform; current != null; current = current.parent)
            {
                var found = current.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// A name, or a path "A/B/C" in which each name is the parent of the next; active objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Slashes at both ends are trimmed and only the tail of the chain is matched, so
            // "/A/B" also finds a B under an A that itself has a parent, whereas in Unity a
            // leading slash limits the search to root objects; for "A/B", B is matched against the
            // object and A against its parent.
            var names = name.Trim('/').Split('/');
            foreach (var gameObject in Engine.ActiveObjects())
            {
                var current = gameObject.transform;
                var index = names.Length - 1;
                while (index >= 0 && current != null && current.gameObject.name == names[index])
                {
                    current = current.parent;
                    index--;
                }
                if (index < 0)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool enabledValue = true;
        internal bool awoken;
        internal bool lifeEnabled;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                Engine.Refresh(gameObject, false);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return lifeEnabled; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs to the first yield at once; the engine resumes it each frame until it ends or its
        /// object is deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { Owner = this, Method = methodName, Due = Time.time + time });
        }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField]
        private Vector3 localPositionValue;
        [SerializeField]
        private Vector3 eulerAnglesValue;

        public Transform parent
        {
            get { return parentValue; }
        }

        /// <summary>
        /// worldPositionStays is ignored and defaults to false: the local position is always kept,
        /// so the world position moves with the new parent, whereas Unity's one-argument SetParent
        /// keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = false)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            else
            {
                Engine.Roots.Remove(gameObject);
            }
            parentValue = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.Roots.Add(gameObject);
            }
            Engine.Refresh(gameObject, true);
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetAsLastSibling()
        {
            var siblings = parentValue != null ? (IList)parentValue.children : Engine.Roots;
            siblings.Remove(parentValue != null ? this : gameObject);
            siblings.Add(parentValue != null ? this : gameObject);
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        /// <summary>
        /// No rotation or scale is modelled: the position is the parent's plus the local one.
        /// </summary>
        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.position + localPositionValue; }
            set { localPositionValue = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 eulerAngles
        {
            get { return eulerAnglesValue; }
            set { eulerAnglesValue = value; }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return new Matrix4x4(Vector3.zero - position); }
        }
    }

    /// <summary>
    /// Size is sizeDelta, with no anchors or layout; the pivot sits at position.
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 sizeDeltaValue = new Vector2(100, 100);
        [SerializeField]
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Rect rect
        {
            get { return new Rect(-pivotValue.x * sizeDeltaValue.x, -pivotValue.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y); }
        }

        public Vector2 offsetMin
        {
            // Measured from the parent's origin through localPosition, not from anchors as in
            // Unity; for sizeDelta (100, 100), pivot (0.5, 0.5) and localPosition (0, 0),
            // offsetMin is (-50, -50) and offsetMax is (50, 50).
            get { return (Vector2)localPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
            set { setOffsets(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return (Vector2)localPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
            set { setOffsets(offsetMin, value); }
        }

        private void setOffsets(Vector2 min, Vector2 max)
        {
            sizeDeltaValue = max - min;
            var pivotPoint = min + Vector2.Scale(sizeDeltaValue, pivotValue);
            localPosition = new Vector3(pivotPoint.x, pivotPoint.y, localPosition.z);
        }

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            var p = position;
            fourCornersArray[0] = new Vector3(p.x + r.x, p.y + r.y, p.z);
            fourCornersArray[1] = new Vector3(p.x + r.x, p.y + r.y + r.height, p.z);
            fourCornersArray[2] = new Vector3(p.x + r.x + r.width, p.y + r.y + r.height, p.z);
            fourCornersArray[3] = new Vector3(p.x + r.x + r.width, p.y + r.y, p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // The camera is ignored: the screen point is compared straight with the world corners,
            // while Unity first maps the point through the camera.
            return RectangleContainsScreenPoint(rect, screenPoint);
        }
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal object Waiting;
        internal int YieldFrame;
        internal float Due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
