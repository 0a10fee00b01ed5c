// Stands in for Panda BT's running task (Panda.Task): the task being ticked (Task.current) and how
// it ends. A bool task ends with its return value; a void task runs until it calls Succeed or Fail.
namespace Panda
{
    public class Task
    {
        /// <summary>The task being ticked; null outside a tick.</summary>
        public static Task current { get; internal set; }

        /// <summary>True while a debugger shows the tree; never, headless.</summary>
        public static bool isInspected
        {
            get { return false; }
        }

        /// <summary>True on the tick on which the task starts.</summary>
        public bool isStarting { get; internal set; }

        /// <summary>Null while running, then true (succeeded) or false (failed).</summary>
        internal bool? result { get; private set; }

        /// <summary>Per-task state kept between ticks (Wait keeps its start time here).</summary>
        public object item;

        public string debugInfo;

        public void Succeed()
        {
            result = true;
        }

        public void Fail()
        {
            result = false;
        }

        /// <summary>Makes the task new again: starting on its next tick, no state, no result.</summary>
        internal void Restart()
        {
            isStarting = true;
            result = null;
            item = null;
            debugInfo = null;
        }
    }
}
