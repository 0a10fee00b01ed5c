// Stands in for Unity's UnityEngine.ISerializationCallbackReceiver: the hooks Unity's serializer
// calls around (de)serialization. Nothing here serializes, so nothing calls them.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
