// Plain stand-in for the game engine's Instantiate: a deep copy of a hierarchy and of its components'
// serialized fields, where references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Runtime.building++;
            try
            {
                var copy = CopyTree(sourceRoot, map);
                copy.name = sourceRoot.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                Scenes.SetScene(copy, parent != null ? parent.gameObject.sceneData : Runtime.prefabMode ? null : Scenes.target ?? Scenes.active);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                return (T)map[original];
            }
            finally { Runtime.EndBuild(); }
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.isActive = src.isActive;
            if (src.transform is RectTransform r)
            {
                go.transform.UpgradeToRect();
                var rect = (RectTransform)go.transform;
                rect.anchoredPosition = r.anchoredPosition;
                rect.sizeDelta = r.sizeDelta;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToArray())
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = !(src is MonoBehaviour) || (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))));
                    if (serialized && !f.IsInitOnly) f.SetValue(dst, Map(f.GetValue(src), map));
                }
            Runtime.Added(dst);
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Map(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) l.Add(Map(item, map));
                    return l;
                default: return value;
            }
        }
    }
}
