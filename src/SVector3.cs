/*
 * Holds three floats that Netcode can send as an RPC argument, serialising x, y and z in that
 * order, with static converters to and from Unity's Vector3.
 */
using Unity.Netcode;
using UnityEngine;

namespace ImmersiveCompany
{
    public struct SVector3 : INetworkSerializable 
    {
        public float x, y, z;
        /// <summary>
        /// The same method both reads and writes depending on the serializer, so the field order
        /// must stay identical on both sides.
        /// </summary>
        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref x);
            serializer.SerializeValue(ref y);
            serializer.SerializeValue(ref z);
        }

        public SVector3(float X, float Y, float Z)
        {
            x = X;
            y = Y;
            z = Z;
        }

        public static Vector3 ToVector3(SVector3 vector)
        {
            return new Vector3(vector.x, vector.y, vector.z);
        }
        
        public static SVector3 FromVector3(Vector3 vector)
        {
            return new SVector3(vector.x, vector.y, vector.z);
        }
    }
}
