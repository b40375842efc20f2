/*
 * A boss enemy that wanders inside the tank. After delays it repeatedly spawns copies of
 * miniSylvester at its own position, and one random alien at a time through a temporary portal.
 * Start reads the tank bounds before starting the alien coroutine that uses them. Both spawn
 * chains reschedule themselves until IsDead is set. When the boss dies, it makes every other
 * tagged enemy die, stops the music and ends the level with a win.
 */
using UnityEngine;
using System.Collections;

public class Cyrax : Enemies
{
    [SerializeField] GameObject miniSylvester;
    [SerializeField] GameObject[] AlienList;
    [SerializeField] float timeDelaySpawnMiniSylvester;
    [SerializeField] float timePortal;
    [SerializeField] float timeDelaySpawnAliens;
    [SerializeField] float timeStartSpawnAliens;

    GameObject childAlien;
    float MinX, MaxX, MinY, MaxY;

    protected override void Start()
    {
        isUpgraded = GameData.playerData.currentTank > 4;
        myBody = GetComponent<Rigidbody2D>();
        myAni = GetComponent<Animator>();
        EnemyContainer = GamePlayController.Instance._Enemies;
        
        GameManager.SoundAudio.PlayOneShot(roarClip);
        healthBarScale = healthBar.transform.parent.localScale;
        EnemiesMovement = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        _UpdateScale(0);
        isFull = true;
        HP = maxHP;
        HPChanged(0);

        MinX = GamePlayController.Instance.tank_minX;
        MaxX = GamePlayController.Instance.tank_maxX;
        MinY = GamePlayController.Instance.tank_minY;
        MaxY = GamePlayController.Instance.tank_maxY;
        StartCoroutine(ChangedMovement(3f));
        StartCoroutine(_SpawnAliens(timeStartSpawnAliens));
        StartCoroutine(_SpawnMiniSylvester());
    }

    public override void DeplayWhenBeShoot(Vector3 bulletPos, int damage, float time)
    {
        avoidVelo = new Vector2(transform.position.x - bulletPos.x, transform.position.y - bulletPos.y);
        // Each hit costs one point through HPChanged, whatever the damage argument is, and the
        // recoil is not doubled as it is for the Bilaterus head.
        HPChanged(-1);
        deplayTime = time;
        target = null;
    }

    public override void DiedDropItem()
    {
        // This guard makes the death sequence run once even if other enemies' death calls lead
        // back here.
        if (IsDead)
        {
            return;
        }
        IsDead = true;
        foreach (GameObject monsterRemain in GameObject.FindGameObjectsWithTag("Enemies"))
        {
            // Skipping itself avoids re-entering this method for the boss.
            if(monsterRemain != gameObject)
                monsterRemain.GetComponent<Enemies>().DiedDropItem();
        }
        myBody.velocity = Vector2.zero;
        GameManager.MusicAudio.clip = null;
        GameManager.MusicAudio.Play();
        healthBar.transform.parent.gameObject.SetActive(false);
        GamePlayController.Instance.Win();
    }

    public System.Collections.IEnumerator _SpawnMiniSylvester()
    {
        yield return new WaitForSeconds(timeDelaySpawnMiniSylvester);
        if (!IsDead)
        {
            Instantiate(miniSylvester, transform.position, Quaternion.identity, EnemyContainer);
            StartCoroutine(_SpawnMiniSylvester());
        }
    }

    public System.Collections.IEnumerator _SpawnAliens(float time)
    {
        // A destroyed Unity object compares equal to null, so the next alien waits until the
        // previous one is gone.
        while (childAlien != null)
        {
            yield return null;
        }
        // The integer overload excludes the upper bound, so the index runs from 0 to
        // AlienList.Length - 1.
        int randomEnemy = Random.Range(0, AlienList.Length);
        yield return new WaitForSeconds(time);
        if (!IsDead)
        {
            Vector3 pos;
            // Aliens at indices 3 and 5 appear at a fixed height 1.2 above the tank floor instead
            // of a random height.
            if (randomEnemy == 3 || randomEnemy == 5)
                pos = new Vector3(Random.Range(MinX, MaxX), MinY + 1.2f, 0);
            else
                pos = new Vector3(Random.Range(MinX, MaxX), Random.Range(MinY, MaxY), 0);
            var port = Instantiate(portalPrefab, pos, Quaternion.identity);
            port.GetComponent<Animator>().enabled = true;
            childAlien = Instantiate(AlienList[randomEnemy], port.transform.position, Quaternion.identity);
            childAlien.transform.SetParent(EnemyContainer);
            // Clearing ItemHold on spawned aliens leaves them holding no item.
            childAlien.GetComponent<Enemies>().ItemHold = null;

            // The portal lives for timePortal seconds and is not parented to EnemyContainer.
            yield return new WaitForSeconds(timePortal);
            Destroy(port);

            // Only the first wave uses timeStartSpawnAliens; every later wave waits
            // timeDelaySpawnAliens.
            StartCoroutine(_SpawnAliens(timeDelaySpawnAliens));
        }
    }

    public override float[] GetParameter()
    {
        // Slot order must match SetParameter.
        var data = new float[5];
        //speed
        data[0] = speed;
        //maxHp
        data[1] = maxHP;
        //timeDelaySpawnMiniSylvester
        data[2] = timeDelaySpawnMiniSylvester;
        //timeStartSpawnAliens
        data[3] = timeStartSpawnAliens;
        //timeDelaySpawnAliens
        data[4] = timeDelaySpawnAliens;
        return data;
    }

    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
        {
            speed = newValue[0];
        }
        if (!float.IsNegativeInfinity(newValue[1]))
        {
            // maxHP is truncated, so 12.7 becomes 12.
            maxHP = (int)newValue[1];
        }
        if (!float.IsNegativeInfinity(newValue[2]))
        {
            timeDelaySpawnMiniSylvester = newValue[2];
        }
        if (!float.IsNegativeInfinity(newValue[3]))
        {
            timeStartSpawnAliens = newValue[3];
        }
        if (!float.IsNegativeInfinity(newValue[4]))
        {
            timeDelaySpawnAliens = newValue[4];
        }
    }
}
