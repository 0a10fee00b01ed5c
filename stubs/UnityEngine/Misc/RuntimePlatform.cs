// Stands in for Unity's UnityEngine.RuntimePlatform. The game only names Android (its platform
// string); the value keeps Unity's number.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
    }
}
