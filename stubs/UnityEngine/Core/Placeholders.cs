// Part of the Unity stand-in's engine (no Unity type): scenes and prefabs are not written, so a
// field that one would have wired gets a blank object of its declared type. For every component
// of the game's own classes under a root, each serialized field (see Serialization) that is null
// gets: a GameObject field, an empty child GameObject named after the field; a component field, a
// child GameObject holding a new component of that type (itself filled, down to three levels); a
// string, ""; a list or array, an empty one; a [Serializable] object, a new one (filled likewise).
// Abstract component types stay null.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 3;

        /// <summary>Fills the tree under root. The caller holds messages back (Engine.Hold).</summary>
        internal static void Fill(GameObject root)
        {
            if (Object.IsNullOrDestroyed(root))
            {
                return;
            }
            bool asset = root._isAsset;
            if (asset)
            {
                Engine.AssetDepth++;
            }
            try
            {
                FillTree(root, 0);
            }
            finally
            {
                if (asset)
                {
                    Engine.AssetDepth--;
                }
            }
        }

        private static void FillTree(GameObject go, int depth)
        {
            Component[] components = go._components.ToArray();
            Transform[] children = go._transform._children.ToArray();
            foreach (Component c in components)
            {
                if (!c._destroyed && !(c is Transform))
                {
                    FillFields(c, c.GetType(), go, depth);
                }
            }
            foreach (Transform child in children)
            {
                if (!child._destroyed)
                {
                    FillTree(child.gameObject, depth);
                }
            }
        }

        private static void FillFields(object target, Type type, GameObject owner, int depth)
        {
            for (Type t = type; t != null && !Serialization.IsCoreBase(t); t = t.BaseType)
            {
                if (Serialization.IsStandIn(t.Assembly))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(Serialization.Declared))
                {
                    if (!Serialization.IsSerializedField(f) || !ReferenceEquals(f.GetValue(target), null))
                    {
                        continue;
                    }
                    object value = Make(f.FieldType, f.Name, owner, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static object Make(Type ft, string name, GameObject owner, int depth)
        {
            if (ft == typeof(string))
            {
                return string.Empty;
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (Serialization.ElementType(ft) != null)
            {
                return Activator.CreateInstance(ft);
            }
            if (ft == typeof(GameObject))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                GameObject go = new GameObject(name);
                go._transform.SetParent(owner._transform, false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (depth >= MaxDepth || ft.IsAbstract || ft.ContainsGenericParameters || Serialization.IsCoreBase(ft))
                {
                    return null;
                }
                GameObject go = new GameObject(name);
                go._transform.SetParent(owner._transform, false);
                Component c = ft == typeof(Transform) ? go._transform : go.AddComponentOfType(ft);
                FillTree(go, depth + 1);
                return c;
            }
            if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && !ft.IsAbstract && Serialization.IsCopiedByValue(ft) && depth < MaxDepth)
            {
                object o = Serialization.CreateBlank(ft);
                FillFields(o, ft, owner, depth + 1);
                return o;
            }
            return null;
        }

        /// <summary>A blank Resources asset of type t named name (a GameObject for GameObject or Object).</summary>
        internal static Object MakeAsset(Type t, string name)
        {
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                GameObject go = new GameObject(name);
                Fill(go);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || Serialization.IsCoreBase(t))
                {
                    return null;
                }
                GameObject go = new GameObject(name);
                Component c = t == typeof(Transform) ? go._transform : go.AddComponentOfType(t);
                Fill(go);
                return c;
            }
            if (t.IsAbstract)
            {
                return null;
            }
            Object o = (Object)Serialization.CreateBlank(t);
            o.name = name;
            return o;
        }
    }
}
