// Stand-in for Unity's ISerializationCallbackReceiver (UnityEngine).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
