/*
 * Shows one inventory item and lets the player use it, remove it, or drag it out. AddItem and
 * ClearSlot switch the icon and the remove button on and off. Removing, using or dropping an item
 * goes through InventoryBase.Instance.Remove, which fires UpdateUI so InventoryUI rebinds all
 * slots. Dragging moves the icon with the mouse and puts it back at its saved local position
 * afterward.
 */
using BattleRoyale.Management;
using BattleRoyale.Player;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Item item;
    public Image icon;
    public Button RemoveButton;

    Vector3 Origin;

    public void AddItem(Item newItem)
    {
        item = newItem;

        // newItem must not be null, because its icon is read here.
        icon.sprite = item.icon;
        icon.enabled = true;
        RemoveButton.interactable = true;
    }

    public void ClearSlot()
    {
        item = null;
        icon.sprite = null;
        icon.enabled = false;
        RemoveButton.interactable = false;
    }

    public void OnRemoveButton()
    {
        InventoryBase.Instance.Remove(item);
    }

    public void UseItem()
    {
        // Only a consumable item is used. It adds its nourishment to hunger first, and only then
        // is it removed and the slot cleared.
        if (item != null && item.IsConsumable)
        {
            item.ConsumeItem();
            InventoryBase.Instance.Remove(item);
            ClearSlot();
        }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        Origin = icon.transform.localPosition;
        // Turning off raycastTarget stops the dragged icon from catching pointer raycasts until
        // OnEndDrag turns it back on.
        icon.raycastTarget = false;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        icon.transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        icon.transform.localPosition = Origin;

        // Dropping the icon outside the ItemsParent rectangle removes the item from the inventory.
        if (!RectTransformUtility.RectangleContainsScreenPoint(Singleton<InventoryUI>.Instance.ItemsParent.GetComponent<RectTransform>(), Input.mousePosition))
        {
            InventoryBase.Instance.Remove(item);
            ClearSlot();
        }

        icon.raycastTarget = true;
    }
}
