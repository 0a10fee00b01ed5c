// Stands in for Unity's UnityEngine.ScriptableObject: a data asset object (loaded through
// Resources.Load). No messages are sent to it.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
