/*
 * Level button. Tank -1 returns to the main menu. Any other tank and level are saved, the Hatching
 * preference is reset to 0, and the matching scene is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonSelectLevel : MonoBehaviour {
	[SerializeField]
	private int tank;
	[SerializeField]
	private int level;

	public void _PlayButton(){
		if (tank ==-1) {
			GameManager.instance.LoadScene ("MainMenu");
			return;
		}
		GameData.playerData.currentTank = tank;
		GameData.playerData.currentLevel = level;
		GameData.SavePlayerData ();
		PlayerPrefs.SetInt ("Hatching", 0);
		// Level 6 of any tank loads the bonus round, and tank 4 level 7 loads the final boss.
		// Otherwise, more than three unlocked pets go to pet selection. With three or fewer, the
		// first unlocked pets are picked in the order Stinky, Niko, Itchy, so 2 unlocked gives
		// Stinky and Niko.
		if (GameData.playerData.currentLevel == 6) {
			GameManager.instance.LoadScene ("BonusRound");
		} else if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel==7) {
			GameManager.instance.LoadScene ("Gameplay_FinalBoss");
		} else if (GameData.playerData.unlockedPets > 3) {
			GameManager.instance.LoadScene ("PetSelect");
		} else{
			GameData.selectedPets = new List<PetName> ();
			if (GameData.playerData.unlockedPets > 0)
				GameData.selectedPets.Add (PetName.Stinky);
			if (GameData.playerData.unlockedPets > 1)
				GameData.selectedPets.Add (PetName.Niko);
			if (GameData.playerData.unlockedPets > 2)
				GameData.selectedPets.Add (PetName.Itchy);
			GameManager.instance.LoadScene ("GamePlay");
		}
	}
}
