using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each successful purchase raises the egg one level. Reaching maxItemLevel ends the level through
/// Win instead of showing a new sprite.
/// </summary>
public class EggButton : ShopItemButton {

    [SerializeField] Sprite[] itemImages;
    Image buttonItemImage;

    int Egglevel;

    float time;

    public override void SetUp(int id, int price, bool freeUnlock)
    {
        button = GetComponent<Button>();

        buttonItemImage = transform.GetChild(1).GetComponent<Image>();
        buttonPriceText = transform.GetChild(2).GetComponent<Text>();

        maxItemLevel = 3;

        //set first level to 0
        Egglevel = 0;

        //set item price
        this.price = price;

        //set item ID
        this.id = id;

        time = 0;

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
            // Egglevel counts purchases from 0. At 3 the egg is finished.
            ++Egglevel;
            GamePlayController.Instance.BoughtItem(price, id);

            if (Egglevel >= maxItemLevel)
            {
                GamePlayController.Instance.Win();
            }
            else
            {
                // Levels 1 and 2 show itemImages[0] and itemImages[1], so the array needs at least
                // two sprites.
                buttonItemImage.sprite = itemImages[Egglevel - 1];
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
