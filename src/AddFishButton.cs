/*
 * Shop button that adds its configured fish prefab when the player can afford it, and otherwise
 * reports too little money. SetUp must run first, because it fills in the button, price text,
 * price and id that BuyItem uses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AddFishButton : ShopItemButton
{
	[SerializeField]
	private GameObject fish;

	public override void SetUp (int id, int price, bool freeUnlock)
	{
		button = GetComponent<Button> ();
		buttonPriceText = transform.GetChild (2).GetComponent<Text> ();
		this.price = price;
		this.id = id;
		adsButton.SetActive (freeUnlock);
	}

	public override void BuyItem ()
	{
		// The isClicking flag makes a click that arrives while a purchase is running do nothing.
		if (isClicking)
			return;
		isClicking = true;
		if (GamePlayController.Instance.money >= price) {
			GamePlayController.Instance.BoughtItem (price, id);
			GamePlayController.Instance.AddFish (fish);
		} else {
			NotEnoughMoney ();
		}
		// Clearing the selection stops the button staying highlighted after the click.
		EventSystem.current.SetSelectedGameObject (null);
		isClicking = false;
	}
}
