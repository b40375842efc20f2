/*
 * A pet that hunts the lowest uneaten food or uncollected money in the tank, swims to it at 2.5
 * times its speed and, on touching it, tweens it up to half of tank_maxY and plays a sound. It
 * then stays inactive for delayTime seconds. While it has no target it drifts along a random
 * direction that ChangedMovement rerolls every timeChangedVelocity seconds. Movement calls
 * FindTarget each time it runs and steers toward the cached target while active. OnTriggerStay2D
 * and Delay toggle isActive, which all of these paths check.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nimbus : Pet_Fish
{
    /// <summary>
    /// Cached choice kept until it is destroyed, eaten or collected, so the search does not rerun
    /// while the target stays valid.
    /// </summary>
    Transform target;

    Transform _Foods;
    Transform _Money;

    public float delayTime;

    [SerializeField]
    private AudioClip pushClip;
    /// <summary>
    /// Cleared by a push and set again by Delay; FindTarget, Movement and OnTriggerStay2D all check
    /// it.
    /// </summary>
    private bool isActive = true;

    public override void Start()
    {
        _Foods = GamePlayController.Instance._Foods;
        _Money = GamePlayController.Instance._Coins;
        isActive = true;
        base.Start();
    }

    public override IEnumerator ChangedMovement(float time)
    {
        float tempX = FishMovement.x;
        FishMovement = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        _UpdateScale(tempX);
        yield return new WaitForSeconds(timeChangedVelocity);
        // Each pass starts a fresh coroutine, so wandering continues for the object's lifetime;
        // the time argument is passed along but the wait uses timeChangedVelocity.
        StartCoroutine(ChangedMovement(time));
    }

    private void FindTarget()
    {   
        if(isActive)
        {
            if (target == null || (target.tag == "Food" && target.gameObject.GetComponent<Food>().isEaten) || (target.tag == "Money" && target.gameObject.GetComponent<Money>().isCollected))
            {
                // Picks the candidate with the smallest y across both containers. The comparison
                // is strict, so on a tie the earlier child, and food over money, wins.
                target = null;
                float minY = float.MaxValue;
                int foodCount = _Foods.childCount;
                for (int i = 0; i < foodCount; i++)
                {
                    Transform child = _Foods.GetChild(i);
                    if (child != null)
                    {
                        if(minY > child.position.y && !child.GetComponent<Food>().isEaten)
                        {
                            target = child;
                            minY = child.position.y;
                        }
                    }
                }

                // minY carries over from the food loop, so money replaces a food target only if it
                // lies strictly lower.
                int moneyCount = _Money.childCount;
                for (int i = 0; i < moneyCount; i++)
                {
                    Transform child = _Money.GetChild(i);
                    if (child != null)
                    {
                        if (minY > child.position.y && !child.GetComponent<Money>().isCollected)
                        {
                            target = child;
                            minY = child.position.y;
                        }
                    }
                }
            }
        }
    }

    public override void Movement()
    {
        float tempX = FishMovement.x;
        FindTarget();
        if (isActive && target != null)
        {
            FishMovement = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, target.position.y - transform.position.y, 0));
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * 2.5f;
        }
        else
        {
            // When inactive, FishMovement still holds the last target direction until
            // ChangedMovement rerolls it, so the pet keeps drifting that way at base speed.
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
        }
        _UpdateScale(tempX);
    }

    private IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);
        isActive = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isActive)
        {
            if ((collision.tag == "Food" && !collision.gameObject.GetComponent<Food>().isEaten) || (collision.tag == "Money" && !collision.gameObject.GetComponent<Money>().isCollected))
            {
                // Setting this first makes later stay callbacks ignore other items until Delay
                // restores it.
                isActive = false;
                collision.transform.DOMoveY(GamePlayController.Instance.tank_maxY / 2, 0.75f, false);
                GameManager.SoundAudio.PlayOneShot(pushClip);
                StartCoroutine(Delay(delayTime));
            }
        }
    }

    public override float[] GetParameter()
    {
        float[] temp = new float[2];
        temp[0] = speed;
        temp[1] = delayTime;
        return temp;
    }

    /// <summary>
    /// Index 0 is speed and index 1 is delayTime, matching GetParameter. Negative infinity marks a
    /// value to leave unchanged. The array needs at least two elements.
    /// </summary>
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
            speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1]))
            delayTime = newValue[1];        
    }
}
