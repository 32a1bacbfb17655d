// Stand-in for the Unity engine: Object, GameObject, Component, Transform and MonoBehaviour, with
// Unity's lifecycle messages and coroutines driven by the Player loop.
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
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name; Unity's ToString adds the type in brackets.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Destroying a component queues its whole GameObject, while Unity removes just that
        /// component; any other Object, such as a Material, is ignored here. Removal happens at the
        /// end of the frame in Player.Step.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                Player.destroyQueue.Add(go);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Marks the root of the hierarchy even when called on a child, whereas Unity only
            // keeps root objects and warns for others.
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Player.SceneObjects().Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Player.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Player.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Player.Clone(original, null, true, position, rotation);
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool template;
        internal bool persistent;
        internal int sceneId;
        internal bool _active = true;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        // A RectTransform among the types replaces the Transform, as for UI objects in Unity.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            sceneId = Player.sceneId;
            Player.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public GameObject gameObject => this;
        public Transform transform { get; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.root.gameObject.template;

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy && InScene && Player.deferMessages == 0)
            {
                if (value)
                {
                    Player.Activate(this);
                }
                else
                {
                    Player.Deactivate(this);
                }
            }
        }

        /// <summary>
        /// Compares any string; Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Honours [RequireComponent]; on an active GameObject in the scene Awake and OnEnable run at once.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in require.types.Where(t => t != null && GetComponent(t) == null))
                {
                    AddComponent(needed);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (InScene && activeInHierarchy && Player.deferMessages == 0)
            {
                Player.Wake(component);
            }
            return component;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        internal int enableFrame;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (awoken && gameObject.InScene && gameObject.activeInHierarchy && Player.deferMessages == 0)
                {
                    if (value)
                    {
                        enableFrame = Player.EnableFrame;
                        Player.Send(this, "OnEnable");
                    }
                    else
                    {
                        Player.Send(this, "OnDisable");
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            // A name matching no parameterless method leaves method null, so Invoke throws
            // NullReferenceException here; Unity logs that the coroutine couldn't be started.
            // Methods taking an argument are never found.
            MethodInfo method = Player.FindMethod(GetType(), methodName);
            return Player.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Player.coroutines.Where(c => c.owner == this && c.methodName == methodName))
            {
                c.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Player.coroutines.Where(c => c.owner == this))
            {
                c.done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal double resumeAt;
        internal int yieldFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
            if (was != gameObject.activeInHierarchy && gameObject.InScene && Player.deferMessages == 0)
            {
                if (was)
                {
                    Player.Deactivate(gameObject);
                }
                else
                {
                    Player.Activate(gameObject);
                }
            }
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value.Normalized();
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : _parent.rotation.Inverse() * value.Normalized();
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = rotation.Inverse() * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        // Moves along the object's own axes.
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Plain fields: neither sizeDelta nor anchoredPosition moves or sizes the transform, and
        /// no layout runs, unlike Unity.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextArea : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        /// <summary>
        /// Two types at most here; Unity's attribute also takes a third.
        /// </summary>
        public RequireComponent(Type type0, Type type1 = null)
        {
            types = new[] { type0, type1 };
        }
    }
}
