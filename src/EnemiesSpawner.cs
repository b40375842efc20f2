using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Testing;

/// <summary>
/// Brings the level's waves of aliens, one after each wait; GamePlayController.ChangeMode schedules
/// the next wave when a battle ends. After the last wave the level goes on in peace.
/// </summary>
public class EnemiesSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject[] enemyPrefabs;              // indexed by EnemyName
	[SerializeField]
	private float delaySpawnTime = 60f;
	private int currentWave;

	private void Start()
	{
		StartCoroutine(_DeplayForSpawnEnemies());
	}

	public IEnumerator _DeplayForSpawnEnemies()
	{
		if (currentWave >= GameData.levelData.levelEnemies.Count)
			yield break;
		// The final boss comes at once; the one frame lets the controller's Start set up the music.
		bool finalBoss = GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7;
		yield return finalBoss ? null : new WaitForSeconds(delaySpawnTime);
		SpawnWave(GameData.levelData.levelEnemies[currentWave++]);
	}

	private void SpawnWave(List<int> wave)
	{
		GamePlayController controller = GamePlayController.Instance;
		TestingData testingData = new TestingData();
		bool hasGus = false;
		foreach (int alien in wave)
		{
			Vector3 pos = new Vector3(Random.Range(controller.tank_minX, controller.tank_maxX), Random.Range(controller.tank_minY, controller.tank_maxY), 0);
			GameObject enemy = Instantiate(enemyPrefabs[alien], pos, Quaternion.identity, controller._Enemies);
			// Parameters saved on the developer screen replace the prefab's; Sylvester's by its form.
			float[] parameter = alien == (int)EnemyName.Sylvester
				? testingData.GetParameter_Sylvester(enemy.GetComponent<Sylvester>().level)
				: testingData.GetParameter((EnemyName)alien);
			if (parameter != null)
				enemy.GetComponent<Enemies>().SetParameter(parameter);
			hasGus |= alien == (int)EnemyName.Gus;
		}
		controller.ChangeMode(Mode.Battle, hasGus);
	}
}
