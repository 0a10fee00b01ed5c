// Stands in for Panda BT's [Task] attribute (Panda.TaskAttribute): marks a MonoBehaviour method
// as a task that a behaviour tree on the same GameObject can call by name.
using System;

namespace Panda
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public class TaskAttribute : Attribute
    {
    }
}
