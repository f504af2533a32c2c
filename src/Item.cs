/*
 * Inventory item asset created from the Inventory/Item menu. ConsumeItem adds Nourishment to the
 * hunger of the PlayerBase on the inventory's object, but only for consumable items.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Inventory/Item") ]

public class Item : ScriptableObject {

    new public string name = "New Item";
    public Sprite icon = null;

    public bool IsDefaultItem = false;
    public bool IsConsumable = false;

    public float Nourishment = 0f;

    public void ConsumeItem()
    {
        if(IsConsumable)
        {
            InventoryBase.Instance.GetComponent<BattleRoyale.Player.PlayerBase>().currentHunger += Nourishment;
        }
    }
}
