using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FoodQualityButton : ShopItemButton
{
    [SerializeField] Sprite Foodlv3;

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
        if (isClicking) return;

        //check if this button is clicking
        isClicking = true;

        //check if player has enough money
        if (GamePlayController.Instance.money >= price)
        {
            // The level lives on GamePlayController.foodLv, where gameplay reads it, and it is
            // raised before the money is taken.
            ++GamePlayController.Instance.foodLv;

            //reduce money
            GamePlayController.Instance.BoughtItem(price, id);

            // At level 3 the button is disabled and shows "Max". Below that, every purchase shows
            // the same Foodlv3 sprite.
            if (GamePlayController.Instance.foodLv >= maxItemLevel)
            {
                MaxItemLevel();
            }
            else
            {
                buttonItemImage.sprite = Foodlv3;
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
