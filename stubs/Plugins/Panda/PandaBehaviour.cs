// Stands in for Panda BT's PandaBehaviour (Panda.PandaBehaviour): the component that runs a
// behaviour tree over the [Task] methods of its GameObject. The game ticks it by hand
// (GHPlayerController.PlayerUpdate calls Tick), so it has no Update of its own. No tree script
// is loaded yet, so a tick has nothing to run.
using UnityEngine;

namespace Panda
{
    public class PandaBehaviour : MonoBehaviour
    {
        /// <summary>Ticks the tree once.</summary>
        public void Tick()
        {
        }

        /// <summary>Starts the tree over from its root on the next tick.</summary>
        public void Reset()
        {
        }

        /// <summary>
        /// The built-in Wait task, called from a running task: succeeds once the given seconds
        /// have passed since the task started, runs until then.
        /// </summary>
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
    }
}
