// Plain stand-in for the game engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour and the inspector attributes), written from how this project's scripts call it.
// No rendering: objects, components, their lifecycle messages and the hierarchy only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Runtime.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Scenes.MoveToDontDestroy(target);

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => Scenes.FindObjects(typeof(T), false).OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Scenes.FindObjects(typeof(T), false).OfType<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Scenes.FindObjects(typeof(T), includeInactive).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal SceneData sceneData;
        internal bool isActive = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformField = new Transform();
            Attach(transformField);
            Scenes.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        public Scene scene => new Scene(sceneData);
        public bool activeSelf => isActive;
        public bool activeInHierarchy => isActive && (transformField.parentField == null || transformField.parentField.gameObject.activeInHierarchy);
        internal bool IsPrefab => sceneData == null;

        public void SetActive(bool value)
        {
            if (isActive == value || destroyed) return;
            bool was = activeInHierarchy;
            isActive = value;
            if (was != activeInHierarchy) Runtime.ActivationChanged(this, activeInHierarchy);
        }

        public bool CompareTag(string t) => tag == t;

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transformField;
            if (type == typeof(RectTransform) || (Runtime.NeedsRectTransform(type) && !(transformField is RectTransform)))
            {
                transformField.UpgradeToRect();
                if (type == typeof(RectTransform)) return transformField;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Runtime.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transformField, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in t.children.ToArray()) Collect(child, includeInactive, found);
        }

        public static GameObject Find(string name) => Scenes.Find(name);
        /// <summary>
        /// A tag that no object carries gives null here, whether or not the tag exists; Unity
        /// throws a UnityException when the tag is not defined in its tag manager.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Scenes.Objects(false).FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField?.transformField;
        public override string name { get => gameObjectField?.name; set => gameObjectField.name = value; }
        public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }
        public bool CompareTag(string t) => gameObjectField.tag == t;
        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Runtime.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) =>
            Runtime.StartCoroutine(this, (IEnumerator)Runtime.Call(this, methodName, throwErrors: true), methodName);
        public void StopCoroutine(string methodName) => Runtime.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Runtime.StopCoroutines(this, null);
        public void Invoke(string methodName, float time) => Runtime.Invoke(this, methodName, time);
    }
}
