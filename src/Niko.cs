/*
 * Niko stays in place and periodically offers a pearl that outside code collects through
 * TakePearl. Start does not call base.Start, so no wandering coroutine runs, and Movement is
 * empty. Start picks the normal or upgraded interval. CreatePearl then waits, plays a sound, shows
 * the pearl and sets hadPearl. Each successful TakePearl spawns the Pearls object as money and
 * schedules the next CreatePearl, so at most one pearl is pending at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Niko : Pet_Fish
{
    [SerializeField] private float timePearl;
    [SerializeField] private float timePearl_Upgrade;
    bool hadPearl;
    bool hadCollected;
    [SerializeField] private GameObject Pearls;

    [SerializeField] private AudioClip openClip;
    [SerializeField] private AudioClip closeClip;
    public override void Start()
    {
        myAni = GetComponent<Animator>();


        // The saved upgrade flag is only a starting point. If a Presto is among the pets, its
        // IsUpgradeable gets the final say, and it refuses only when this Niko is Presto's
        // transformed form and Presto is not upgraded.
        isUpgraded = GameData.playerData.upgradePet[(int)petName];
        if (isUpgraded)
        {
            Presto presto = GamePlayController.Instance._Pets.GetComponentInChildren<Presto>();
            if (presto != null)
            {
                isUpgraded = presto.IsUpgradeable(gameObject);
            }
        }
        if (isUpgraded)
        {
            // The serialized normal interval is overwritten, so after this GetParameter reports
            // the upgraded interval in both slots.
            timePearl = timePearl_Upgrade;
        }

        StartCoroutine(CreatePearl(timePearl));
    }
    IEnumerator CreatePearl(float time)
    {
        yield return new WaitForSeconds(time);
        GameManager.SoundAudio.PlayOneShot(openClip);
        myAni.SetBool("ShowPearl", true);
        hadPearl = true;
    }
    public override void Movement()
    {
    }
    public bool TakePearl()
    {
        if (hadPearl)
        {
            hadPearl = false;
            GameObject money = Instantiate(Pearls, transform.position, Quaternion.identity);
            GamePlayController.Instance.CollectMoney(money);

            GameManager.SoundAudio.PlayOneShot(closeClip);
            myAni.SetBool("ShowPearl", false);

            // An upgraded Niko alternates between a quick pearl and a full wait. With timePearl
            // 30, the first pearl appears after 30 s, the next 0.3 s after it is taken, and the
            // one after that 30 s later.
            if (isUpgraded && !hadCollected)
            {
                
                hadCollected = true;
                StartCoroutine(CreatePearl(.3f));
            }
            else
            {
                hadCollected = false;
                StartCoroutine(CreatePearl(timePearl));
            }
            return true;
        }
        return false;
    }
    public override float[] GetParameter()
    {
        float[] tempArray = new float[2];
        tempArray[0] = timePearl;
        tempArray[1] = timePearl_Upgrade;
        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        // Negative infinity marks an entry to leave unchanged. The array needs at least two
        // entries, in the order GetParameter uses.
        if (!float.IsNegativeInfinity(newValue[0])) timePearl = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) timePearl_Upgrade = newValue[1];
    }
}
