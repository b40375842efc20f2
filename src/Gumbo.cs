/*
 * Gumbo wanders randomly outside battle. In battle mode it swims at 2.5× speed toward the tank
 * edges away from the enemies. Start caches the tank bounds and centre, which the avoidance and
 * quadrant math use. The first Gumbo in the pets container calls InitPet on every Guppy and
 * Breeder. OnDestroy repeats that while other Gumbos remain.
 */
using UnityEngine;
using System.Collections;

public class Gumbo : Pet_Fish {
    bool SeenEnemies;

    Transform enemies;

    float minX;
    float maxX;

    float minY;
    float maxY;

    Vector3 centerPos;



    public override void Start() {
        minX = GamePlayController.Instance.tank_minX;
        maxX = GamePlayController.Instance.tank_maxX;

        minY = GamePlayController.Instance.tank_minY;
        maxY = GamePlayController.Instance.tank_maxY;

        // The centre splits the tank into halves for the left/right and up/down choices below.
        centerPos = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0);
        enemies = GamePlayController.Instance._Enemies;

        base.Start();

        // This runs only for the sole Gumbo, so the guppies and breeders are initialised once.
        if (GamePlayController.Instance._Pets.GetComponentsInChildren<Gumbo>().Length == 1)
            ResetInitPet();
    }

    protected override void ResetInitPet() {
        Guppy[] guppies = GamePlayController.Instance._Fishes.GetComponentsInChildren<Guppy>();
        foreach (Guppy guppy in guppies) {
            guppy.InitPet();
        }

        Breeder[] breeders = GamePlayController.Instance._Fishes.GetComponentsInChildren<Breeder>();
        foreach (Breeder breeder in breeders) {
            breeder.InitPet();
        }
    }

    /// <summary>
    /// The random direction is skipped while fleeing, so it never overrides AvoidEnemies.
    /// </summary>
    public override IEnumerator ChangedMovement(float time) {
        if (!SeenEnemies) {
            float tempX = FishMovement.x;
            FishMovement.x = Random.Range(-1f, 1f);
            FishMovement.y = Random.Range(-1f, 1f);
            _UpdateScale(tempX);
        }

        yield return new WaitForSeconds(time);
        StartCoroutine(ChangedMovement(time));
    }
    

    /// <summary>
    /// Builds a vector from Gumbo to a target point and normalizes it. With no enemies, the
    /// direction is left unchanged. Only the first two enemy children are considered.
    /// </summary>
    void AvoidEnemies() {
        float newPosX = FishMovement.x;
        float newPosY = FishMovement.y;
        int size = enemies.childCount;
        if (size < 1)
            return;

        if(size == 1) {
            // A Bilaterus is located by its middle child; with 5 children that is child 2.
            Vector3 enemy = (enemies.GetChild(0).GetComponent<Bilaterus>() == null) ? enemies.GetChild(0).position : enemies.GetChild(0).GetChild(enemies.GetChild(0).childCount / 2).position;

            // Gumbo heads for the opposite side. For example, with x from -10 to 10, an enemy at
            // x=3 and Gumbo at x=2, newPosX is -10 - 2 = -12.
            newPosX = (enemy.x > centerPos.x) ? minX - transform.position.x : maxX - transform.position.x;
            newPosY = (enemy.y > centerPos.y) ? minY - transform.position.y : maxY - transform.position.y;
        } else {
            Vector3 enemyFirst = enemies.GetChild(0).position;
            Vector3 enemySecond = enemies.GetChild(1).position;

            // When both enemies are on one side, Gumbo goes to the other side. When they straddle
            // the centre and are closer than half the width, it flees toward the side farther from
            // them. When they are farther apart, it goes between them.
            if (enemyFirst.x > centerPos.x && enemySecond.x > centerPos.x)
                newPosX = minX - transform.position.x;
            else if (enemyFirst.x <= centerPos.x && enemySecond.x <= centerPos.x)
                newPosX = maxX - transform.position.x;
            else if (Mathf.Abs(enemyFirst.x - enemySecond.x) < ((maxX - minX) / 2)) {
                // Compares summed distances from each wall. With walls at -10 and 10 and enemies
                // at -2 and 3, the left sum is 21 and the right sum is 19, so the target is minX.
                if ((enemyFirst.x - minX) + (enemySecond.x - minX) < (maxX - enemyFirst.x) + (maxX - enemySecond.x))
                    newPosX = maxX - transform.position.x;
                else
                    newPosX = minX - transform.position.x;
            } else {
                // The target is the midpoint. For enemies at -8 and 7 (gap 15, not less than 10),
                // Gumbo aims at x = -0.5.
                newPosX = ((enemyFirst.x + enemySecond.x) / 2) - transform.position.x;
            }

            if (enemyFirst.y > centerPos.y && enemySecond.y > centerPos.y)
                newPosY = minY - transform.position.y;
            else if (enemyFirst.y <= centerPos.y && enemySecond.y <= centerPos.y)
                newPosY = maxY - transform.position.y;
            else if (Mathf.Abs(enemyFirst.y - enemySecond.y) < ((maxY - minY) / 2)) {
                if ((enemyFirst.y - minY) + (enemySecond.y - minY) < (maxY - enemyFirst.y) + (maxY - enemySecond.y))
                    newPosY = maxY - transform.position.y;
                else
                    newPosY = minY - transform.position.y;
            } else {
                newPosY = ((enemyFirst.y + enemySecond.y) / 2) - transform.position.y;
            }
        }

        float preX = FishMovement.x;
        FishMovement = Vector3.Normalize(new Vector3(newPosX, newPosY, 0));
        _UpdateScale(preX);
    }

    /// <summary>
    /// The quadrants are numbered 1 bottom-left, 2 bottom-right, 3 top-right and 4 top-left. Points
    /// on a centre line fall to the right or top side.
    /// </summary>
    int CheckCurrentArea(Vector3 pos) {
        if (pos.x < centerPos.x && pos.y < centerPos.y)
            return 1;
        if (pos.x >= centerPos.x && pos.y < centerPos.y)
            return 2;
        if (pos.x >= centerPos.x && pos.y >= centerPos.y)
            return 3;
        return 4;
    }

    /// <summary>
    /// Areas 1 and 4 map to the left wall and the others to the right; the result is an offset from
    /// Gumbo.
    /// </summary>
    float AreaToPosX(int area) {
        if (area == 1 || area == 4)
            return minX - transform.position.x;
        return maxX - transform.position.x;
    }

    /// <summary>
    /// Areas 1 and 2 map to the bottom wall and the others to the top; the result is an offset from
    /// Gumbo.
    /// </summary>
    float AreaToPosY(int area) {
        if (area == 1 || area == 2)
            return minY - transform.position.y;
        return maxY - transform.position.y;
    }

    /// <summary>
    /// The animator bool is set only when battle mode starts or ends. Avoidance is recomputed on
    /// every call during battle.
    /// </summary>
    public override void Movement() {
        if(GamePlayController.Instance.currentMode == Mode.Battle) {
            if(!SeenEnemies) {
                SeenEnemies = true;
                myAni.SetBool("SeenEnemies", SeenEnemies);
            }
            AvoidEnemies();
        }
        else if(SeenEnemies) {
            SeenEnemies = false;
            myAni.SetBool("SeenEnemies", SeenEnemies);
        }

        if (SeenEnemies)
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * (2.5f);
        else
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
    }


    void OnDestroy() {
        // Detaching keeps this dying Gumbo out of the count, so only the remaining ones trigger a
        // re-init.
        gameObject.transform.parent = null;
        if(GamePlayController.Instance._Pets.GetComponentsInChildren<Gumbo>().Length > 0)
            ResetInitPet();
    }


    #region Saving

    /// <summary>
    /// There is one slot, speed.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[1];
        value[0] = speed;
        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
    }

    #endregion
}
