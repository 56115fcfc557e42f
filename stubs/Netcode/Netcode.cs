// Stand-in for Netcode for GameObjects: the types the scripts name. The session itself (host and
// client over TCP, spawning, RPC routing) is in NetworkManager.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public interface IReaderWriter
    {
        void SerializeValue(ref int value);
        void SerializeValue(ref bool value);
        void SerializeValue(ref float value);
        void SerializeValue(ref string value);
        void SerializeValue(ref Vector2 value);
        void SerializeValue(ref Vector3 value);
        void SerializeEnum<TEnum>(ref TEnum value) where TEnum : unmanaged, Enum;
    }

    public struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        readonly TReaderWriter _implementation;
        public BufferSerializer(TReaderWriter implementation) { _implementation = implementation; }
        public void SerializeValue(ref int value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref bool value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref float value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref string value, bool oneByteChars = false) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref Vector2 value) => _implementation.SerializeValue(ref value);
        public void SerializeValue(ref Vector3 value) => _implementation.SerializeValue(ref value);
        public void SerializeValue<TEnum>(ref TEnum value) where TEnum : unmanaged, Enum => _implementation.SerializeEnum(ref value);
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong NetworkObjectId { get; internal set; }
        public ulong OwnerClientId { get; internal set; }
        public bool IsSpawned { get; internal set; }
        public bool IsOwner => IsSpawned && NetworkManager.Singleton != null && OwnerClientId == NetworkManager.Singleton.LocalClientId;
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public bool IsServer => NetworkManager.Singleton != null && NetworkManager.Singleton.IsServer;
        public bool IsClient => NetworkManager.Singleton != null && NetworkManager.Singleton.IsClient;
        public bool IsHost => NetworkManager.Singleton != null && NetworkManager.Singleton.IsHost;
        public bool IsOwner => NetworkObject != null && NetworkObject.IsOwner;
        public ulong OwnerClientId => NetworkObject != null ? NetworkObject.OwnerClientId : 0;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnDestroy() { }
    }
}
