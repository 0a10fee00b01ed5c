// Stands in for Unity's UnityEngine.SendMessageOptions: whether a SendMessage without a receiver
// logs an error.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
