/*
 * Fills the hall-of-fame screen from saved player data, loading the save first if it is not in
 * memory yet, and returns to the main menu on request. The final boss line appears only once
 * unlocked_Presto is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HallOfFameController : MonoBehaviour {

    [SerializeField] private Transform[] personalAdventureRecords;
    [SerializeField] private GameObject score_FinalBoss;

    private void Start() {
        if (GameData.playerData == null) {
            GameData.LoadPlayerData();
        }
        int i = 1;
        foreach (Transform item in personalAdventureRecords) {
            for (int j = 1; j <= 5; j++) {
                // Row i (counted from 1) gets recordsAdventureMode_ToString(i, j) in child j-1 for
                // j from 1 to 5, so every row needs at least five Text children.
                item.GetChild(j - 1).GetComponent<Text>().text = GameData.playerData.recordsAdventureMode_ToString(i, j);
            }
            i++;
        }
        if (GameData.playerData.unlocked_Presto) {
            score_FinalBoss.transform.GetChild(0).GetComponent<Text>().text = GameData.playerData.records_AdventureMode_FinalBoss + "/18 pets saved";
            score_FinalBoss.SetActive(true);
        }
    }

    public void _MainMenu() {
        GameManager.instance.LoadScene("MainMenu");
    }
}
