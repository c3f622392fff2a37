// Stand-in for Netcode for GameObjects 1.x, Unity Transport and Unity.Collections: this process is the server too.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }
        public NetworkManager() => Singleton = this;

        public NetworkConfig NetworkConfig = new();
        public Action<ConnectionApprovalRequest, ConnectionApprovalResponse> ConnectionApprovalCallback { get; set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public bool StartServer() => Launch(true, false);
        public bool StartHost() => Launch(true, true);
        public bool StartClient() => Launch(false, true);

        bool Launch(bool server, bool client)
        {
            if (IsServer || IsClient)
                return false;
            IsServer = server;
            Debug.Log($"[Netcode] {(server ? "Listening" : "Connecting")} on {NetworkConfig.NetworkTransport}");
            if (!client)
                return true;

            var response = new ConnectionApprovalResponse();
            if (ConnectionApprovalCallback == null)
                response.Approved = response.CreatePlayerObject = true;
            else
                ConnectionApprovalCallback(new ConnectionApprovalRequest(), response);
            IsClient = response.Approved;
            Debug.Log($"[Netcode] Client {(response.Approved ? "approved" : "refused")}");
            if (response.Approved && response.CreatePlayerObject)
            {
                var player = Instantiate(NetworkConfig.PlayerPrefab);
                player.transform.position = response.Position ?? player.transform.position;
                player.transform.rotation = response.Rotation ?? player.transform.rotation;
                Debug.Log($"[Netcode] Spawned {player.name} at {player.transform.position}");
                foreach (var behaviour in player._components.OfType<NetworkBehaviour>())
                {
                    behaviour.IsOwner = true;
                    behaviour.OnNetworkSpawn();
                }
            }
            return true;
        }

        public struct ConnectionApprovalRequest { }

        public class ConnectionApprovalResponse
        {
            public bool Approved;
            public bool CreatePlayerObject;
            public Vector3? Position;
            public Quaternion? Rotation;
        }
    }

    public class NetworkConfig
    {
        public NetworkTransport NetworkTransport;
        public GameObject PlayerPrefab;
    }

    public abstract class NetworkTransport : MonoBehaviour { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsOwner { get; internal set; }
        public virtual void OnNetworkSpawn() { }
    }

    public enum NetworkVariableReadPermission { Everyone, Owner }
    public enum NetworkVariableWritePermission { Server, Owner }

    public class NetworkVariable<T>
    {
        T _value;
        public Action<T, T> OnValueChanged;

        /// <summary>
        /// Read and write permissions are ignored here, whereas Netcode enforces the write
        /// permission when Value is set.
        /// </summary>
        public NetworkVariable(T value, NetworkVariableReadPermission readPerm, NetworkVariableWritePermission writePerm) =>
            _value = value;

        public T Value
        {
            get => _value;
            set
            {
                var previous = _value;
                _value = value;
                if (!Equals(previous, value))
                    OnValueChanged?.Invoke(previous, value);
            }
        }
    }

    public class ServerRpcAttribute : Attribute { }
    public class ClientRpcAttribute : Attribute { }

    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    public interface IReaderWriter
    {
        void SerializeValue<TValue>(ref TValue value) where TValue : unmanaged;
    }

    public class BufferSerializerWriter : IReaderWriter
    {
        readonly MemoryStream _buffer = new();
        public void SerializeValue<TValue>(ref TValue value) where TValue : unmanaged =>
            _buffer.Write(MemoryMarshal.AsBytes(MemoryMarshal.CreateReadOnlySpan(ref value, 1)));
        public byte[] ToArray() => _buffer.ToArray();
    }

    public class BufferSerializerReader : IReaderWriter
    {
        readonly MemoryStream _buffer;
        public BufferSerializerReader(byte[] buffer) => _buffer = new(buffer);
        public void SerializeValue<TValue>(ref TValue value) where TValue : unmanaged =>
            _buffer.ReadExactly(MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref value, 1)));
    }

    public struct BufferSerializer<T> where T : IReaderWriter
    {
        readonly T _readerWriter;
        public BufferSerializer(T readerWriter) => _readerWriter = readerWriter;
        public void SerializeValue<TValue>(ref TValue value) where TValue : unmanaged => _readerWriter.SerializeValue(ref value);
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        protected virtual bool OnIsServerAuthoritative() => true;
        public bool IsServerAuthoritative() => OnIsServerAuthoritative();
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : NetworkTransport
    {
        public ConnectionAddressData ConnectionData;

        public void SetConnectionData(string ipv4Address, ushort port)
        {
            ConnectionData.Address = ipv4Address;
            ConnectionData.Port = port;
        }

        public override string ToString() => ConnectionData.Address == null ? "" : $"{ConnectionData.Address}:{ConnectionData.Port}";

        public struct ConnectionAddressData
        {
            public string Address;
            public ushort Port;
        }
    }
}

namespace Unity.Collections
{
    /// <summary>
    /// Holds a string of any length here, while the real type has room for only 61 UTF-8 bytes.
    /// </summary>
    public record struct FixedString64Bytes(string Value)
    {
        public static implicit operator FixedString64Bytes(string value) => new(value);
        public override string ToString() => Value ?? "";
    }
}
