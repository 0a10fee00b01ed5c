// Part of the Unity stand-in's engine (no Unity type): finds a MonoBehaviour's message methods by
// name through reflection (public and non-public, on the runtime type and its bases, the most
// derived declaration winning) and calls them, logging an exception instead of letting it escape,
// as Unity does. "Reset" is never looked up by the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, Set> _sets = new Dictionary<Type, Set>();
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _found = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static readonly object[] _noArgs = new object[0];

        /// <summary>The engine's messages of one type.</summary>
        internal sealed class Set
        {
            internal MethodInfo Awake;
            internal MethodInfo OnEnable;
            internal MethodInfo Start;
            internal MethodInfo FixedUpdate;
            internal MethodInfo Update;
            internal MethodInfo LateUpdate;
            internal MethodInfo OnDisable;
            internal MethodInfo OnDestroy;
            internal MethodInfo OnApplicationQuit;
            internal MethodInfo OnApplicationPause;
        }

        internal static Set For(Type type)
        {
            lock (_sets)
            {
                Set s;
                if (!_sets.TryGetValue(type, out s))
                {
                    s = new Set
                    {
                        Awake = Find(type, "Awake"),
                        OnEnable = Find(type, "OnEnable"),
                        Start = Find(type, "Start"),
                        FixedUpdate = Find(type, "FixedUpdate"),
                        Update = Find(type, "Update"),
                        LateUpdate = Find(type, "LateUpdate"),
                        OnDisable = Find(type, "OnDisable"),
                        OnDestroy = Find(type, "OnDestroy"),
                        OnApplicationQuit = Find(type, "OnApplicationQuit"),
                        OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool)),
                    };
                    _sets[type] = s;
                }
                return s;
            }
        }

        /// <summary>The parameterless method of that name declared on type or a base below MonoBehaviour.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            return Find(type, name, null);
        }

        private static MethodInfo Find(Type type, string name, Type param)
        {
            if (name == null)
            {
                return null;
            }
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, param == null ? name : name + "(" + param.Name + ")");
            lock (_found)
            {
                MethodInfo m;
                if (_found.TryGetValue(key, out m))
                {
                    return m;
                }
                Type[] sig = param == null ? Type.EmptyTypes : new Type[] { param };
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    m = t.GetMethod(name, Declared, null, sig, null);
                    if (m != null && !m.IsGenericMethodDefinition)
                    {
                        break;
                    }
                    m = null;
                }
                _found[key] = m;
                return m;
            }
        }

        /// <summary>Calls m on target; an exception is logged with its stack and swallowed. True if it ran cleanly.</summary>
        internal static bool Call(object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return true;
            }
            try
            {
                m.Invoke(target, args ?? _noArgs);
                return true;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e, target, m.Name);
                return false;
            }
        }

        internal static void LogException(Exception e, object target, string where)
        {
            string who = target == null ? "" : target.GetType().FullName + ".";
            Debug.LogError("Exception in " + who + where + ": " + e);
        }
    }
}
