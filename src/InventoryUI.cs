/*
 * Mirrors InventoryBase's items into the InventorySlot children of ItemsParent. Start collects the
 * slots, then a coroutine waits until InventoryBase.Instance exists before subscribing
 * UpdateInventoryUI to that object's UIBase.UpdateUI.
 */
using BattleRoyale.Player;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryUI : Singleton<InventoryUI> {

    public Transform ItemsParent;
    [HideInInspector]
    public InventorySlot[] Slots;

	InventoryBase Inventory;

	void Start()
	{
		Inventory = InventoryBase.Instance;

        Slots = ItemsParent.GetComponentsInChildren<InventorySlot>();

        StartCoroutine(AttachDelegates());
	}

    IEnumerator AttachDelegates()
    {
        // The assignment inside the condition both checks and stores Instance each frame until it
        // is set.
        yield return new WaitUntil(() => (Inventory = InventoryBase.Instance) != null);
        Inventory.GetComponent<UIBase>().UpdateUI += UpdateInventoryUI;
    }

    void UpdateInventoryUI()
    {
        // Slot i shows item i, and slots past the item count are cleared. With 3 items and 20
        // slots, slots 0 to 2 are filled and 3 to 19 are emptied.
        for (int i = 0; i < Slots.Length; i++)
        {
            if (i < Inventory.Items.Count)
            {
                Slots[i].AddItem(Inventory.Items[i]);
            }
            else
            {
                Slots[i].ClearSlot();
            }
        }
    }


}
