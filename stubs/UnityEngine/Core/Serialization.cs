// Part of the Unity stand-in's engine (no Unity type): which fields count as serialized, Unity's
// rule for the game's own classes: instance fields, not readonly, not [NonSerialized], public or
// [SerializeField], of a type Unity stores (primitives, enums, strings, engine objects, the
// engine's value types and classes, [Serializable] classes, and one-level arrays and List<T> of
// those). The stand-ins' own classes (UnityEngine, NGUI, Plugins assemblies) know no inspector, so
// for them every instance field counts when an object is copied.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Assembly, bool> _standIn = new Dictionary<Assembly, bool>();

        /// <summary>The stand-in assemblies (this one, NGUI, Plugins).</summary>
        internal static bool IsStandIn(Assembly a)
        {
            lock (_standIn)
            {
                bool yes;
                if (!_standIn.TryGetValue(a, out yes))
                {
                    string n = a.GetName().Name;
                    yes = a == typeof(Object).Assembly || n == "NGUI" || n == "Plugins";
                    _standIn[a] = yes;
                }
                return yes;
            }
        }

        internal static bool IsFramework(Assembly a)
        {
            string n = a.GetName().Name;
            return a == typeof(object).Assembly || n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal)
                || n == "netstandard" || n == "mscorlib" || n.StartsWith("Newtonsoft", StringComparison.Ordinal);
        }

        /// <summary>The engine's own bases, whose fields are the engine's bookkeeping and are never copied.</summary>
        internal static bool IsCoreBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            if (t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (IsStandIn(t.Assembly))
            {
                return true;
            }
            if (IsFramework(t.Assembly) || t.IsAbstract || t.IsGenericType)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>The element type of a one-dimensional array or a List&lt;T&gt;, else null.</summary>
        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        /// <summary>A class whose objects are copied by value (their fields) rather than shared.</summary>
        internal static bool IsCopiedByValue(Type t)
        {
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || IsFramework(t.Assembly)
                || typeof(YieldInstruction).IsAssignableFrom(t) || t.IsDefined(typeof(CompilerGeneratedAttribute), false))
            {
                return false;
            }
            return IsStandIn(t.Assembly) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>A new object of type t: its parameterless constructor, or a blank one.</summary>
        internal static object CreateBlank(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }
}
