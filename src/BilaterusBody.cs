/*
 * One segment of the Bilaterus chain. It steers toward whichever transform Bilaterus assigns
 * through SetTarget, and eats touching fish once its spawn delay ends. When DestroyBody is called
 * it stops chasing, sinks and plays "Die".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BilaterusBody : Enemies
{
    protected override void Start()
    {
        isUpgraded = GameData.playerData.currentTank > 4;
        myBody = GetComponent<Rigidbody2D>();
        myAni = GetComponent<Animator>();
        _UpdateScale(0);
        // Starting full blocks eating until DelayEating clears the flag after delayEatingDuration.
        isFull = true;
        StartCoroutine(DelayEating(delayEatingDuration));
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    public override void Movement()
    {
        if (IsDead)
            return;
        if (target != null)
        {
            // Within 0.6 units of its target, the segment keeps its previous heading rather than
            // re-aiming, but still moves at full speed.
            if (Vector2.Distance(transform.position, target.position) > 0.6f)
            {
                float temp = EnemiesMovement.x;
                EnemiesMovement = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, target.position.y - transform.position.y, 0));
                _UpdateScale(temp);
            }
        }
        myBody.velocity = EnemiesMovement * speed;
    }

    protected override IEnumerator DelayEating(float time)
    {
        yield return new WaitForSeconds(time);
        isFull = false;
    }

    public void DestroyBody()
    {
        IsDead = true;
        // Movement returns early once IsDead is set, so this downward drift of 1 unit per second
        // is not overwritten.
        myBody.velocity = Vector2.down;
        myAni.SetTrigger("Die");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (!IsDead)
        {
            // Objects on layer 9 are expected to carry a Fish component.
            if (collision.gameObject.layer == 9 && !isFull)
            {
                collision.gameObject.GetComponent<Fish>().BeEaten();
            }
        }
    }

    /// <summary>
    /// Only slots 0 and 2 are read, with the same meaning as in the Bilaterus array.
    /// </summary>
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
            speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[2]))
            delayEatingDuration = newValue[2];
    }
}
