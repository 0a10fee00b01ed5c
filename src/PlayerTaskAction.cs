using System;

namespace TELVILIO
{
    // player task action for any custom action delegate
    public class PlayerTaskAction : PlayerTaskBase
    {
        /// <summary>
        /// A task that runs an arbitrary callback through UtilGeneral.ExecuteCallback.
        /// </summary>
        private Action _task;
        // constructor
        public PlayerTaskAction(Action task)
        {
            _task =  task;
        }

        public override void ExecuteTask()
        {
            UtilGeneral.ExecuteCallback(ref _task);
        }
    }
}
