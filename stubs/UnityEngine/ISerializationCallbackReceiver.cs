// Stand-in for the Unity engine: the hooks a serializable class gives the serializer.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
