// Stands in for the references a Unity scene file wires between a screen and its parts. A scene
// holds one of each part, and the parts' own fields point at them; the stand-in's blank fill
// instead makes a new object per field, and a blank screen would wake and take the screen's place.
// This component sits first on a screen scene's root, so it wakes after the fill and before every
// other object of the scene: it points each field below the root that holds a blank of the
// screen's type, or of a part's type (a game component type that exactly one field of the screen
// holds), at the screen's own one, and removes the blank; and it gives each empty asset field (a
// material, texture, clip ...) a blank asset.
using System;
using System.Collections.Generic;
using System.Reflection;
using TELVILIO;
using UnityEngine;

namespace Player
{
    public sealed class SceneParts : MonoBehaviour
    {
        private void Awake()
        {
            MonoBehaviour screen = null;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (IsGame(mb.GetType()))
                {
                    screen = mb;
                    break;
                }
            }
            if (screen == null)
            {
                return;
            }
            Dictionary<Type, Component> parts = new Dictionary<Type, Component>();
            HashSet<Type> repeated = new HashSet<Type>();
            foreach (FieldInfo f in GameFields(screen))
            {
                Component part = f.GetValue(screen) as Component;
                if (part == null || !IsGame(part.GetType()))
                {
                    continue;
                }
                if (parts.ContainsKey(part.GetType()))
                {
                    repeated.Add(part.GetType());
                }
                parts[part.GetType()] = part;
            }
            foreach (Type t in repeated)
            {
                parts.Remove(t);
            }
            parts[screen.GetType()] = screen;

            List<GameObject> blanks = new List<GameObject>();
            foreach (MonoBehaviour owner in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo f in GameFields(owner))
                {
                    if (IsAsset(f.FieldType))
                    {
                        if (ReferenceEquals(f.GetValue(owner), null))
                        {
                            f.SetValue(owner, Activator.CreateInstance(f.FieldType, true));
                        }
                        continue;
                    }
                    Component value = f.GetValue(owner) as Component;
                    Component part;
                    if (value != null && value.transform.parent == owner.transform && parts.TryGetValue(value.GetType(), out part) && part != value)
                    {
                        f.SetValue(owner, part);
                        blanks.Add(value.gameObject);
                    }
                }
            }
            foreach (GameObject blank in blanks)
            {
                if (blank != null)
                {
                    DestroyImmediate(blank);
                }
            }
        }

        /// <summary>Sets a private serialized field, as the scene file does.</summary>
        internal static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>The serialized component fields (public or [SerializeField]) of the game's classes.</summary>
        private static IEnumerable<FieldInfo> GameFields(object target)
        {
            for (Type t = target.GetType(); t != null && IsGame(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (typeof(Component).IsAssignableFrom(f.FieldType) || IsAsset(f.FieldType)))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>An asset type that a scene points at (a material, texture, clip ...).</summary>
        private static bool IsAsset(Type t)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(UnityEngine.Object) && !t.IsAbstract && !IsGame(t);
        }

        private static bool IsGame(Type t)
        {
            return t.Assembly == typeof(BaseScreen).Assembly;
        }
    }
}
