// Stand-in for the Unity engine, not the engine: objects, components and their life cycle, as far
// as the game's scripts and the host call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the original's GameObject with its children and components under parent, then
        /// activates the copy, which awakens it.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Unlike Unity, the copy keeps the source's name with no (Clone) suffix, and its root
            // is always activated even when the original was inactive. Each component is a
            // MemberwiseClone, so fields that pointed at objects inside the original still point
            // at the original's objects, not at their copies.
            var source = original is Component c ? c.gameObject : original as GameObject;
            var copy = Copy(source, parent, false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
            return original is Component ? copy.GetComponent(original.GetType()) as T : copy as T;
        }

        private static GameObject Copy(GameObject source, Transform parent, bool active)
        {
            var go = new GameObject(source.name) { tag = source.tag, _activeSelf = active };
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var component in source._components.Where(k => !(k is Transform)))
            {
                var clone = (Component)component.MemberwiseClone();
                clone._gameObject = go;
                go._components.Add(clone);
            }

            foreach (var child in source.transform._children)
            {
                Copy(child.gameObject, go.transform, child.gameObject.activeSelf);
            }

            return go;
        }

        /// <summary>
        /// Destroys a GameObject with its children; the game destroys nothing else.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity destroys at the end of the frame and also destroys components and assets; here
            // a GameObject is marked destroyed at once, any other argument is ignored, and no
            // OnDestroy message is sent.
            if (obj is GameObject go)
            {
                go.SetActive(false);
                go.transform.parent = null;
                SceneManager._roots.Remove(go);
                foreach (var child in go.GetComponentsInChildren<Transform>())
                {
                    child.gameObject._destroyed = true;
                    child.gameObject._components.ForEach(k => k._destroyed = true);
                }
            }
        }

        public static T FindAnyObjectByType<T>() where T : Object
        {
            return SceneManager.All().Where(go => go.activeInHierarchy)
                .SelectMany(go => go._components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            _components.Add(new Transform { _gameObject = this });
            SceneManager._roots.Add(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform => (Transform)_components[0];

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string other) => tag == other;

        /// <summary>
        /// The first activation awakens each MonoBehaviour and enables it; later ones only enable.
        /// While the host lays out a scene, nothing is awakened until the layout is done.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (SceneManager._loading || wasActive == activeInHierarchy)
            {
                return;
            }

            foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>())
            {
                if (!value && behaviour._awoken && behaviour.enabled)
                {
                    behaviour.Call("OnDisable");
                }
                else if (value)
                {
                    behaviour.Wake();
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { _gameObject = this };
            _components.Add(component);
            if (!SceneManager._loading && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
            }

            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Unity's parameterless GetComponentsInChildren skips inactive children; this one walks
        /// every child whatever its active state, and GetComponentInChildren inherits that.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return _components.OfType<T>()
                .Concat(transform._children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>()))
                .ToArray();
        }

        /// <summary>
        /// Calls the named method, private too, on each component of an active object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // Unity's SendMessage with no options logs an error when no component has the method;
            // here a missing method is skipped silently.
            if (!activeInHierarchy)
            {
                return;
            }

            foreach (var component in _components.ToArray())
            {
                component.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public new string name => _gameObject.name;

        public bool CompareTag(string other) => _gameObject.CompareTag(other);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        internal void Call(string methodName, params object[] args)
        {
            var method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        internal void Wake()
        {
            if (_destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (!_awoken)
            {
                _awoken = true;
                Call("Awake");
            }

            if (enabled && !_destroyed && gameObject.activeInHierarchy)
            {
                Call("OnEnable");
            }
        }

        /// <summary>
        /// Runs the routine up to its first yield before returning.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { _routine = routine, _owner = this };
            Host._coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine._done = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                _parent?._children.Remove(this);
                SceneManager._roots.Remove(gameObject);
                _parent = value;
                if (value is null)
                {
                    SceneManager._roots.Add(gameObject);
                }
                else
                {
                    value._children.Add(this);
                }

                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator _routine;
        internal MonoBehaviour _owner;
        internal float _wait;
        internal int _frame;
        internal bool _done;

        /// <summary>
        /// Runs the routine to its next yield: null waits one frame, WaitForSeconds waits scaled
        /// game time.
        /// </summary>
        internal void Step()
        {
            _frame = Host._frame;
            _done = _done || !_routine.MoveNext();
            // Any yielded value other than WaitForSeconds sets no wait, just as null does, whereas
            // Unity waits for a yielded Coroutine to finish.
            _wait = _routine.Current is WaitForSeconds wait ? wait._seconds : 0f;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
