/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace BattleRoyale.Management
{
    public class GameManager : MonoBehaviour
    {
    }
}
