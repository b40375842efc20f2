/*
 * A pet that patrols the tank floor horizontally toward the lowest living, active fish, leaving
 * out those tagged StarCatcher or GuppyCruncher. When it touches such a fish on layer 9, it tweens
 * the fish up to half of tank_maxY, plays a sound and the PushFish animation, then stops for
 * delayTime seconds. ChangedMovement picks the direction only every timeChangedVelocity seconds,
 * and Movement applies it each time it runs. isActive gates all three and is restored by Delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rhubarb : Pet_Fish
{
    Transform _Fishes;

    public float delayTime;

    [SerializeField]
    private AudioClip pushClip;
    private bool isActive = true;

    public override void Start()
    {
        _Fishes = GamePlayController.Instance._Fishes;
        isActive = true;
        base.Start();
    }

    public override IEnumerator ChangedMovement(float time)
    {
        if(isActive)
        {
            // The lowest matching fish wins; the strict comparison keeps the first one found on a
            // tie.
            float minY = float.MaxValue;
            int fishCount = _Fishes.childCount;
            Vector3 targetPosition = Vector3.zero;
            for (int i = 0; i < fishCount; i++)
            {
                Transform child = _Fishes.GetChild(i);
                if (child != null)
                {
                    if (child.tag != "StarCatcher" && child.tag != "GuppyCruncher")
                    {
                        if (child.position.y < minY)
                        {
                            if (child.gameObject.activeInHierarchy && !child.GetComponent<Fish>().IsDead)
                            {
                                targetPosition = child.position;
                                minY = targetPosition.y;
                            }
                        }
                    }
                    
                }
            }
            // minY stays at MaxValue only when no fish qualified, so the pet picks a random
            // horizontal direction instead.
            if (minY == float.MaxValue)
            {
                FishMovement.x = Random.Range(-1f, 1f);
            }
            else
            {
                // Normalizing a pure x offset yields 1 or -1; an offset of -3 gives (-1,0,0). An
                // exact alignment gives zero and holds the pet still.
                FishMovement = Vector3.Normalize(new Vector3(targetPosition.x - transform.position.x, 0, 0));
            }
        }

        yield return new WaitForSeconds(timeChangedVelocity);
        StartCoroutine(ChangedMovement(time));
    }

    public override void Movement()
    {
        if (!isActive)
        {
            // The pet stays frozen during the cooldown, and ChangedMovement skips re-aiming until
            // Delay sets isActive again.
            myBody.velocity = new Vector2(0, 0);
        }
        else
        {
            myBody.velocity = new Vector2(FishMovement.x, 0) * speed;
        }
    }

    private IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);
        isActive = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isActive && collision.gameObject.layer == 9 && collision.tag != "StarCatcher" && collision.tag != "GuppyCruncher" && !collision.gameObject.GetComponent<Fish>().IsDead)
        {
            isActive = false;
            collision.transform.DOMoveY(GamePlayController.Instance.tank_maxY / 2, 0.75f, false);
            GameManager.SoundAudio.PlayOneShot(pushClip);
            myAni.SetTrigger("PushFish");
            StartCoroutine(Delay(delayTime));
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
    /// Index 0 is speed and index 1 is delayTime. Negative infinity leaves that value unchanged.
    /// </summary>
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
            speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1]))
            delayTime = newValue[1];
    }
}
