/*
 * Network messages for tick-stamped movement: InputPayload carries one tick's move input and
 * camera yaw, and StatePayload carries the position and rotation for a tick.
 */
using Unity.Netcode;
using UnityEngine;

namespace valbedex
{
    public struct InputPayload : INetworkSerializable
    {
        public int Tick;

        public Vector2 Move;

        public float Euler;

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            // The same method both writes and reads, so this field order is the wire layout and
            // must match on every peer.
            serializer.SerializeValue(ref Tick);
            serializer.SerializeValue(ref Move);
            serializer.SerializeValue(ref Euler);
        }
    }

    public struct StatePayload : INetworkSerializable
    {
        public int Tick;

        public Vector3 Position;
        public Quaternion Rotation;

        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref Tick);
            serializer.SerializeValue(ref Position);
            serializer.SerializeValue(ref Rotation);
        }
    }
}
