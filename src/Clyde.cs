/*
 * Clyde collects coins. It bobs up and down while wandering randomly, and once a coin exists it
 * steers toward the first child of the coin container at 2.5× speed. Movement searches for coins
 * whenever there is no target. That search starts a re-aiming coroutine that runs until the target
 * is cleared, and touching a "Money" object collects it.
 */
using UnityEngine;
using System.Collections;

public class Clyde : Pet_Fish {
    Transform targetCoin;
    bool swimUp = true;
    Transform Coins;
    float offsetY;

    [SerializeField] float timeChangeWhenSeenMoney;

    public override void Start() {
        Coins = GamePlayController.Instance._Coins;

        base.Start();
    }

    /// <summary>
    /// The first coin child is taken, not the nearest one.
    /// </summary>
    private void FindCoins() {
        if (Coins.childCount > 0) {
            targetCoin = Coins.GetChild(0);
            StartCoroutine(ChangedMovementWhenSeenMoney(timeChangeWhenSeenMoney));
        }
    }

    /// <summary>
    /// The direction is randomized only when there is no coin target. The coroutine then restarts
    /// itself, so the wander loop never ends.
    /// </summary>
    public override IEnumerator ChangedMovement(float time) {
        if(targetCoin == null) {
            float tempX = FishMovement.x;
            FishMovement.x = Random.Range(-1f, 1f);
            FishMovement.y = Random.Range(-1f, 1f);
        }

        yield return new WaitForSeconds(time);
        StartCoroutine(ChangedMovement(time));
    }

    /// <summary>
    /// This re-aims every `time` seconds and stops on its own once targetCoin is null after
    /// collection or destruction.
    /// </summary>
    IEnumerator ChangedMovementWhenSeenMoney(float time) {
        if (targetCoin != null) {
            float tempX = FishMovement.x;
            FishMovement = Vector3.Normalize(new Vector3(targetCoin.position.x - transform.position.x, targetCoin.position.y - transform.position.y, 0));

            yield return new WaitForSeconds(time);
            StartCoroutine(ChangedMovementWhenSeenMoney(time));
        }
    }


    public override void Movement() {

        // offsetY swings in steps of 0.05: from 0 it climbs about 20 calls to 1, then falls about
        // 40 calls to -1.
        if (swimUp) {
            offsetY += .05f;
            if (offsetY >= 1) swimUp = false;
        }
        else {
            offsetY -= .05f;
            if (offsetY <= -1) swimUp = true;
        }

        // Only the direction gets 2.5×; the bob does not. For example, FishMovement (1,0), offsetY
        // 0.5 and speed 2 give (5,1).
        if (targetCoin != null) myBody.velocity = new Vector2(FishMovement.x * (2.5f), FishMovement.y * (2.5f) + offsetY) * speed;
        else {
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y + offsetY) * speed;
            FindCoins();
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Money") {
            // The target is cleared before collecting, so the next Movement searches again.
            targetCoin = null;
            GamePlayController.Instance.CollectMoney(collision.gameObject);
        }
    }

    #region Saving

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
