/*
 * Stinky moves along the bottom toward coins and collects those it touches. ChangedMovement halts
 * it when there are no coins or in battle mode. Otherwise it targets the first child of Coins and
 * keeps the horizontal part of the direction to it. Movement applies that at speed each physics
 * step, and touching a Money trigger collects the coin and clears the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stinky : Pet_Fish
{
    [SerializeField] private float TimeChangeWhenSeenMoney;
    [SerializeField] private float speed_Upgrade;

    GameObject[] currentCoins;
    bool SeenCoin;
    Transform Coins;

    Transform targetCoin;
    /// <summary>
    /// The horizontal direction factor, starting at -1 (leftward). _UpdateScale compares it with
    /// the sprite's scale.
    /// </summary>
    float velocity = -1;

    public override void Start()
    {
        Coins = GamePlayController.Instance._Coins;
        base.Start();
        // This runs after base.Start because isUpgraded is set there.
        if(isUpgraded)
        {
            speed = speed_Upgrade;
        }
    }
    public override void _UpdateScale(float tempX)
    {
        // The sprite is flipped whenever scale.x and velocity share a sign. For example, scale 1
        // with velocity 0.8 becomes scale -1, so the facing is kept opposite to the direction of
        // travel.
        if (tempX * velocity > 0)
        {

            Vector3 temp = transform.localScale;
            temp.x = -tempX;
            myAni.SetTrigger("Rotate");
            transform.localScale = temp;
        }
    }
    public override IEnumerator ChangedMovement(float time)
    {

        // With no coins or in battle, Stinky stops and checks again after timeChangedVelocity.
        if (GamePlayController.Instance.currentMode == Mode.Battle || Coins.childCount == 0)
        {
            SeenCoin = false;
            myAni.SetBool("Stop", true);
            yield return new WaitForSeconds(timeChangedVelocity);

            StartCoroutine(ChangedMovement(timeChangedVelocity));
        }
        else
        {
            SeenCoin = true;
            myAni.SetBool("Stop", false);
            // A target is kept until collected. A destroyed coin compares equal to null under
            // Unity's equality, so a new target is picked.
            if (targetCoin == null)
            {
                targetCoin = Coins.GetChild(0);
            }
            // This is the x part of a 2D unit vector, so coins far above or below slow Stinky
            // down. For example, dx 3 and dy 4 give 0.6.
            velocity = Vector3.Normalize(new Vector3(targetCoin.position.x - transform.position.x, targetCoin.position.y - transform.position.y, 0)).x;
            _UpdateScale(transform.localScale.x);

            yield return new WaitForSeconds(TimeChangeWhenSeenMoney);
            StartCoroutine(ChangedMovement(TimeChangeWhenSeenMoney));
        }
    }
    public override void Movement()
    {
        if (SeenCoin)
        {
            myBody.velocity = new Vector2(velocity, 0) * speed;
            // Rechecked every physics step, so the sprite flips as soon as velocity changes sign.
            _UpdateScale(transform.localScale.x);
        }
        else myBody.velocity = new Vector2(0, 0);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Money")
        {
            // Clearing the target makes the next pass pick Coins' first child again.
            targetCoin = null;
            GamePlayController.Instance.CollectMoney(collision.gameObject);
        }
    }
    public override float[] GetParameter()
    {
        float[] tempArray = new float[2];
        tempArray[0] = speed;
        tempArray[1] = speed_Upgrade;
        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        // Entries follow GetParameter's order. Changing speed_Upgrade here does not change the
        // current speed, since it is copied only in Start.
        if (!float.IsNegativeInfinity(newValue[1])) speed_Upgrade = newValue[1];

    }
}
