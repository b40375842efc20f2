/*
 * Test menu actions. They load the level select or parameter editor scenes, and set or reset pet
 * unlocks, the Presto unlock and pet upgrades, saving player data after each change.
 */
using UnityEngine;

public class TestingButton : MonoBehaviour {
	public void _SelectLevel(){
		GameManager.instance.LoadScene ("[SelectLevel]");
	}

	public void _ModifyParameter(){
		GameManager.instance.LoadScene ("[ModifyParameter]");
	}

	public void _UnlockPet(){
		// With 19 pets unlocked (more than three), level buttons open pet selection.
		GameData.playerData.unlockedPets = 19;
		GameData.SavePlayerData ();
	}
    public void _UnlockPresto()
    {
        GameData.playerData.unlocked_Presto = true;
        GameData.SavePlayerData();
    }
	public void _ResetUnlockPet(){
		GameData.playerData.unlockedPets = 0;
        GameData.playerData.unlocked_Presto = false;
		GameData.SavePlayerData ();
	}

	public void _UpgradeAllPet(){
		// Only the first five upgrade flags are set, while the reset clears the whole array.
		for (int i=0, max=5; i < max; i++) {
			GameData.playerData.upgradePet [i] = true;
		}
		GameData.SavePlayerData ();
	}
	public void _ResetUpgradePet(){
		for (int i=0, max=GameData.playerData.upgradePet.Length; i < max; i++) {
			GameData.playerData.upgradePet [i] = false;
		}
		GameData.SavePlayerData ();
	}
}
