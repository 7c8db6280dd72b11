/*
 * Keeps a Text showing the count of one inventory item. It updates whenever the buffer event given
 * to Initial carries that item. On an interface reset it reads the item from the inventory in
 * online mode and shows "-" otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using GalbeVia.Net.Model;

public class IndicatorItem : UIController
{
    private int idTargetItem;
    private GameObject indicatorGO;

    public void Initial(ref IBuffer buffer, ref GameObject indicatorGO, int idTargetItem, keyEvents paramsTCOUpdateItem)
    {
        this.indicatorGO = indicatorGO;
        this.idTargetItem = idTargetItem;
        buffer.Subscribe(paramsTCOUpdateItem, new MethodContainer(on_UpdateIndicator));

        indicatorGO.GetComponent<Text>().text = "0";
        //Визуализация покупки предмета !только для онлайна!
        GamePlayState.bufferState.Subscribe(keyEvents.on_GamePlay_View_ResetInterface,new MethodContainer( (object data) =>
        {
            // The game mode is checked each time the reset fires, not once at subscription.
            if (GameManager.DataChannel.CurrentTypeGameMode == TypeGameMode.Online)
            {
                Item item = GalbeVia.Net.Model.Inventory.GetInstance().GetItem(this.idTargetItem);
                on_UpdateIndicator(item);
            }
            else
            {
                this.indicatorGO.GetComponent<Text>().text = "-";
            }
        }));

    }

    private void on_UpdateIndicator(object value)
    {
        Item item = value as Item;
        // The value is treated as an Item, and updates for other item ids leave the text
        // unchanged.
        if (item.ItemId == idTargetItem)
        {
            int count = item.Count;
            indicatorGO.GetComponent<Text>().text = count.ToString();
        }
    }
}
