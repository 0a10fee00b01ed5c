// Stands in for Unity's UnityEngine.Space: whether a Transform rotation is about world or local axes.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }
}
