/*
 * A two-headed boss built from head1, head2 and a chain of body parts, which never moves itself
 * because its Movement is empty. Every changeHeadTime seconds, AutoChangeHead swaps the leading
 * head and rewires each part's SetTarget so the chain trails behind it. The health bar is
 * reparented to the leader. When Damaged brings HP to maxHP - HPLostLimit or below,
 * DestroyCurrentHead removes the leading head for good, hands the lead to the other head, and
 * clears canChangeHead so no further swaps happen. On death every part is stopped and the whole
 * object is destroyed after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bilaterus : Enemies
{
    [SerializeField]
    private BilaterusHead head1, head2;
    [SerializeField]
    private BilaterusBody[] bodyParts;
    [SerializeField]
    private float changeHeadTime;
    [SerializeField]
    private int HPLostLimit;
    private BilaterusHead currentHead;
    private bool canChangeHead = true;
    private int partNumber;
    private EnemiesSpawner enemiesSpawner;
    private float showTextDuration;

    protected override void Start()
    {
        // This sets the shared state directly rather than calling base.Start. HPChanged(0) runs
        // the HP-change path without altering the freshly set HP.
        isUpgraded = GameData.playerData.currentTank > 4;
        Fishes = GamePlayController.Instance._Fishes;
        EnemyContainer = GamePlayController.Instance._Enemies;

        GameManager.SoundAudio.PlayOneShot(roarClip);
        HP = maxHP;
        HPChanged(0);
        InitPet();

        // The rewiring loops index partNumber - 1, so they assume at least one body part.
        partNumber = bodyParts.Length;
        // On this first run currentHead is still null, so it does not equal head1. The else branch
        // runs and makes head1 the leader.
        StartCoroutine(AutoChangeHead());
    }

    /// <summary>
    /// Returns null only while no head has been chosen yet.
    /// </summary>
    public Transform GetCurrentHead()
    {
        if (currentHead == null)
        {
            return null;
        }
        return currentHead.transform;
    }

    void DestroyCurrentHead()
    {
        // Clearing this flag lets the pending AutoChangeHead exit on its next run and makes
        // Damaged skip this method from now on.
        canChangeHead = false;
        if (currentHead == head1)
        {
            currentHead = head2;

            head2.ChangeActiveStatus(true);

            // With head2 leading, each part follows the next and the last follows head2. With 3
            // parts: 0 follows 1, 1 follows 2, and 2 follows head2.
            for (int i = 0; i < partNumber - 1; i++)
            {
                bodyParts[i].SetTarget(bodyParts[i + 1].transform);
            }
            bodyParts[partNumber - 1].SetTarget(head2.transform);

            GamePlayController.Instance.AddSmoke(head1.transform.position, true);
            // The local position is saved and restored so the bar keeps the same offset under its
            // new parent.
            Vector3 temp = healthBar.transform.parent.localPosition;
            healthBar.transform.parent.parent = currentHead.transform;
            healthBar.transform.parent.localPosition = temp;

            Destroy(head1.gameObject);
        }
        else
        {
            currentHead = head1;
            head1.ChangeActiveStatus(true);

            // The chain is reversed: with 3 parts, 2 follows 1, 1 follows 0, and 0 follows head1.
            for (int i = 0; i < partNumber - 1; i++)
            {
                bodyParts[i + 1].SetTarget(bodyParts[i].transform);
            }
            bodyParts[0].SetTarget(head1.transform);

            GamePlayController.Instance.AddSmoke(head2.transform.position, true);
            Vector3 temp = healthBar.transform.parent.localPosition;
            healthBar.transform.parent.parent = currentHead.transform;
            healthBar.transform.parent.localPosition = temp;

            Destroy(head2.gameObject);
        }
    }

    /// <summary>
    /// With maxHP 100 and HPLostLimit 30, the first hit that leaves HP at 70 or less destroys a
    /// head. Because canChangeHead is then false, this happens only once.
    /// </summary>
    public void Damaged(int damage)
    {
        HPChanged(-damage);
        if (canChangeHead && HP <= maxHP - HPLostLimit)
        {
            DestroyCurrentHead();
        }
    }

    /// <summary>
    /// The IsDead guard makes the drop and sound happen once. Detaching from the container first
    /// means childCount counts only the other enemies, and the mode returns to Normal when none
    /// remain. The dropped item appears at the current head's position.
    /// </summary>
    public override void DiedDropItem()
    {
        if (IsDead)
            return;
        IsDead = true;
        transform.parent = null;
        if (EnemyContainer.childCount < 1)
        {
            GamePlayController.Instance.ChangeMode(Mode.Normal, false);
        }
        GameManager.SoundAudio.PlayOneShot(dieClip);
        if (ItemHold != null)
        {
            Instantiate(ItemHold, currentHead.transform.position, Quaternion.identity, GamePlayController.Instance._Coins);
        }
        StartCoroutine(Die());
    }

    protected override IEnumerator Die()
    {
        // A head removed by DestroyCurrentHead compares equal to null here, so it is skipped.
        if (head1 != null)
        {
            head1.DestroyBody();
        }
        if (head2 != null)
        {
            head2.DestroyBody();
        }
        for (int i = 0; i < partNumber; i++)
        {
            bodyParts[i].DestroyBody();
        }

        GameManager.SoundAudio.PlayOneShot(dieClip);
        // The 0.8 s wait keeps the stopped parts on screen before the whole object, parts
        // included, is destroyed.
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }

    public override void Movement()
    {
    }

    /// <summary>
    /// Besides swapping the leader, the idle head is attached to the tail end of the chain. When
    /// head2 leads, head1 follows part 0; when head1 leads, head2 follows the last part.
    /// </summary>
    IEnumerator AutoChangeHead()
    {
        if (canChangeHead)
        {
            if (currentHead == head1)
            {
                currentHead = head2;

                Vector3 temp = healthBar.transform.parent.localPosition;
                healthBar.transform.parent.parent = currentHead.transform;
                healthBar.transform.parent.localPosition = temp;

                head1.ChangeActiveStatus(false);
                head2.ChangeActiveStatus(true);

                for (int i = 0; i < partNumber - 1; i++)
                {
                    bodyParts[i].SetTarget(bodyParts[i + 1].transform);
                }
                bodyParts[partNumber - 1].SetTarget(head2.transform);
                head1.SetTarget(bodyParts[0].transform);
            }
            else
            {
                currentHead = head1;

                Vector3 temp = healthBar.transform.parent.localPosition;
                healthBar.transform.parent.parent = currentHead.transform;
                healthBar.transform.parent.localPosition = temp;

                head1.ChangeActiveStatus(true);
                head2.ChangeActiveStatus(false);

                for (int i = 0; i < partNumber - 1; i++)
                {
                    bodyParts[i + 1].SetTarget(bodyParts[i].transform);
                }
                head2.SetTarget(bodyParts[partNumber - 1].transform);
                bodyParts[0].SetTarget(head1.transform);
            }
            yield return new WaitForSeconds(changeHeadTime);
            StartCoroutine(AutoChangeHead());
        }
    }

    /// <summary>
    /// The slot order here is speed, maxHP, delayEatingDuration, HPLostLimit, changeHeadTime.
    /// </summary>
    public override float[] GetParameter()
    {
        float[] para = new float[5];
        para[0] = speed;
        para[1] = maxHP;
        para[2] = delayEatingDuration;
        para[3] = HPLostLimit;
        para[4] = changeHeadTime;
        return para;
    }

    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0]))
            speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1]))
            maxHP = (int)newValue[1];
        if (!float.IsNegativeInfinity(newValue[2]))
            delayEatingDuration = newValue[2];
        if (!float.IsNegativeInfinity(newValue[3]))
            HPLostLimit = (int)newValue[3];
        if (!float.IsNegativeInfinity(newValue[4]))
            changeHeadTime = newValue[4];

        // The same array goes to every direct child, and each child must carry an Enemies
        // component. BilaterusBody reads only slots 0 and 2 of it.
        foreach (Transform body in transform)
        {
            body.GetComponent<Enemies>().SetParameter(newValue);
        }
    }
}
