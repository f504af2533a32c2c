/*
 * Keeps a networked player's health, hunger, kills, deaths and dead flag. Damage goes from the
 * owner as a server command, and the server passes it to each client by RPC. Start calls Setup,
 * which records which ActiveComponents were enabled, resets the stats and applies settings from
 * config.cfg. Die turns those components and the child collider off, and a coroutine restores them
 * after three seconds at a network start position. The dead flag and health are changed through
 * the Network-prefixed setters, so SetSyncVar marks the dirty bits that OnSerialize and
 * OnDeserialize read. UIBase reads these values and calls UpdateUI after damage and respawn.
 */
using BattleRoyale.Management;
using BattleRoyale.Player;
using DatabaseControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace BattleRoyale.Player
{
    public class PlayerBase : NetworkBehaviour
    {
        /// <summary>
        /// This is the value health resets to, and UIBase divides by it when filling the health
        /// bar.
        /// </summary>
        public readonly float MaxHealth = 100;
        public readonly float MaxHunger = 100;

        public Behaviour[] ActiveComponents;
        /// <summary>
        /// Runs parallel to ActiveComponents and is filled by Setup. ResetPlayer reads both arrays
        /// by the same index, so Setup must run first.
        /// </summary>
        public bool[] WasEnabled;

        [HideInInspector]
        public string DisplayName;

        [SyncVar]
        public int kills;
        [SyncVar]
        public int deaths;

        [SyncVar]
        public float currentHealth;
        /// <summary>
        /// This value is not synced, so each copy keeps its own. Only the local player's Update
        /// drains it.
        /// </summary>
        public float currentHunger;

        [SyncVar]
        bool _isDead = false;

        private readonly string ClientConfig = "config.cfg";
        /// <summary>
        /// Each read opens config.cfg and parses it again.
        /// </summary>
        public List<Config> Configuration { get { return LoadConfig.ParseConfigurations(LoadConfig.ParseFile(ClientConfig)); } }

        public bool IsDead
        {
            get { return _isDead; }
            // Going through Network_isDead marks dirty bit 1 so the change gets serialized.
            protected set { Network_isDead = value; }
        }

        public void Setup()
        {
            // The enabled states are recorded before ResetPlayer writes them back. Otherwise
            // ResetPlayer would read an array that was never filled.
            WasEnabled = new bool[ActiveComponents.Length];
            for (int i = 0; i < WasEnabled.Length; i++)
            {
                WasEnabled[i] = ActiveComponents[i].enabled;
            }

            ResetPlayer();
            SetConfigProperties();
        }

        void Start()
        {
            Setup();
            // Setup runs on every copy of the player, but only the local player locks the cursor.
            if (!isLocalPlayer) return;

            SetCursor(false);
        }

        void Update()
        {
            if (!isLocalPlayer) return;

            // Decreases player hunger
            currentHunger -= 0.5f * Time.deltaTime;

            if (Input.GetKeyDown(KeyCode.K))
            {
                // Sends damage equal to MaxHealth, which takes a full-health player to 0 and so
                // triggers Die.
                CallCmdTakeDamage(MaxHealth);
            }
        }

        void SetConfigProperties()
        {
            foreach (var config in Configuration)
            {
                SetConfig(config.varName, config.value);
            }
        }

        void SetConfig(string _varName, string _value)
        {
            // FieldOfView must parse as an integer or int.Parse throws. Names that no case matches
            // have no effect.
            switch (_varName)
            {
                case "FieldOfView":
                    Camera.main.fieldOfView = int.Parse(_value);
                    break;
                case "Sensitivity":
                    break;
            }
        }

        public void SetCursor(bool _state)
        {
            // False hides and locks the cursor for play, and true shows and frees it.
            if (_state == false)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else if (_state == true)
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }


        #region Core Behaviours
        /// <summary>
        /// Restores each component's recorded enabled state and re-enables the first child
        /// collider. Health is set through the synced setter so clients receive it, while hunger is
        /// set locally.
        /// </summary>
        void ResetPlayer()
        {
            IsDead = false;

            for (int i = 0; i < ActiveComponents.Length; i++)
            {
                ActiveComponents[i].enabled = WasEnabled[i];
            }

            Collider _col = GetComponentInChildren<Collider>();
            if (_col != null)
                _col.enabled = true;

            NetworkcurrentHealth = MaxHealth;
            currentHunger = MaxHunger;
        }

        [Command]
        public void CmdTakeDamage(float damage)
        {
            // Runs on the server. NaN, infinite and negative amounts are dropped, so a command
            // cannot raise health or turn it into NaN.
            if (float.IsNaN(damage) || float.IsInfinity(damage) || damage < 0f)
                return;

            CallRpcTakeDamage(damage);
        }

        [ClientRpc]
        public void RpcTakeDamage(float damage)
        {
            // A dead player ignores further damage until ResetPlayer clears the flag.
            if (IsDead)
                return;

            NetworkcurrentHealth = currentHealth - damage;
            Debug.Log("Hello");

            if (GetComponent<UIBase>().UpdateUI != null)
                GetComponent<UIBase>().UpdateUI();

            // For example, 30 health minus 50 damage gives -20, which is at or below zero, so the
            // player dies.
            if (currentHealth <= 0)
            {
                Die();
            }
        }

        void Die()
        {
            // The flag is set before anything else, so any RPCs that arrive while the player is
            // dead return early.
            IsDead = true;

            for (int i = 0; i < ActiveComponents.Length; i++)
            {
                ActiveComponents[i].enabled = false;
            }

            Collider col = GetComponentInChildren<Collider>();
            if (col != null)
                col.enabled = false;

            StartCoroutine(Respawn());
        }

        /// <summary>
        /// Waits three seconds, then resets the player and moves it to the position and rotation
        /// that NetworkManager.singleton.GetStartPosition returns. After that it refreshes the UI.
        /// </summary>
        IEnumerator Respawn()
        {
            yield return new WaitForSeconds(3);
            ResetPlayer();
            Transform _StartPoint = NetworkManager.singleton.GetStartPosition();
            transform.position = _StartPoint.position;
            transform.rotation = _StartPoint.rotation;

            if (GetComponent<UIBase>().UpdateUI != null)
                GetComponent<UIBase>().UpdateUI();
        }
        #endregion

        #region Updated UNET
        /// <summary>
        /// Each setter stores its value through SetSyncVar under its own dirty bit: 1 is _isDead, 2
        /// is kills, 4 is deaths and 8 is currentHealth. OnSerialize and OnDeserialize use the same
        /// bits.
        /// </summary>
        public bool Network_isDead { get { return _isDead; } set { SetSyncVar(value, ref _isDead, 1U); } }
        public int Networkkills { get { return kills; } set { SetSyncVar(value, ref kills, 2U); } }
        public int Networkdeaths { get { return deaths; } set { SetSyncVar(value, ref deaths, 4U); } }
        public float NetworkcurrentHealth { get { return currentHealth; } set { SetSyncVar(value, ref currentHealth, 8U); } }

        /// <summary>
        /// This identifier must be the same in CallCmdTakeDamage and in the static constructor's
        /// registration, or the command will not reach its handler.
        /// </summary>
        static int kCmdCmdTakeDamage = -1490709208;
        /// <summary>
        /// Server-side handler that reads the one float the sender wrote and runs the command.
        /// </summary>
        protected static void InvokeCmdCmdTakeDamage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTakeDamage called on client.");
                return;
            }
            ((PlayerBase)obj).CmdTakeDamage(reader.ReadSingle());
        }

        public void CallCmdTakeDamage(float damage)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdTakeDamage called on server.");
                return;
            }
            // On a host, the command runs directly without building a message.
            if (isServer)
            {
                CmdTakeDamage(damage);
                return;
            }
            // The message has two short header values, the packed command identifier, this
            // object's netId and the damage. It is sent on channel 0.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdTakeDamage);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(damage);
            base.SendCommandInternal(networkWriter, 0, "CmdTakeDamage");
        }

        static int kRpcRpcTakeDamage = 668034430;
        protected static void InvokeRpcRpcTakeDamage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcTakeDamage called on server.");
                return;
            }
            ((PlayerBase)obj).RpcTakeDamage(reader.ReadSingle());
        }

        /// <summary>
        /// Server-only. Builds a message in the same layout using the RPC identifier and sends it
        /// for each client to run RpcTakeDamage.
        /// </summary>
        public void CallRpcTakeDamage(float damage)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcTakeDamage called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcTakeDamage);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(damage);
            SendRPCInternal(networkWriter, 0, "RpcTakeDamage");
        }

        /// <summary>
        /// Links both identifiers to their handlers once per type, before any message arrives.
        /// </summary>
        static PlayerBase()
        {
            RegisterCommandDelegate(typeof(PlayerBase), kCmdCmdTakeDamage, new CmdDelegate(InvokeCmdCmdTakeDamage));
            RegisterRpcDelegate(typeof(PlayerBase), kRpcRpcTakeDamage, new CmdDelegate(InvokeRpcRpcTakeDamage));
            NetworkCRC.RegisterBehaviour("PlayerBase", 0);
        }

        private void UNetVersion()
        {

        }

        /// <summary>
        /// A full sync writes all four fields in a fixed order and returns true. A delta writes the
        /// dirty mask once, before the first changed field, and then each changed field in bit
        /// order. Dirty bits 9 (1 and 8), for example, produce the mask, then _isDead, then
        /// currentHealth. If nothing changed, only the mask is written and the method returns
        /// false.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            if (forceAll)
            {
                writer.Write(_isDead);
                writer.WritePackedUInt32((uint)kills);
                writer.WritePackedUInt32((uint)deaths);
                writer.Write(currentHealth);
                return true;
            }
            bool flag = false;
            if ((base.syncVarDirtyBits & 1U) != 0U)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.Write(_isDead);
            }
            if ((base.syncVarDirtyBits & 2U) != 0U)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.WritePackedUInt32((uint)kills);
            }
            if ((base.syncVarDirtyBits & 4U) != 0U)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.WritePackedUInt32((uint)deaths);
            }
            if ((base.syncVarDirtyBits & 8U) != 0U)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.Write(currentHealth);
            }
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            return flag;
        }

        /// <summary>
        /// Reads fields in the same order OnSerialize writes them. The initial state reads all
        /// four, and later updates read the mask first and then only the fields whose bits are set.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                _isDead = reader.ReadBoolean();
                kills = (int)reader.ReadPackedUInt32();
                deaths = (int)reader.ReadPackedUInt32();
                currentHealth = reader.ReadSingle();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                _isDead = reader.ReadBoolean();
            }
            if ((num & 2) != 0)
            {
                kills = (int)reader.ReadPackedUInt32();
            }
            if ((num & 4) != 0)
            {
                deaths = (int)reader.ReadPackedUInt32();
            }
            if ((num & 8) != 0)
            {
                currentHealth = reader.ReadSingle();
            }
        }

        #endregion

    }
}
