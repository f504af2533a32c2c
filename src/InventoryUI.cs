using BattleRoyale.Player;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryUI : Singleton<InventoryUI> {

    public Transform ItemsParent;
    [HideInInspector]
    public InventorySlot[] Slots;

	InventoryBase InventoryBse;

	void Start()
	{
		InventoryBse = InventoryBase.Instance;

        Slots = ItemsParent.GetComponentsInChildren<InventorySlot>();

        StartCoroutine(AttachDelegates());
	}

    IEnumerator AttachDelegates()
    {
        yield return new WaitUntil(() => (InventoryBse = InventoryBase.Instance) != null);
        InventoryBse.GetComponent<UIBase>().UpdateUI += UpdateInventoryUI;
    }

    void UpdateInventoryUI()
    {
        for (int i = 0; i < Slots.Length; i++)
        {
            if (i < InventoryBse.Items.Count)
            {
                Slots[i].AddItem(InventoryBse.Items[i]);
            }
            else
            {
                Slots[i].ClearSlot();
            }
        }
    }


}
