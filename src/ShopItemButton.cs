/*
 * Base for shop item buttons. Subclasses set the button, price label, price, id and level cap in
 * SetUp, and handle purchases in BuyItem. This class locks and unlocks the item, updates the price
 * label, runs a timed cooldown on the ads button, and by default treats a watched ad as an unlock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class ShopItemButton : MonoBehaviour
{
    
    protected Button button;

    [SerializeField] protected GameObject adsButton;

    protected Text buttonPriceText;

    protected int maxItemLevel;

    //item price
    protected int price;

    //item ID
    protected int id;

    //for checking
    protected bool isClicking;

    /// <summary>
    /// The lock, unlock and label methods use button and buttonPriceText, which subclasses assign
    /// in SetUp, so SetUp must run first.
    /// </summary>
    public abstract void SetUp(int id, int price, bool freeUnlock);

    public abstract void BuyItem();

    protected void ChangeButtonPriceText(string newText)
    {
        buttonPriceText.text = newText;
    }

    protected void MaxItemLevel()
    {
        button.interactable = false;
        ChangeButtonPriceText("Max");
    }

    public virtual void UnlockItem()
    {
        // An unlocked button is left alone, so a repeated call neither clears the unlock condition
        // again nor replays the animation.
        if (button.interactable) return;

        GameData.levelData.unlockCondition[id] = null;

        if (adsButton.activeInHierarchy)
        {
            adsButton.SetActive(false);
        }

        button.interactable = true;
        ChangeButtonPriceText("$" + price);
        button.gameObject.GetComponent<Animator>().SetTrigger("Unlock");
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void RelockItem(bool freeUnlock)
    {
        // An already locked button is left as it is; otherwise the ads button is shown only when
        // freeUnlock is true.
        if (!button.interactable) return;

        if (freeUnlock)
        {
            adsButton.SetActive(true);
        }

        button.interactable = false;
        ChangeButtonPriceText(string.Empty);
    }

    public void ShowAds()
    {
        GamePlayController.Instance._ShowAds(id);
    }

    public virtual void DelayAfterWatchedAds(float delayTime)
    {
        if (adsButton == null || !adsButton.activeInHierarchy) return;

        StartCoroutine(DisableAdsButtonTemporarily(delayTime));
    }

    /// <summary>
    /// Disables the ads button's first child for delayTime seconds while its slider drains from 1
    /// to 0; with a delayTime of 2, the slider reads 0.5 after one second.
    /// </summary>
    IEnumerator DisableAdsButtonTemporarily(float delayTime)
    {
        Button button = adsButton.transform.GetChild(0).GetComponent<Button>();
        Slider slider = adsButton.transform.GetChild(0).GetChild(1).GetComponent<Slider>();

        button.interactable = false;

        slider.value = 1;
        float time = 0;

        while (time < delayTime)
        {
            time += Time.deltaTime;
            slider.value = 1 - time / delayTime;
            yield return null;
        }

        slider.value = 0;
        button.interactable = true;
    }

    public virtual void WatchedAds()
    {
        UnlockItem();
    }

    protected void NotEnoughMoney()
    {
        GamePlayController.Instance.NotEnoughMoney();
    }
}
