using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StarPotionButton : ShopItemButton
{

    Image buttonItemImage;

    public override void SetUp(int id, int price, bool freeUnlock)
    {
        button = GetComponent<Button>();

        buttonItemImage = transform.GetChild(1).GetComponent<Image>();
        buttonPriceText = transform.GetChild(2).GetComponent<Text>();

        maxItemLevel = 3;

        //set item price
        this.price = price;

        //set item ID
        this.id = id;

        adsButton.SetActive(freeUnlock);
    }

    public override void BuyItem()
    {
        //if clicking, do nothing
        if (isClicking || GamePlayController.Instance.feedStarPotion) return;

        //check if this button is clicking
        isClicking = true;

        //check if player has enough money
        if (GamePlayController.Instance.money >= price)
        {
            // The flag is set before BoughtItem, so the potion is marked as fed in the same click
            // that spends the money.
            GamePlayController.Instance.feedStarPotion = true;
            GamePlayController.Instance.BoughtItem(price, id);
        }
        else
        {
            NotEnoughMoney();
        }

        //free the button
        EventSystem.current.SetSelectedGameObject(null);
        isClicking = false;
    }
}
