using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FoodQuantityButton : ShopItemButton
{
    Text buttonItemImage;

    public override void SetUp(int id, int price, bool freeUnlock)
    {
        button = GetComponent<Button>();

        buttonItemImage = transform.GetChild(1).GetComponent<Text>();
        buttonPriceText = transform.GetChild(2).GetComponent<Text>();

        //The max level of Food shop is 10
        maxItemLevel = 9;

        //set item price
        this.price = price;

        //set item ID
        this.id = id;

        // The label shows the amount after the next purchase. With foodLimited 2 it reads "x3".
        buttonItemImage.text = "x" + (GamePlayController.Instance.foodLimited + 1);

        adsButton.SetActive(freeUnlock);
    }

    public override void BuyItem()
    {
        //if clicking, do nothing
        if (isClicking) return;

        //check if this button is clicking
        isClicking = true;

        //check if player has enough money
        if (GamePlayController.Instance.money >= price)
        {
            ++GamePlayController.Instance.foodLimited;

            //reduce money
            GamePlayController.Instance.BoughtItem(price, id);

            if (GamePlayController.Instance.foodLimited >= maxItemLevel)
            {
                MaxItemLevel();
                // This clamps foodLimited so it stays at 9 even if it was already above that
                // before this purchase.
                GamePlayController.Instance.foodLimited = maxItemLevel;
            }
            else
            {
                buttonItemImage.text = "x" + (GamePlayController.Instance.foodLimited + 1);
            }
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
