// Stands in for Panda BT's PandaBehaviour (Panda.PandaBehaviour): the component that runs a
// behaviour tree, written in the BT script language (see BTScript), over the [Task] methods of all
// components on its GameObject. The game ticks it by hand (GHPlayerController.PlayerUpdate calls
// Tick), so it has no Update of its own. Without a compiled script a tick has nothing to run.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Panda
{
    public class PandaBehaviour : MonoBehaviour
    {
        /// <summary>The running tree of each behaviour, kept outside its fields so that a copy made
        /// by Instantiate (which copies fields) builds its own tree over its own components.</summary>
        private static readonly ConditionalWeakTable<PandaBehaviour, BTNode> _trees = new ConditionalWeakTable<PandaBehaviour, BTNode>();

        /// <summary>The script text; copied with the component, as a prefab's script is.</summary>
        private string _source;

        /// <summary>
        /// Takes the script's text, read at once (a bad script throws here). The tree is bound to
        /// the GameObject's tasks on the first tick.
        /// </summary>
        public void Compile(string source)
        {
            BTScript script = BTScript.Parse(source);
            if (script.Root == null)
            {
                Debug.LogError("The BT script holds no tree.");
            }
            _source = source;
            _trees.Remove(this);
        }

        /// <summary>Ticks the tree once: one pass from the root, resuming the running nodes. A
        /// tree that has ended starts over from its root.</summary>
        public void Tick()
        {
            BTNode root = GetTree();
            if (root != null)
            {
                root.Tick();
            }
        }

        /// <summary>Starts the tree over from its root on the next tick.</summary>
        public void Reset()
        {
            BTNode root;
            if (_trees.TryGetValue(this, out root))
            {
                root.Reset();
            }
        }

        /// <summary>
        /// The built-in Wait task, called from a running task: succeeds once the given seconds
        /// have passed since the task started, runs until then.
        /// </summary>
        [Task]
        public void Wait(float duration)
        {
            Task task = Task.current;
            if (task.isStarting || task.item == null)
            {
                task.item = Time.time;
            }
            float elapsed = Time.time - (float)task.item;
            if (elapsed >= duration)
            {
                task.Succeed();
            }
        }

        private BTNode GetTree()
        {
            BTNode root;
            if (_trees.TryGetValue(this, out root))
            {
                return root;
            }
            if (_source == null)
            {
                return null;
            }
            BTScript script = BTScript.Parse(_source);
            if (script.Root == null)
            {
                return null;
            }
            Dictionary<string, BTTask.Binding> tasks = BTTask.Bind(this);
            root = BTNode.Build(script.Root, script, tasks, new HashSet<string>());
            _trees.Add(this, root);
            return root;
        }
    }
}
