// Part of the Unity stand-in's engine (no Unity type): scenes and prefabs are not written, so a
// field that one would have wired gets a blank object of its declared type. For every component
// of the game's own classes under a root, each serialized field (see Serialization) that is null
// gets: a GameObject field, an empty child GameObject named after the field; a component field, a
// child GameObject holding a new component of that type, itself filled the same way (breadth
// first); an asset field (a material, texture, clip ...), a blank asset of that type; a string, "";
// a list or array, an empty one; a [Serializable] object, a new one, filled likewise.
// A scene wires one object from several places, so a field of one of the game's component types
// first takes an object that is already there: a component of that type on the owner's GameObject
// or above it, or the one part of that type that a component above holds in a single field.
// That closes the cycles (a model pointing back at its controller); the fill is bounded too:
// blanks nest at most MaxDepth deep and one fill makes at most MaxObjects of them. Abstract
// component types with no such object stay null. A field of a type that only a scene holds (a
// screen: EngineLoop.RegisterSceneOnly) never gets a blank: it takes the loaded object of that
// type, or stays null. A field that the code sets at run time (EngineLoop.RegisterRunTime: a
// selection) stays empty. Before its fields are filled, each component gets (once) the shapes
// registered for its type and its bases (EngineLoop.RegisterShape: arrays of parts, template
// items ... that only a scene knows).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 12;
        private const int MaxObjects = 20000;

        private sealed class Run
        {
            internal GameObject Root;
            internal int Made;
            internal readonly Queue<KeyValuePair<Component, int>> Queue = new Queue<KeyValuePair<Component, int>>();
            internal readonly List<Type> Chain = new List<Type>();
            internal readonly HashSet<Component> Seen = new HashSet<Component>(ReferenceEqualityComparer.Instance);
        }

        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        /// <summary>The registered shapes by exact component type.</summary>
        internal static readonly Dictionary<Type, Action<Component>> Shapes = new Dictionary<Type, Action<Component>>();
        private static readonly ConditionalWeakTable<Component, object> _shaped = new ConditionalWeakTable<Component, object>();
        /// <summary>The base types whose objects only a scene holds.</summary>
        internal static readonly List<Type> SceneOnly = new List<Type>();
        /// <summary>The fields that the code sets at run time, left empty.</summary>
        internal static readonly HashSet<FieldInfo> RunTime = new HashSet<FieldInfo>();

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
                Run run = new Run { Root = root };
                Seed(run, root, 0);
                while (run.Queue.Count > 0)
                {
                    KeyValuePair<Component, int> next = run.Queue.Dequeue();
                    if (!next.Key._destroyed)
                    {
                        object shaped;
                        List<Action<Component>> shapes = ShapesOf(next.Key.GetType());
                        if (shapes.Count > 0 && !_shaped.TryGetValue(next.Key, out shaped))
                        {
                            _shaped.Add(next.Key, null);
                            foreach (Action<Component> shape in shapes)
                            {
                                shape(next.Key);
                            }
                            // The parts the shapes added are filled too.
                            Seed(run, next.Key.gameObject, next.Value);
                        }
                        FillFields(run, next.Key, next.Key, next.Value);
                    }
                }
            }
            finally
            {
                if (asset)
                {
                    Engine.AssetDepth--;
                }
            }
        }

        /// <summary>The shapes registered for type and its bases, the base's first: an object has
        /// the parts of the class it extends.</summary>
        private static List<Action<Component>> ShapesOf(Type type)
        {
            List<Action<Component>> shapes = new List<Action<Component>>();
            for (Type t = type; t != null && !Serialization.IsCoreBase(t); t = t.BaseType)
            {
                Action<Component> shape;
                if (Shapes.TryGetValue(t, out shape))
                {
                    shapes.Insert(0, shape);
                }
            }
            return shapes;
        }

        /// <summary>Queues the components under go that the fill has not met yet.</summary>
        private static void Seed(Run run, GameObject go, int depth)
        {
            foreach (Component c in go._components.ToArray())
            {
                Enqueue(run, c, depth);
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (!child._destroyed)
                {
                    Seed(run, child.gameObject, depth);
                }
            }
        }

        private static void Enqueue(Run run, Component c, int depth)
        {
            if (!c._destroyed && !(c is Transform) && run.Seen.Add(c))
            {
                run.Queue.Enqueue(new KeyValuePair<Component, int>(c, depth));
            }
        }

        /// <summary>The serialized fields of the game's own classes in t and its bases.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (!_fields.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !Serialization.IsCoreBase(t); t = t.BaseType)
                {
                    if (Serialization.IsStandIn(t.Assembly))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(Serialization.Declared))
                    {
                        if (Serialization.IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                _fields[type] = fields;
            }
            return fields;
        }

        private static void FillFields(Run run, object target, Component owner, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (ReferenceEquals(f.GetValue(target), null) && !RunTime.Contains(f))
                {
                    object value = Make(run, f.FieldType, f.Name, owner, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        private static object Make(Run run, Type ft, string name, Component owner, int depth)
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
                return depth < MaxDepth && run.Made < MaxObjects ? Child(run, name, owner).gameObject : null;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.ContainsGenericParameters || Serialization.IsCoreBase(ft))
                {
                    return null;
                }
                if (SceneOnly.Exists(b => b.IsAssignableFrom(ft)))
                {
                    return Loaded(ft);
                }
                if (!Serialization.IsStandIn(ft.Assembly))
                {
                    Component shared = Shared(run, ft, owner);
                    if (shared != null)
                    {
                        return shared;
                    }
                }
                if (ft.IsAbstract || depth >= MaxDepth || run.Made >= MaxObjects)
                {
                    return null;
                }
                Transform t = Child(run, name, owner);
                Component c = ft == typeof(Transform) ? t : t.gameObject.AddComponentOfType(ft);
                foreach (Component added in t.gameObject._components)
                {
                    Enqueue(run, added, depth + 1);
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                // An asset: a blank one (the game's own ScriptableObjects filled like the rest).
                if (ft == typeof(Object) || ft.IsAbstract || run.Made >= MaxObjects)
                {
                    return null;
                }
                Object asset = (Object)Serialization.CreateBlank(ft);
                asset.name = name;
                run.Made++;
                if (!Serialization.IsStandIn(ft.Assembly))
                {
                    FillNested(run, asset, ft, owner, depth);
                }
                return asset;
            }
            if (!ft.IsValueType && !ft.IsAbstract && Serialization.IsCopiedByValue(ft) && depth < MaxDepth && !run.Chain.Contains(ft))
            {
                object o = Serialization.CreateBlank(ft);
                FillNested(run, o, ft, owner, depth);
                return o;
            }
            return null;
        }

        /// <summary>Fills a plain object's fields now, its type kept on the chain so that it holds no blank of itself.</summary>
        private static void FillNested(Run run, object o, Type ft, Component owner, int depth)
        {
            run.Chain.Add(ft);
            try
            {
                FillFields(run, o, owner, depth + 1);
            }
            finally
            {
                run.Chain.RemoveAt(run.Chain.Count - 1);
            }
        }

        private static Transform Child(Run run, string name, Component owner)
        {
            run.Made++;
            GameObject go = new GameObject(name);
            go._transform.SetParent(owner.gameObject._transform, false);
            return go._transform;
        }

        /// <summary>An object of type ft that the scene already holds for the owner: a component on
        /// the owner's GameObject or above it (up to the root), else the part of that type that a
        /// game component there holds in its only field of that type.</summary>
        private static Component Shared(Run run, Type ft, Component owner)
        {
            for (GameObject a = owner.gameObject; a != null; a = a._transform._parent == null ? null : a._transform._parent.gameObject)
            {
                foreach (Component k in a._components)
                {
                    if (k != owner && !k._destroyed && ft.IsInstanceOfType(k))
                    {
                        return k;
                    }
                }
                if (a == run.Root)
                {
                    break;
                }
            }
            for (GameObject a = owner.gameObject; a != null; a = a._transform._parent == null ? null : a._transform._parent.gameObject)
            {
                foreach (Component k in a._components)
                {
                    if (k._destroyed || Serialization.IsStandIn(k.GetType().Assembly))
                    {
                        continue;
                    }
                    Component part = null;
                    int count = 0;
                    foreach (FieldInfo f in Fields(k.GetType()))
                    {
                        if (f.FieldType == ft)
                        {
                            count++;
                            part = f.GetValue(k) as Component;
                        }
                    }
                    if (count == 1 && part != null && !part._destroyed && part != owner)
                    {
                        return part;
                    }
                }
                if (a == run.Root)
                {
                    break;
                }
            }
            return null;
        }

        /// <summary>The live object of type ft in a loaded scene, or null.</summary>
        private static Component Loaded(Type ft)
        {
            foreach (GameObject go in Engine.Objects)
            {
                Component c = go._isAsset || go._destroyed ? null : go.FindComponent(ft);
                if (c != null)
                {
                    return c;
                }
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
