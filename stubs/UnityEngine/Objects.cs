// Stand-in for the Unity engine, not Unity itself: objects, components, scripts and the copy that
// Instantiate makes, with only the members that src/ and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Copies the whole hierarchy: each object keeps its active state, each component its field
        /// values, with references into the original pointed at their copies and each list its own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    // Every instance field is copied here, private and non-serialized ones too,
                    // whereas Unity's Instantiate carries over only serialized fields.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
                    }
                }
            }
            copy.transform.SetParent(parent);
            foreach (MonoBehaviour script in map.Values.OfType<MonoBehaviour>())
            {
                script.Register();
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is UnityEventBase e)
            {
                return e.Copy(map);
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Takes the object and its children out of the scene and stops their scripts; a second
        /// call on the same object does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is removed, and at once; Unity also destroys a component passed
            // in, and does so only after the current Update loop.
            if (obj is GameObject go && !go.destroyed)
            {
                go.MarkDestroyed();
                go.transform.SetParent(null);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Each new object gets a RectTransform here, where Unity's new GameObject gets a plain
            // Transform.
            Attach(new RectTransform());
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (!value)
            {
                Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            }
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            foreach (Transform child in transform)
            {
                child.gameObject.MarkDestroyed();
            }
        }

        /// <summary>
        /// A script's public list and array fields that are null start empty, as Unity's serializer
        /// leaves them, and its Awake runs.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour script)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.GetValue(c) == null))
                {
                    if (f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
                script.Register();
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Itself first, then its active children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive, whereas
            // Unity returns a component only from an active GameObject.
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!destroyed)
            {
                Engine.roots.Add(gameObject);
            }
        }

        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// Every object's transform: the game is all UI.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// The engine calls a script's own Awake, Start and Update, private ones included.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Register()
        {
            Engine.behaviours.Add(this);
            // Awake runs at once here, even on an inactive object; Unity waits to call Awake until
            // the object is first active.
            Engine.Call(this, "Awake");
        }

        /// <summary>
        /// Fires even while the object is inactive, never after Destroy.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Engine.now + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
        }

        /// <summary>
        /// Runs the named IEnumerator method up to its first yield, and on from there in later frames.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            var routine = new Engine.Pending { owner = this, method = methodName };
            Engine.Run(() => routine.steps = (IEnumerator)Engine.Find(GetType(), methodName).Invoke(this, null));
            Engine.routines.Add(routine);
            Engine.Step(routine);
        }
    }
}
