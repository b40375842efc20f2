/*
 * Prego wanders like the base pet and also runs a breeding loop. After delayTime, it plays the
 * breeding animation for breedTime, then adds a smallGuppy at its position through
 * GamePlayController. An upgraded Prego adds a second one 0.2 s later. The loop then restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prego : Pet_Fish
{
    public float breedTime;
    public GameObject smallGuppy;
    public float delayTime;
    [Space(10)]
    [SerializeField] private AudioClip babyClip;
    public override void Start()
    {
        // base.Start runs first so myAni and isUpgraded are set before BreedFish uses them.
        base.Start();
        StartCoroutine(BreedFish());
    }
    public IEnumerator BreedFish()
    {
        // With no smallGuppy assigned, the coroutine ends at once and is never restarted, so no
        // breeding happens.
        if(smallGuppy != null) 
        {
            yield return new WaitForSeconds(delayTime);
            myAni.SetBool("Breeding", true);
            yield return new WaitForSeconds(breedTime);
            GameManager.SoundAudio.PlayOneShot(babyClip);

            myAni.SetBool("Breeding", false);
            GamePlayController.Instance.AddFish(smallGuppy, transform.position);
            if (isUpgraded)
            {
                yield return new WaitForSeconds(.2f);
                GameManager.SoundAudio.PlayOneShot(babyClip);

                GamePlayController.Instance.AddFish(smallGuppy, transform.position);
            }
            // One full cycle takes delayTime + breedTime. For example, 5 + 2 gives a guppy every 7
            // s, and upgraded adds the second at 7.2 s.
            StartCoroutine(BreedFish());
        }
    }

    public override float[] GetParameter()
    {
        float[] tempArray = new float[3];
        tempArray[0] = speed;
        tempArray[1] = delayTime;
        tempArray[2] = breedTime;
        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        // Entries follow GetParameter's order: speed, delayTime, breedTime. Negative infinity
        // leaves a value unchanged.
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) delayTime = newValue[1];
        if (!float.IsNegativeInfinity(newValue[2])) breedTime = newValue[2];
    }

}
