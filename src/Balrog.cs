/*
 * An enemy that, when upgraded, repeats a timed speed burst. After delaySpeedUpTime it fires the
 * "Teleport" trigger, plays speedUpClip and sets speedUp, so Movement multiplies by speedChange
 * instead of speed. After speedUpDuration it fires "StopTeleport", clears the flag and starts the
 * cycle again. Outside a burst, Movement drifts along avoidVelo while deplayTime counts down, then
 * homes on the target from FindTarget. GetParameter and SetParameter share one six-slot index
 * order.
 */
using System.Collections;
using UnityEngine;

public class Balrog : Enemies
{
    [SerializeField]
    private AudioClip speedUpClip;
    [SerializeField]
    private float delaySpeedUpTime, speedUpDuration, speedChange;
    private bool speedUp;

    protected override void Start()
    {
        base.Start();
        if (isUpgraded)
        {
            StartCoroutine(ChangeSpeed());
        }
    }

    /// <summary>
    /// Each pass starts a fresh copy of itself, so the cycle runs for as long as the object keeps
    /// running coroutines. With delaySpeedUpTime 3 and speedUpDuration 2, a 2 s burst begins 3 s
    /// into every 5 s cycle.
    /// </summary>
    IEnumerator ChangeSpeed()
    {
        yield return new WaitForSeconds(delaySpeedUpTime);
        myAni.SetTrigger("Teleport");
        GameManager.SoundAudio.PlayOneShot(speedUpClip);
        speedUp = true;
        yield return new WaitForSeconds(speedUpDuration);
        myAni.SetTrigger("StopTeleport");
        speedUp = false;
        StartCoroutine(ChangeSpeed());
    }

    public override void Movement()
    {
        if (IsDead)
            return;

        // A burst overrides the avoidance drift: with speedUp set, control falls to the else
        // branch, which zeroes deplayTime when not full.
        if (deplayTime > 0 && !speedUp)
        {
            myBody.velocity = new Vector2(avoidVelo.x, avoidVelo.y);
            deplayTime -= Time.deltaTime;
        }
        else
        {
            // While isFull, no new target is sought, so the enemy keeps its last heading.
            if (!isFull)
            {
                deplayTime = 0;
                FindTarget();
                if (target != null)
                {
                    float temp = EnemiesMovement.x;
                    // This is the unit vector toward the target in the XY plane. For example, an
                    // offset of (3, 4) becomes (0.6, 0.8).
                    EnemiesMovement = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, target.position.y - transform.position.y, 0));
                    _UpdateScale(temp);
                }
            }
            myBody.velocity = EnemiesMovement * (speedUp ? speedChange : speed);
        }
    }

    public override float[] GetParameter()
    {
        float[] para = new float[6];
        para[0] = speed;
        para[1] = maxHP;
        para[2] = delayEatingDuration;
        para[3] = delaySpeedUpTime;
        para[4] = speedUpDuration;
        para[5] = speedChange;
        return para;
    }

    /// <summary>
    /// A negative-infinity slot means "leave unchanged". The array needs at least six entries, in
    /// GetParameter's order. The maxHP slot is truncated, so 99.9 becomes 99.
    /// </summary>
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
            speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1]))
            maxHP = (int)newValue[1];
        if (!float.IsNegativeInfinity(newValue[2]))
            delayEatingDuration = newValue[2];
        if (!float.IsNegativeInfinity(newValue[3]))
            delaySpeedUpTime = newValue[3];
        if (!float.IsNegativeInfinity(newValue[4]))
            speedUpDuration = newValue[4];
        if (!float.IsNegativeInfinity(newValue[5]))
            speedChange = newValue[5];
    }
}
