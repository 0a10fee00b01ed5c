// Part of the Unity stand-in's engine (no Unity type): Object.Instantiate. A GameObject (or a
// component's GameObject) is copied with all its children and components; each component's fields
// are copied (see Serialization), a reference to an object inside the copied hierarchy pointing to
// its copy, lists, arrays and [Serializable] objects copied by value. The copy gets Awake/OnEnable
// once it is complete and placed. Any other object (Material, ScriptableObject...) is copied field
// by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate holds engine messages while CloneTree builds every GameObject and component of
    /// the copy and records each original against its copy in a reference-keyed map. Fields are
    /// copied only after that, so a reference to any object of the hierarchy, whether built earlier
    /// or later, resolves through the map. CopyValue enters each new array, list or by-value object
    /// in the map before filling it, so a cycle or a shared instance yields a single copy. The root
    /// is then placed and the hold released, which sends Awake and OnEnable with the fields already
    /// set.
    /// </summary>
    internal static class Cloner
    {
        /// <summary>
        /// Values nested this deep or deeper are given to the copy as the same object rather than
        /// copied, unlike Unity, which stops serialising at a nesting depth of ten and so carries
        /// no deeper value into a copy.
        /// </summary>
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNullOrDestroyed(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.Hold();
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                root = CloneTree(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
                Transform t = root._transform;
                if (hasParent && !Object.IsNullOrDestroyed(parent))
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = source._transform.position;
                    t.localRotation = source._transform.rotation;
                }
                if (hasPose)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                Engine.RefreshActivation(root);
            }
            finally
            {
                Engine.Release();
            }
            if (sourceComponent != null)
            {
                object mapped;
                return map.TryGetValue(sourceComponent, out mapped) ? (Object)mapped : null;
            }
            return root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go._activeSelf = src._activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src._transform] = go._transform;
            go._transform.localPosition = src._transform.localPosition;
            go._transform.localRotation = src._transform.localRotation;
            go._transform.localScale = src._transform.localScale;
            foreach (Component c in src._components.ToArray())
            {
                if (c._destroyed || c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = copy as Behaviour;
                if (b != null)
                {
                    b._enabled = ((Behaviour)c)._enabled;
                }
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src._transform._children.ToArray())
            {
                if (child._destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy._transform._parent = go._transform;
                go._transform._children.Add(childCopy._transform);
            }
            // Registered after the tree exists; messages wait for Engine.Release.
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is Transform))
                {
                    Engine.ComponentAdded(c);
                }
            }
            return go;
        }

        /// <summary>Copies the fields declared on type and its bases (below the engine's own) from src to dst.</summary>
        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && !Serialization.IsCoreBase(t); t = t.BaseType)
            {
                bool standIn = Serialization.IsStandIn(t.Assembly);
                foreach (FieldInfo f in t.GetFields(Serialization.Declared))
                {
                    if (f.IsStatic || f.IsLiteral || (!standIn && !Serialization.IsSerializedField(f)))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            Type vt = v.GetType();
            if (vt.IsValueType || v is string)
            {
                return v;
            }
            object mapped;
            if (map.TryGetValue(v, out mapped))
            {
                return mapped;
            }
            if (v is Object || depth >= MaxDepth)
            {
                return v;
            }
            Delegate d = v as Delegate;
            if (d != null)
            {
                return RemapDelegate(d, map);
            }
            Array array = v as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return v;
                }
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                map[v] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                map[v] = list;
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (Serialization.IsCopiedByValue(vt))
            {
                object copy = Serialization.CreateBlank(vt);
                map[v] = copy;
                CopyFields(v, copy, vt, map, depth + 1);
                return copy;
            }
            return v;
        }

        /// <summary>A delegate bound to an object of the copied hierarchy is bound to its copy instead.</summary>
        private static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] calls = d.GetInvocationList();
            bool changed = false;
            for (int i = 0; i < calls.Length; i++)
            {
                object target;
                if (calls[i].Target is Object && map.TryGetValue(calls[i].Target, out target))
                {
                    calls[i] = Delegate.CreateDelegate(calls[i].GetType(), target, calls[i].Method);
                    changed = true;
                }
            }
            return changed ? Delegate.Combine(calls) : d;
        }
    }
}
