/*
 * Tank buttons on the main menu, where the tank value sets each button's role in Start. 0 is a
 * continue button labelled with the saved progress. 5 is shown only when Presto is unlocked. Other
 * tanks are enabled once unlocked. Clicks are passed to the MainMenuController on the
 * GameMenuController object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectTank : MonoBehaviour
{
	public int tank;

	private void Start(){
		// Tank -1 leaves the button exactly as set in the scene.
		if (tank == -1)
			return;
		if (tank == 0) {
			gameObject.GetComponent<Button> ().interactable = true;
			if (GameData.playerData.currentLevel == 6) {

				// The continue label follows the same rules that ButtonSelectLevel uses to pick
				// the bonus and final boss scenes.
				transform.GetChild (0).GetComponent<Text> ().text = "Bonus tank " + (GameData.playerData.currentTank);
			} else if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7) {
				transform.GetChild (0).GetComponent<Text> ().text = "Final boss";
			} else {
				transform.GetChild (0).GetComponent<Text> ().text = "Continue " + GameData.playerData.currentTank + "-" + GameData.playerData.currentLevel;
			}
		}
		else if (tank == 5) {
			if (GameData.playerData.unlocked_Presto) {
				gameObject.GetComponent<Button> ().interactable = true;
			} else {
				// Hides the whole parent, not just the button.
				transform.parent.gameObject.SetActive (false);	
			}
		}
		else if (tank ==1 || GameData.playerData.unlockedTank >= tank) {
			gameObject.GetComponent<Button> ().interactable = true;
		} else {
			gameObject.GetComponent<Button> ().interactable = false;
		}
	}

	public void _ConfirmSelectTank(){
		// Choosing the saved tank while still on its first level starts play at once. Any other
		// choice opens the confirmation panel for this tank.
		if (GameData.playerData.currentTank == tank && GameData.playerData.currentLevel == 1) {
			GameObject.Find ("GameMenuController").GetComponent<MainMenuController> ()._PlayButton ();
		} else {
			GameObject.Find ("GameMenuController").GetComponent<MainMenuController> ()._ShowConfirmSelectTankPanel (tank);
		}
	}

	public void _PlayButton(){
		// Tank 0 (continue) and -1 keep the saved tank and level. A real tank restarts at its
		// level 1.
		if (tank > 0) {
			GameData.playerData.currentTank = tank;
			GameData.playerData.currentLevel = 1;
			GameData.SavePlayerData ();
		}
		GameObject.Find ("GameMenuController").GetComponent<MainMenuController> ()._PlayButton ();
	}
}
