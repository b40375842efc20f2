/*
 * Blip makes pet effects start and stop with the first and last Blip in the pets container. The
 * first one calls InitPet on every fish and enemy, then unlocks all items after autoUnlockTime.
 * When the last one is destroyed, the unlock condition is reset and InitPet runs again.
 */
using UnityEngine;
using System.Collections;

public class Blip : Pet_Fish {
    [SerializeField] float autoUnlockTime;

    [SerializeField] AudioClip unlockClip;



    public override void Start() {
        base.Start();

        // A count of exactly one means this is the only Blip, so a second Blip neither re-inits
        // nor starts another unlock timer.
        if(GamePlayController.Instance._Pets.GetComponentsInChildren<Blip>().Length == 1) {
            ResetInitPet();
            StartCoroutine(AutoUnlockItem());
        }
    }



    /// <summary>
    /// InitPet is called on every child of both containers, so each of them needs a Fish or Enemies
    /// component.
    /// </summary>
    protected override void ResetInitPet() {
        foreach(Transform fish in GamePlayController.Instance._Fishes)
            fish.GetComponent<Fish>().InitPet();

        foreach (Transform enemy in GamePlayController.Instance._Enemies)
            enemy.GetComponent<Enemies>().InitPet();
    }


    IEnumerator AutoUnlockItem() {
        yield return new WaitForSeconds(autoUnlockTime);

        GameManager.SoundAudio.PlayOneShot(unlockClip);
        GamePlayController.Instance.UnlockAllItems();
    }

    void OnDestroy() {
        // Detaching first keeps this dying Blip out of the count below. That way it reads 0 when
        // this was the last one.
        gameObject.transform.parent = null;
        if(GamePlayController.Instance._Pets.GetComponentsInChildren<Blip>().Length == 0) {
            GamePlayController.Instance.ResetUnlockCondition();
            ResetInitPet();
        }
    }

    #region Saving

    /// <summary>
    /// Slot 0 is speed and slot 1 is autoUnlockTime, matching SetParameter.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[2];
        value[0] = speed;
        value[1] = autoUnlockTime;
        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) autoUnlockTime = newValue[1];
    }
    #endregion
}
