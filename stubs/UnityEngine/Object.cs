// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the scene hierarchy, activation and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity overloads == so that a destroyed object compares equal to null, but this stub does
    /// not, so a destroyed object stays non-null.
    /// </summary>
    public class Object
    {
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        public static Object Instantiate(Object original)
        {
            return Instantiate<Object>(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // An Object that is neither a GameObject nor a Component comes back unchanged rather
            // than copied, unlike Unity, which also clones objects such as ScriptableObjects.
            if (source == null)
                return original;
            GameObject copy = GameObject.CloneHierarchy(source);
            if (original is GameObject)
                return copy as T;
            int index = source.components.IndexOf((Component)(object)original);
            return copy.components[index] as T;
        }

        /// <summary>
        /// Destruction happens at once here, while Unity defers it to the end of the frame.
        /// Destroying a Transform silently does nothing, where Unity reports an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c && !(c is Transform))
                c.gameObject.RemoveComponent(c);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            all.Add(this);
        }

        GameObject(bool unregistered) { }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf || t.gameObject.destroyed)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive)
                Engine.Disable(this);
            _activeSelf = value;
            if (value && activeInHierarchy)
                Engine.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Subtree(false))
                foreach (Component c in go.components)
                    if (c is T t)
                        return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Subtree(false))
                foreach (Component c in go.components)
                    if (c is T t)
                        found.Add(t);
            return found.ToArray();
        }

        /// <summary>This object and its descendants, depth first; inactive descendants are
        /// skipped with their subtrees unless includeInactive.</summary>
        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                if (includeInactive || child.gameObject._activeSelf)
                    foreach (GameObject go in child.gameObject.Subtree(includeInactive))
                        yield return go;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (!components.Contains(c))
                return;
            if (activeInHierarchy)
                Engine.DisableComponent(c);
            components.Remove(c);
            Engine.Forget(c);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
                Engine.CallAll(this, methodName, value);
        }

        public static GameObject Find(string path)
        {
            return Find(path, false);
        }

        /// <summary>The first object whose name, and its parents' names, end the path.</summary>
        internal static GameObject Find(string path, bool includeInactive)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy) || go.name != parts[parts.Length - 1])
                    continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match)
                    return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
                Engine.Disable(this);
            foreach (GameObject go in Subtree(true).ToList())
            {
                go.destroyed = true;
                all.Remove(go);
                foreach (Component c in go.components)
                    Engine.Forget(c);
            }
            transform.parent = null;
        }

        /// <summary>Copies the hierarchy and its components field by field, then points every
        /// reference into the original hierarchy at the matching copy.</summary>
        internal static GameObject CloneHierarchy(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> originals = source.Subtree(true).ToList();
            foreach (GameObject original in originals)
            {
                GameObject copy = new GameObject(true);
                copy.name = original == source ? original.name + "(Clone)" : original.name;
                copy.tag = original.tag;
                copy.layer = original.layer;
                copy._activeSelf = original._activeSelf;
                map[original] = copy;
                foreach (Component c in original.components)
                {
                    // Every field is copied, private non-serialized ones included. Remap only
                    // swaps in clones for Object references, arrays of Object and generic lists of
                    // Object, so other reference fields stay shared between original and copy,
                    // whereas Unity copies only serialized fields and gives the clone its own
                    // data.
                    Component cc = (Component)c.ShallowCopy();
                    cc.ResetEngineState();
                    cc.Attach(copy);
                    copy.components.Add(cc);
                    if (cc is Transform tr)
                        copy.transform = tr;
                    map[c] = cc;
                }
            }
            foreach (GameObject original in originals)
            {
                GameObject copy = (GameObject)map[original];
                Transform parent = original == source ? null : (Transform)map[original.transform.parent];
                copy.transform.children = new List<Transform>();
                copy.transform.parentTransform = parent;
                if (parent != null)
                    parent.children.Add(copy.transform);
                foreach (Component c in copy.components)
                    Remap(c, map);
                all.Add(copy);
            }
            GameObject root = (GameObject)map[source];
            if (root.activeInHierarchy)
                Engine.Activate(root);
            return root;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                                copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        IList copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object e in list)
                            copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        internal void Attach(GameObject go)
        {
            _gameObject = go;
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.tag == tag;
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

        /// <summary>Engine bookkeeping a copy made by Instantiate starts without.</summary>
        internal virtual void ResetEngineState() { }
        /// <summary>Called when the component becomes enabled in an active hierarchy.</summary>
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken)
                {
                    if (value)
                        Engine.EnableComponent(this);
                    else
                        Engine.DisableComponent(this);
                }
            }
        }

        internal override void ResetEngineState()
        {
            awoken = started = live = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(co => co.routine == routine);
        }

        /// <summary>Starts the coroutine method of that name; StopCoroutine with the name stops it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine co = StartCoroutine((IEnumerator)Engine.Lookup(GetType(), methodName).Invoke(this, null));
            co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(co => co.owner == this && co.methodName == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal float resumeAt;
        internal int lastFrame;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            if (newParent == parentTransform)
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            bool willBeActive = gameObject.activeSelf && (newParent == null || newParent.gameObject.activeInHierarchy);
            if (wasActive && !willBeActive)
                Engine.Disable(gameObject);
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            // World position and rotation are kept, but localScale is left unchanged, so under a
            // scaled parent the world scale changes, while Unity's SetParent keeps the world scale
            // as well.
            position = worldPosition;
            rotation = worldRotation;
            if (!wasActive && willBeActive)
                Engine.Activate(gameObject);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
