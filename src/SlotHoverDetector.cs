/*
 * Forwards pointer hover over this slot, with its slotIndex, to the ItemList on the "List" object,
 * but only while the inventory is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlotHoverDetector : MonoBehaviour, IPointerEnterHandler
{
    public int slotIndex;
    ItemList itemList;

    void Start()
    {
        itemList = GameObject.Find("List").GetComponent<ItemList>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(itemList != null && itemList.IsInventoryOpen())
        {
            itemList.OnSlotHover(slotIndex);
        }
    }
}
