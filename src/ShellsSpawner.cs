/*
 * StartGame records the spawn area and turns appearProportion into running totals. It then starts
 * a coroutine chain that spawns a weighted random shell prefab under "Shells", at a random x on
 * the top edge and with a random falling speed, every timeDeplay seconds until stop is set.
 */
using UnityEngine;
using System.Collections;

public class ShellsSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject[] shellPrefabs;
    [SerializeField]
    private int[] appearProportion;
    private int[] limit;
    private int shellPrefabsLength;
    [SerializeField]
    private float timeDeplay;
    [SerializeField]
    private float fallingSpeed_min;
    [SerializeField]
    private float fallingSpeed_max;

    private float MinX;
    private float MaxX;
    private float MaxY;

    [HideInInspector]
    public bool stop;

    private Transform shells;

    public void StartGame(float MinX, float MaxX, float MaxY)
    {
        this.MinX = MinX;
        this.MaxX = MaxX;
        this.MaxY = MaxY;

        shells = GameObject.Find("Shells").transform;

        int sum = 0;

        shellPrefabsLength = shellPrefabs.Length;

        limit = new int[shellPrefabsLength];

        // limit holds running totals: proportions 5, 3 and 2 give 5, 8 and 10. appearProportion
        // needs at least as many entries as shellPrefabs.
        for (int i = 0; i < shellPrefabsLength; i++)
        {
            sum += appearProportion[i];
            limit[i] = sum;
        }
        StartCoroutine(_DeplayForSpawnShells());
    }

    public IEnumerator _DeplayForSpawnShells()
    {
        // A shell spawns before each wait, and setting stop ends the chain at its next run.
        if (!stop)
        {
            Vector3 pos = new Vector3(Random.Range(MinX, MaxX), MaxY, 0);
            GameObject newShell = Instantiate(RandomShell(), pos, Quaternion.identity, shells);
            newShell.GetComponent<Shell>().speed = Random.Range(fallingSpeed_min, fallingSpeed_max);
            yield return new WaitForSeconds(timeDeplay);
            StartCoroutine(_DeplayForSpawnShells());
        }
    }

    private GameObject RandomShell()
    {
        // The roll falls in [0, total) and picks the first prefab whose total exceeds it. With
        // totals 5, 8 and 10, rolls 0 to 4 pick the first, 5 to 7 the second and 8 to 9 the third.
        int randomPosition = Random.Range(0, limit[shellPrefabsLength - 1]);

        for (int i = 0; i < shellPrefabsLength; i++)
        {
            if (randomPosition < limit[i])
            {
                return shellPrefabs[i];
            }
        }
        return shellPrefabs[shellPrefabsLength - 1];
    }
}
