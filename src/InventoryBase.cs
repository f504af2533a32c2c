/*
 * Holds up to 20 items for the local player and exposes that inventory through the static
 * Instance. Add and Remove change the list and then invoke UpdateUI on this object's UIBase, which
 * InventoryUI subscribes to in order to redraw its slots.
 */
using BattleRoyale.Player;
using System.Collections.Generic;
using UnityEngine;

public class InventoryBase : MonoBehaviour
{
    public static InventoryBase Instance { get; protected set; }
    public List<Item> Items = new List<Item>();
    readonly int Space = 20;

    void Start()
    {
        PlayerBase _player = GetComponent<PlayerBase>();
        // A remote player's copy never becomes Instance. An object without PlayerBase can still
        // claim it.
        if (_player != null && !_player.isLocalPlayer)
            return;

        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroy duplicate
            Destroy(this);
            Debug.LogWarning("Hello");
        }
    }

    public bool Add(Item item)
    {
        // Default items are not stored but still count as added. The method returns false only
        // when the list already holds 20 items.
        if (!item.IsDefaultItem)
        {
            if (Items.Count >= Space)
            {
                return false;
            }
            Items.Add(item);

            if (GetComponent<UIBase>().UpdateUI != null)
                GetComponent<UIBase>().UpdateUI();
        }
        return true;
    }

    public void Remove(Item item)
    {
        // List.Remove deletes only the first match and leaves the list unchanged if the item is
        // absent. The UI refreshes either way.
        Items.Remove(item);

        if (GetComponent<UIBase>().UpdateUI != null)
            GetComponent<UIBase>().UpdateUI();
    }
}
