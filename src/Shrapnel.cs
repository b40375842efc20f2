/*
 * Shrapnel wanders like the base pet and periodically drops an item. SpawnItem waits a random time
 * between dropItem_Min and dropItem_Max. Outside battle mode, it then flashes the sprite for 1.2 s
 * and creates ItemHold under _SpecialMoney. In battle mode the drop is skipped, and the loop
 * restarts either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shrapnel : Pet_Fish
{
    [SerializeField] private GameObject ItemHold;
    [SerializeField] private AudioClip spawnItemClip;
    [SerializeField] private float dropItem_Min;
    [SerializeField] private float dropItem_Max;
    float dropItemTime;
    Transform _SpecialMoney;
    public override void Start()
    {
        base.Start();
        _SpecialMoney = GamePlayController.Instance._SpecialMoney;

        StartCoroutine(SpawnItem());
    }
    public virtual IEnumerator SpawnItem()
    {
        float time = 0;
        dropItemTime = Random.Range(dropItem_Min, dropItem_Max);
        // The wait is counted from Time.deltaTime frame by frame, so it follows the game's time
        // scale. For example, a min of 10 and a max of 20 means a drop 11.2 to 21.2 s after the
        // cycle starts.
        while (time < dropItemTime)
        {
            time += Time.deltaTime;
            yield return null;
        }
        if(GamePlayController.Instance.currentMode != Mode.Battle)
        {
            GamePlayController.Instance.StartFlashEffect(gameObject.GetComponent<SpriteRenderer>(), 1.2f);
            yield return new WaitForSeconds(1.2f);
            GameManager.SoundAudio.PlayOneShot(spawnItemClip);
            // The item is parented under _SpecialMoney, the container that Seymour also scans.
            GameObject item = Instantiate(ItemHold, transform.position, Quaternion.identity, _SpecialMoney);
        }
        StartCoroutine(SpawnItem());
    }
    public override float[] GetParameter()
    {
        float[] tempArray = new float[2];
        tempArray[0] = speed;
        // Only the maximum drop time is reported.
        tempArray[1] = dropItem_Max;
        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        // Both bounds receive the same value, so after this the drop interval is fixed rather than
        // random.
        if (!float.IsNegativeInfinity(newValue[1])) dropItem_Max = dropItem_Min = newValue[1];

    }
}
