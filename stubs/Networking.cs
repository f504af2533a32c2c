// A stand-in for Unity's UNET networking: a listen server, its server and local client in one process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Networking
{
    public class SyncVarAttribute : Attribute { }
    public class CommandAttribute : Attribute { }
    public class ClientRpcAttribute : Attribute { }

    public static class NetworkServer { public static bool active; }
    public static class NetworkClient { public static bool active; }

    public static class NetworkCRC
    {
        static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();
        public static void RegisterBehaviour(string name, int channel) { scripts[name] = channel; }
    }

    public struct NetworkInstanceId
    {
        public readonly uint Value;
        public NetworkInstanceId(uint value) { Value = value; }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        static uint lastId;
        /// <summary>
        /// Ids come from a static counter when the component is created; UNET assigns netId when
        /// the object is spawned.
        /// </summary>
        public readonly NetworkInstanceId netId = new NetworkInstanceId(++lastId);
        // Set by the host on the player object it spawns for its local client.
        public bool isLocalPlayer;
    }

    public class NetworkWriter : BinaryWriter
    {
        public NetworkWriter() : base(new MemoryStream()) { }

        /// <summary>
        /// Written with .NET's 7-bit encoding, not UNET's own packed format, so the bytes match
        /// only this stub's reader.
        /// </summary>
        public void WritePackedUInt32(uint value) { Write7BitEncodedInt((int)value); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }
        public void Write(Color value) { Write(value.r); Write(value.g); Write(value.b); Write(value.a); }
        public byte[] ToArray() { Flush(); return ((MemoryStream)BaseStream).ToArray(); }
    }

    public class NetworkReader : BinaryReader
    {
        public NetworkReader(byte[] buffer) : base(new MemoryStream(buffer)) { }

        public uint ReadPackedUInt32() { return (uint)Read7BitEncodedInt(); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }
        public Color ReadColor() { return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
        static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> invokers = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

        public bool isLocalPlayer { get { NetworkIdentity identity = GetComponent<NetworkIdentity>(); return identity != null && identity.isLocalPlayer; } }
        public bool isServer { get { return NetworkServer.active; } }
        public uint syncVarDirtyBits { get; private set; }

        public void ClearAllDirtyBits() { syncVarDirtyBits = 0; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue)) syncVarDirtyBits |= dirtyBit;
            fieldValue = value;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { invokers[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }
        protected static void RegisterRpcDelegate(Type invokeClass, int rpcHash, CmdDelegate func) { invokers[rpcHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func); }

        /// <summary>
        /// Delivered at once within this process, with channelId and the name ignored; UNET sends
        /// the message over the network instead.
        /// </summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName) { Deliver(writer); }
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName) { Deliver(writer); }

        // Reads the message header (size, message type, hash, netId) and runs the registered invoker on its target.
        static void Deliver(NetworkWriter writer)
        {
            NetworkReader reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            KeyValuePair<Type, CmdDelegate> invoker = invokers[(int)reader.ReadPackedUInt32()];
            uint netId = reader.ReadNetworkId().Value;
            NetworkIdentity target = Host.all.OfType<NetworkIdentity>().First(i => i.netId.Value == netId);
            invoker.Value((NetworkBehaviour)target.gameObject.components.First(invoker.Key.IsInstanceOfType), reader);
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkStartPosition : MonoBehaviour { }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        int nextStart;

        public void StartHost()
        {
            singleton = this;
            NetworkServer.active = NetworkClient.active = true;
        }

        public Transform GetStartPosition()
        {
            Transform[] starts = Host.all.OfType<NetworkStartPosition>().Select(s => s.transform).ToArray();
            return starts.Length == 0 ? null : starts[nextStart++ % starts.Length];
        }
    }
}
