/*
 * Meryl sings in a repeating cycle. It waits delayTime, then polls every 0.5 s until the mode is
 * Free. It then tells every Guppy, living or dead, to speed up item spawning by speedUpAmount for
 * speedUpTime, and counts speedUpTimeRemain down before starting the next cycle.
 */
using System.Collections;
using UnityEngine;

public class Meryl : Pet_Fish {
    Transform Fishes;

    [SerializeField] float delayTime;
    [SerializeField] float speedUpTime;
    [HideInInspector] public float speedUpTimeRemain;
    public float speedUpAmount;

    [Space(10)][SerializeField] AudioClip singClip;

    public override void Start() {
        base.Start();
        // Fishes is assigned after base.Start but before Sing runs, and Sing only uses it after
        // its first wait.
        Fishes = GamePlayController.Instance._Fishes;
        StartCoroutine(Sing());
    }

    public IEnumerator Sing() {
        yield return new WaitForSeconds(delayTime);
        while (GamePlayController.Instance.currentMode != Mode.Free)
            yield return new WaitForSeconds(.5f);

        // speedUpTimeRemain is public, so other code can read the remaining boost time while it
        // counts down.
        speedUpTimeRemain = speedUpTime;
        myAni.SetTrigger("Sing");

        GameManager.SoundAudio.PlayOneShot(singClip);

        Guppy[] guppies = Fishes.GetComponentsInChildren<Guppy>();
        foreach (Guppy guppy in guppies)
            guppy.StartSpeedUpSpawnItem(speedUpAmount, speedUpTimeRemain);

        // Dead guppies get the boost too, so a guppy revived mid-song is already sped up.
        guppies = GamePlayController.Instance._DeadFishes.GetComponentsInChildren<Guppy>();
        foreach (Guppy guppy in guppies)
            guppy.StartSpeedUpSpawnItem(speedUpAmount, speedUpTimeRemain);

        // The next song starts only after the countdown. With delayTime 20 and speedUpTime 5,
        // Meryl sings about every 25 s while the mode is Free.
        while (speedUpTimeRemain > 0) {
            yield return null;
            speedUpTimeRemain -= Time.deltaTime;
        }

        StartCoroutine(Sing());
    }




    #region Saving

    /// <summary>
    /// Only speed and delayTime are saved; speedUpTime and speedUpAmount keep their scene values.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[2];
        value[0] = speed;
        value[1] = delayTime;
        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) delayTime = newValue[1];
    }

    #endregion
}
