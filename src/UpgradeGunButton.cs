/*
 * Gun upgrade button whose level runs from 0 to a cap of 10. Levels up to 5 are bought with money;
 * from level 5 on, BuyItem calls ShowAds, and each WatchedAds call adds one level. Every upgrade
 * goes through UpgrageGun, which passes the new level to the gameplay controller; reaching the cap
 * disables the button with "Max".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeGunButton : ShopItemButton
{
    [SerializeField] Sprite[] itemImages;

    Image buttonItemImage;

    int bulletLevel;

    public override void SetUp(int id, int price, bool freeUnlock)
    {
        button = GetComponent<Button>();

        buttonItemImage = transform.GetChild(1).GetComponent<Image>();
        buttonPriceText = transform.GetChild(2).GetComponent<Text>();

        maxItemLevel = 10;

        bulletLevel = 0;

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

        //check if player needs to watch ads for the next level
        if (bulletLevel >= 5)
        {
            ShowAds();
        }
        else
        {
            //check if player has enough money
            if (GamePlayController.Instance.money >= price)
            {
                UpgrageGun();

                //reduce money
                GamePlayController.Instance.BoughtItem(price, id);

                //Check if bullet reach the limited level
                if (bulletLevel >= maxItemLevel)
                {
                    MaxItemLevel();
                }
                else
                {
                    //check if players reach the ads level
                    if (bulletLevel == 5)
                    {
                        // From level 5 every further level comes from ads, so buying from level 4
                        // to 5 switches the label to "Watch ads".
                        ChangeButtonPriceText("Watch ads");
                    }

                    // Below the cap the new level runs from 1 to 9, so itemImages needs at least
                    // ten sprites.
                    buttonItemImage.sprite = itemImages[bulletLevel];
                }
            }
            else
            {
                NotEnoughMoney();
            }
        }

        //free the button
        EventSystem.current.SetSelectedGameObject(null);
        isClicking = false;
    }

    void UpgrageGun()
    {
        ++bulletLevel;
        GamePlayController.Instance.BulletLevelUp(bulletLevel);
    }

    public override void WatchedAds()
    {
        // At level 5 or above a watched ad grants one level; below that, it only unlocks the
        // button through the base method.
        if (bulletLevel >= 5)
        {
            UpgrageGun();

            //Check if bullet reach the limited level
            if (bulletLevel >= maxItemLevel)
            {
                MaxItemLevel();
            }
            else
            {
                buttonItemImage.sprite = itemImages[bulletLevel];
            }
        }
        else
        {
            base.WatchedAds();
        }
    }

    public override void DelayAfterWatchedAds(float delayTime)
    {
        // From level 5 the ads are shown through this button itself, so the cooldown disables this
        // button rather than the separate ads button.
        if (bulletLevel >= 5)
        {
            StartCoroutine(DisableGunButtonTemporarily(delayTime));
        }
        else
        {
            base.DelayAfterWatchedAds(delayTime);
        }
        
    }

    IEnumerator DisableGunButtonTemporarily(float delayTime)
    {
        Button button = gameObject.GetComponent<Button>();
        button.interactable = false;
        yield return new WaitForSeconds(delayTime);

        // If the level reached the cap during the wait, the button stays disabled, which keeps the
        // "Max" state.
        if (bulletLevel < maxItemLevel)
        {
            button.interactable = true;
        }
    }

    public override void UnlockItem()
    {
        if (button.interactable) return;

        GameData.levelData.unlockCondition[id] = null;

        if (adsButton.activeInHierarchy)
        {
            adsButton.SetActive(false);
        }

        button.interactable = true;
        // Unlike the base method, this restores the label that fits the current phase, not always
        // the price.
        if (bulletLevel < 5)
        {
            ChangeButtonPriceText("$" + price);
        }
        else
        {
            ChangeButtonPriceText("Watch ads");
        }
        button.gameObject.GetComponent<Animator>().SetTrigger("Unlock");
        EventSystem.current.SetSelectedGameObject(null);
    }
}
