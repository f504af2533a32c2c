/*
 * Runs Interact once the player passed to OnInteract is within one unit. The flag is then cleared,
 * so each OnInteract call triggers Interact at most once. Subclasses override Interact.
 */
using BattleRoyale.Player;
using UnityEngine;

public class Interactable : MonoBehaviour {

    PlayerBase Player;
    public bool HasInteracted = false;

	public virtual void Interact()	{   }	

	public void OnInteract(PlayerBase player)
	{
        Player = player;
        HasInteracted = true;
	}

	void Update()
	{
        if (HasInteracted)
        {
            float _dst = Vector3.Distance(Player.transform.position, transform.position);
            if (_dst <= 1f)
            {
                Interact();
                HasInteracted = false;
            }
        }

		
	}
}
