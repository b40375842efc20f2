/*
 * Amp charges up over time and, when LevelUp is pushed past the top level, releases its power:
 * every living guppy under the fish container explodes and leaves an item that floats upward. The
 * RechargePower coroutine runs once from Start and again after each release. It sets level to 1,
 * which is the charged state. level is the only shared state. LevelChange clamps it to 0..3 and
 * uses it to index effectColor, which tints the child sprite.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Amp : Pet_Fish {
    [SerializeField] GameObject ItemHold;
    [SerializeField] GameObject guppyPrefab;
    Transform Fishes;
    Transform Coins;
    [Space(10)][SerializeField] AudioClip fullChargeClip;
    [Space(10)][SerializeField] AudioClip levelUpClip;
    [Space(10)][SerializeField] AudioClip releasePowerClip;

    int level;
    [SerializeField] float rechargeTime;
    [SerializeField] Color[] effectColor;
    SpriteRenderer effect;


    public override void Start() {
        Fishes = GamePlayController.Instance._Fishes;
        Coins = GamePlayController.Instance._Coins;
        // Start needs a first child with a SpriteRenderer; that sprite shows the charge colour.
        effect = transform.GetChild(0).GetComponent<SpriteRenderer>();
        base.Start();
        StartCoroutine(RechargePower());
    }

    #region Main Ability

    /// <summary>
    /// Returns false while uncharged (level 0, before a recharge finishes) or in battle mode.
    /// Otherwise 1→2 and 2→3 play the level-up sound; 3→4 triggers ReleasePower, which sets level
    /// to 0 before LevelChange repaints.
    /// </summary>
    public bool LevelUp() {
        if (level < 1 || level > 3 || GamePlayController.Instance.currentMode == Mode.Battle) return false;
        level++;
        if (level > 3) ReleasePower();
        else GameManager.SoundAudio.PlayOneShot(levelUpClip);
        LevelChange();
        return true;
    }

    void LevelChange() {
        if (level > 3) level = 3;
        else if (level < 0) level = 0;
        // effectColor needs at least four entries, one for each level from 0 to 3.
        effect.color = effectColor[level];
    }

    void ReleasePower() {
        GameManager.SoundAudio.PlayOneShot(releasePowerClip);
        level = 0;
        Guppy[] guppies = Fishes.GetComponentsInChildren<Guppy>();
        for (int i = 0, size = guppies.Length; i < size; i++) {
            if (guppies[i].IsDead) continue;
            guppies[i].Explode();
            GameObject temp = Instantiate(ItemHold, guppies[i].transform.position, Quaternion.identity);
            temp.transform.SetParent(Coins);
            // The item rises one unit over 0.75 s but is capped at tank_maxY. For example, with a
            // guppy at y=4.5 and tank_maxY=5 it stops at 5.
            temp.transform.DOMoveY(guppies[i].transform.position.y + 1 > GamePlayController.Instance.tank_maxY ? GamePlayController.Instance.tank_maxY : guppies[i].transform.position.y + 1, .75f);
        }
        // If the fish container has no children left, one guppy is added so the tank is not left
        // empty.
        if (Fishes.childCount < 1) GamePlayController.Instance.AddFish(guppyPrefab);
        StartCoroutine(RechargePower());
    }

    public IEnumerator RechargePower() {
        // level stays 0 during this wait, so LevelUp refuses until it ends.
        yield return new WaitForSeconds(rechargeTime);
        level = 1;
        LevelChange();
        GameManager.SoundAudio.PlayOneShot(fullChargeClip);
    }

    #endregion

    #region Saving

    /// <summary>
    /// The slot order here must match the indices read in SetParameter.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[2];
        value[0] = speed;
        value[1] = rechargeTime;
        return value;
    }
    public override void SetParameter(float[] newValue) {
        // Negative infinity in a slot means "keep the current value".
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) rechargeTime = newValue[1];
    }

    #endregion
}
