/*
 * Deep-copies a value by serializing it with BinaryFormatter into a memory stream, rewinding to
 * position 0 and deserializing a new object graph; every object in that graph must be
 * serializable.
 */
using System.IO;
using UnityEngine;

public class NativeSystemTools : MonoBehaviour
{
    public static T DeepCopy<T>(T other)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(ms, other);
            ms.Position = 0;
            return (T)formatter.Deserialize(ms);
        }
    }
}
