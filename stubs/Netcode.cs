// Stand-in for Unity Netcode for GameObjects: one process is the host, its server and its own client at once,
// so an RPC simply runs where it is called and the host owns everything.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }
        public NetworkSpawnManager SpawnManager { get; } = new NetworkSpawnManager();
        private void Awake() => Singleton = this;
    }

    public class NetworkSpawnManager
    {
        public readonly Dictionary<ulong, NetworkObject> SpawnedObjects = new Dictionary<ulong, NetworkObject>();
    }

    public class NetworkObject : MonoBehaviour
    {
        private static ulong lastId;
        public ulong NetworkObjectId { get; private set; }

        /// <summary>
        /// destroyWithScene is ignored and ids just count up, whereas Netcode's Spawn also
        /// replicates the object to connected clients.
        /// </summary>
        public void Spawn(bool destroyWithScene = false)
        {
            NetworkObjectId = ++lastId;
            NetworkManager.Singleton.SpawnManager.SpawnedObjects[NetworkObjectId] = this;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public ulong NetworkObjectId => GetComponent<NetworkObject>().NetworkObjectId;
        public bool IsOwner => true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public interface IReaderWriter
    {
        void SerializeValue(ref float value);
    }

    public struct BufferSerializer<T> where T : IReaderWriter
    {
        private readonly T readerWriter;
        public BufferSerializer(T readerWriter) => this.readerWriter = readerWriter;
        public void SerializeValue(ref float value) => readerWriter.SerializeValue(ref value);
    }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }
}
