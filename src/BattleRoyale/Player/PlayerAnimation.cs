/*
 * Sends the local player's movement input to the Animator as smoothed Forward and Strafe values.
 * Remote copies skip Update entirely, and no state is written to the network.
 */
using BattleRoyale.Player;
using UnityEngine;
using UnityEngine.Networking;

namespace BattleRoyale.Player
{
    public class PlayerAnimation : NetworkBehaviour
    {
        Animator R_Animator;
        private readonly float m_Damping = 0.15f;
        private readonly int m_HashForwardPara = Animator.StringToHash("Forward");
        private readonly int m_HashStrafePara = Animator.StringToHash("Strafe");

        void Awake()
        {
            R_Animator = GetComponent<Animator>();
        }

        private void Update()
        {
            if (!isLocalPlayer) return;

            float v = Input.GetAxis("Vertical");
            float h = Input.GetAxis("Horizontal");

            // Vertical input goes in x and horizontal input in y. Normalizing keeps diagonals from
            // going past 1, so (1,1) becomes about (0.707,0.707), and zero input stays at zero.
            Vector2 normInputDir = new Vector2(v, h).normalized;

            // The 0.15 damping time eases the parameter toward its target over several frames
            // instead of snapping to it.
            R_Animator.SetFloat(m_HashForwardPara, normInputDir.x, m_Damping, Time.deltaTime);
            R_Animator.SetFloat(m_HashStrafePara, normInputDir.y, m_Damping, Time.deltaTime);

        }

        #region Updated UNET
        private void UNetVersion()
        {

        }

        /// <summary>
        /// Returning false with nothing written means this behaviour has no state to send.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return false;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        #endregion

    }

}
