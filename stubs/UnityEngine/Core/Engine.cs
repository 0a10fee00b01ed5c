// Part of the Unity stand-in's engine (no Unity type): the registry of GameObjects and
// behaviours and the object lifecycle. Awake runs when a behaviour first finds its GameObject
// active in the hierarchy, OnEnable/OnDisable whenever it starts or stops counting as active and
// enabled, Start (queued) before its first Update, OnDisable then OnDestroy on destruction (OnDestroy
// only after an Awake). While messages are held back (a scene build, a clone, placeholders) the new
// objects wait, and get their Awake/OnEnable in creation order when the hold ends, after their
// fields are set, as in Unity after deserialisation.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Hold and Release nest through a counter. A GameObject registered while the counter is above
    /// zero is marked pending and listed. Only the outermost Release clears those marks and
    /// activates their behaviours, taking the list again if it was refilled meanwhile. A
    /// GameObject's _live flag caches whether it counts as active in the hierarchy: Recompute sets
    /// it from the root down, and RefreshActivation activates or deactivates the behaviours of each
    /// object whose flag changed. Activate, Deactivate and EnabledChanged test _awoken and
    /// _onEnableSent, so Awake is sent at most once and OnEnable and OnDisable alternate. Start
    /// waits in a queue that RunStarts drains, Destroy calls wait in a list until RunDestroys finds
    /// them due, and Compact then drops destroyed entries from the registries.
    /// </summary>
    internal static class Engine
    {
        private sealed class PendingDestroy
        {
            internal Object Target;
            internal double Due;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        private static readonly List<GameObject> _deferred = new List<GameObject>();
        private static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        private static int _order;
        private static int _hold;
        /// <summary>Above zero while Resources assets are made: new objects are assets.</summary>
        internal static int AssetDepth;
        /// <summary>The scene being built: new objects go there rather than to the active scene.</summary>
        internal static SceneData Building;

        internal static void RegisterGameObject(GameObject go)
        {
            go._order = ++_order;
            go._isAsset = AssetDepth > 0;
            go._scene = go._isAsset ? null : (Building ?? Scenes.Active);
            go._live = !go._isAsset;
            if (_hold > 0)
            {
                go._pending = true;
                _deferred.Add(go);
            }
            Objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            mb._messages = Messages.For(mb.GetType());
            Behaviours.Add(mb);
            Activate(mb);
        }

        /// <summary>Holds Awake/OnEnable of objects made from now until the matching Release.</summary>
        internal static void Hold()
        {
            _hold++;
        }

        internal static void Release()
        {
            if (--_hold > 0)
            {
                return;
            }
            _hold = 0;
            while (_deferred.Count > 0)
            {
                GameObject[] batch = _deferred.ToArray();
                _deferred.Clear();
                foreach (GameObject go in batch)
                {
                    go._pending = false;
                }
                foreach (GameObject go in batch)
                {
                    if (go._destroyed || !go._live)
                    {
                        continue;
                    }
                    foreach (MonoBehaviour mb in Snapshot(go))
                    {
                        Activate(mb);
                    }
                }
            }
        }

        private static List<MonoBehaviour> Snapshot(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            go.CollectComponents(list);
            return list;
        }

        /// <summary>Awake (once) and OnEnable for a behaviour whose GameObject is live.</summary>
        private static void Activate(MonoBehaviour mb)
        {
            GameObject go = mb._gameObject;
            if (mb._destroyed || mb._dying || !go._live || go._pending)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.Call(mb, mb._messages.Awake, null);
                if (mb._destroyed || mb._dying || !go._live)
                {
                    return;
                }
            }
            if (mb._enabled && !mb._onEnableSent)
            {
                mb._onEnableSent = true;
                Messages.Call(mb, mb._messages.OnEnable, null);
                QueueStart(mb);
            }
        }

        /// <summary>OnDisable for a behaviour leaving the active hierarchy; its coroutines stop.</summary>
        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb._onEnableSent)
            {
                mb._onEnableSent = false;
                Messages.Call(mb, mb._messages.OnDisable, null);
            }
            Scheduler.StopAll(mb);
        }

        private static void QueueStart(MonoBehaviour mb)
        {
            if (!mb._started && !mb._startQueued)
            {
                mb._startQueued = true;
                _startQueue.Add(mb);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb._destroyed || mb._dying || (object)mb._gameObject == null)
            {
                return;
            }
            if (mb._enabled)
            {
                Activate(mb);
            }
            else if (mb._onEnableSent)
            {
                mb._onEnableSent = false;
                Messages.Call(mb, mb._messages.OnDisable, null);
            }
        }

        /// <summary>Recomputes which objects under go are live and sends the messages for the changes.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            Transform p = go._transform._parent;
            bool parentLive = (object)p == null || p.gameObject._live;
            List<GameObject> changed = new List<GameObject>();
            Recompute(go, parentLive, changed);
            foreach (GameObject g in changed)
            {
                if (g._destroyed)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in Snapshot(g))
                {
                    if (g._live)
                    {
                        Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                    }
                }
            }
        }

        private static void Recompute(GameObject go, bool parentLive, List<GameObject> changed)
        {
            bool live = parentLive && go._activeSelf && !go._isAsset && !go._destroyed && !go._dying;
            if (live != go._live)
            {
                go._live = live;
                changed.Add(go);
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                Recompute(child.gameObject, live, changed);
            }
        }

        internal static void SetSceneOfTree(GameObject go, SceneData scene, bool isAsset)
        {
            go._scene = scene;
            go._isAsset = isAsset;
            foreach (Transform child in go._transform._children)
            {
                SetSceneOfTree(child.gameObject, scene, isAsset);
            }
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            if (!go._isAsset)
            {
                SetSceneOfTree(go, Scenes.DontDestroy, false);
            }
        }

        internal static List<GameObject> Roots(SceneData scene)
        {
            List<GameObject> roots = new List<GameObject>();
            if (scene == null)
            {
                return roots;
            }
            foreach (GameObject go in Objects)
            {
                if (!go._destroyed && (object)go._transform._parent == null && go._scene == scene)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static int RootIndex(GameObject go)
        {
            return Roots(go._scene).IndexOf(go);
        }

        // ---- frame phases ----

        /// <summary>Start for every queued behaviour that is active and enabled now.</summary>
        internal static void RunStarts()
        {
            while (true)
            {
                List<MonoBehaviour> ready = null;
                for (int i = 0; i < _startQueue.Count; i++)
                {
                    MonoBehaviour mb = _startQueue[i];
                    if (mb._destroyed || mb._started)
                    {
                        mb._startQueued = false;
                        _startQueue.RemoveAt(i--);
                    }
                    else if (mb._onEnableSent && mb._gameObject._live)
                    {
                        (ready ?? (ready = new List<MonoBehaviour>())).Add(mb);
                        mb._startQueued = false;
                        _startQueue.RemoveAt(i--);
                    }
                }
                if (ready == null)
                {
                    return;
                }
                foreach (MonoBehaviour mb in ready)
                {
                    if (!mb._destroyed && !mb._started && mb._onEnableSent && mb._gameObject._live)
                    {
                        mb._started = true;
                        Messages.Call(mb, mb._messages.Start, null);
                    }
                    else if (!mb._destroyed && !mb._started)
                    {
                        QueueStart(mb);
                    }
                }
            }
        }

        internal enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate,
        }

        /// <summary>Sends one per-frame message to every started behaviour that is active and enabled.</summary>
        internal static void Broadcast(Phase phase)
        {
            int count = Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = Behaviours[i];
                if (mb._destroyed || !mb._started || !mb._onEnableSent || !mb._gameObject._live)
                {
                    continue;
                }
                Messages.Set s = mb._messages;
                System.Reflection.MethodInfo m = phase == Phase.Update ? s.Update : phase == Phase.FixedUpdate ? s.FixedUpdate : s.LateUpdate;
                if (m != null)
                {
                    Messages.Call(mb, m, null);
                }
            }
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        internal static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (!mb._destroyed && mb._awoken && mb._messages.OnApplicationQuit != null)
                {
                    Messages.Call(mb, mb._messages.OnApplicationQuit, null);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add(new PendingDestroy { Target = obj, Due = t > 0f ? Clock.Time + t : double.MinValue });
        }

        /// <summary>Carries out the Destroy calls that are due (end of frame).</summary>
        internal static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = null;
                for (int i = 0; i < _destroys.Count; i++)
                {
                    if (_destroys[i].Due <= Clock.Time)
                    {
                        (due ?? (due = new List<Object>())).Add(_destroys[i].Target);
                        _destroys.RemoveAt(i--);
                    }
                }
                if (due == null)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    if (!o._destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed || obj._dying)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            c._dying = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                Scheduler.CancelInvokes(mb);
                if (mb._awoken)
                {
                    Messages.Call(mb, mb._messages.OnDestroy, null);
                }
                Scheduler.StopAll(mb);
            }
            c._destroyed = true;
            if ((object)c._gameObject != null)
            {
                c._gameObject._components.Remove(c);
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject g in tree)
            {
                g._dying = true;
            }
            // OnDisable first for the whole tree, then OnDestroy.
            foreach (GameObject g in tree)
            {
                bool wasLive = g._live;
                g._live = false;
                foreach (MonoBehaviour mb in Snapshot(g))
                {
                    mb._dying = true;
                    if (wasLive)
                    {
                        Deactivate(mb);
                    }
                    Scheduler.StopAll(mb);
                    Scheduler.CancelInvokes(mb);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour mb in Snapshot(g))
                {
                    if (mb._awoken)
                    {
                        Messages.Call(mb, mb._messages.OnDestroy, null);
                    }
                    Scheduler.StopAll(mb);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components)
                {
                    c._destroyed = true;
                }
                g._destroyed = true;
            }
            Transform p = root._transform._parent;
            if ((object)p != null)
            {
                p._children.Remove(root._transform);
                root._transform._parent = null;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go._transform._children.ToArray())
            {
                Collect(child.gameObject, into);
            }
        }

        /// <summary>Forgets destroyed objects and behaviours (end of frame).</summary>
        internal static void Compact()
        {
            Objects.RemoveAll(g => g._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
        }

        /// <summary>Destroys every object (messages included) and forgets all engine state.</summary>
        internal static void ResetAll()
        {
            _hold = 0;
            _deferred.Clear();
            AssetDepth = 0;
            Building = null;
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed && (object)go._transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go._destroyed)
                {
                    DestroyNow(go);
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            _startQueue.Clear();
            _destroys.Clear();
            _deferred.Clear();
            _hold = 0;
        }
    }
}
