/*
 * Shop button that calls ShowAds instead of charging money. WatchedAds then passes the amount
 * given to SetUp(int) to MoneyChanged. The override of SetUp is empty, so id and price come only
 * from SetUp(int).
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeMoneyButton : ShopItemButton
{
	public override void SetUp (int id, int price, bool freeUnlock)
	{
		
	}

	public void SetUp (int money)
	{
		id = 7;
		transform.GetChild (0).GetComponent<Text> ().text = "Watch Ads to get $" + money;
		price = money;
	}

	public override void BuyItem ()
	{
		if (isClicking)
			return;
		isClicking = true;
		ShowAds ();
		isClicking = false;
	}

	public override void WatchedAds ()
	{
		GamePlayController.Instance.MoneyChanged (price);
	}
}
