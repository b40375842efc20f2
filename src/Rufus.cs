/*
 * Rufus moves only horizontally, chasing the enemy FindEnemy picks and damaging it on contact.
 * ChangedMovement either wanders at random when no enemy qualifies or heads straight toward the
 * target's x position. Movement applies 2.5× speed while an enemy is seen. OnTriggerStay2D deals
 * AttackDamage through Enemies.PetAttack, and DelayEachAttack enforces a cooldown between hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rufus : Pet_Fish
{
    bool Attacked;
    bool SeenEnemies;
    [SerializeField] private float delayAttackTime;
    [SerializeField] private AudioClip attackClip;
    public int AttackDamage = 100;
    Transform enemies;
    public float timeChangedInAttack;

    public override void Start()
    {
        // enemies must be set before base.Start, because base.Start immediately starts
        // ChangedMovement, whose first step calls FindEnemy on it.
        enemies = GamePlayController.Instance._Enemies;
        base.Start();

    }
    public override IEnumerator ChangedMovement(float time)
    {
        // The time argument is ignored; both branches wait on the fields instead.
        Transform targetAlien = FindEnemy();

        if (targetAlien == null)
        {
            myAni.SetBool("Attack", false);
            FishMovement.x = UnityEngine.Random.Range(-1f, 1f);
            SeenEnemies = false;
            if(GamePlayController.Instance.currentMode == Mode.Battle)
            {
                // In battle mode the idle wander also re-checks every timeChangedInAttack, so new
                // enemies are noticed on the attack cadence.
                yield return new WaitForSeconds(timeChangedInAttack);
            }
            else
            yield return new WaitForSeconds(timeChangedVelocity);
            StartCoroutine(ChangedMovement(time));
        }
        else
        {
            myAni.SetBool("Attack", true);
            // Only the x difference is kept, so the direction is -1, 0 or 1. For example, a target
            // at x 3 with Rufus at x 1 gives (1, 0, 0).
            FishMovement = Vector3.Normalize(new Vector3(targetAlien.position.x - transform.position.x, 0, 0));
            SeenEnemies = true;
            yield return new WaitForSeconds(timeChangedInAttack);
            StartCoroutine(ChangedMovement(timeChangedInAttack));
        }
    }
    Transform FindEnemy()
    {
        int amount_of_Alien = enemies.childCount;
        Transform result = null;
        // The enemy with the smallest y wins; on a tie, the one found first is kept.
        float numb_minY = float.MaxValue;

        for (int i = 0; i < amount_of_Alien; ++i)
        {
            Transform target = enemies.GetChild(i);
            switch (target.GetComponent<Enemies>().alienType)
            {
                case EnemyName.PsychoSquid:
                    // A PsychoSquid counts only while in attack mode; otherwise it is skipped.
                    if (!target.GetComponent<PsychoSquid>().IsAttackMode()) target = null;
                    break;
                case EnemyName.Bilaterus:
                    // A Bilaterus is tracked through its current head's transform. If that is
                    // null, the enemy is skipped.
                    target = target.GetComponent<Bilaterus>().GetCurrentHead();
                    break;
            }

            if (target != null)
            {
                if (target.position.y < numb_minY)
                {
                    numb_minY = target.position.y;
                    result = target;
                }
            }
        }
        return result;
    }
    public override void Movement()
    {
        if (SeenEnemies)
        {
            // Chasing doubles the speed plus half: speed 2 becomes 5.
            myBody.velocity = new Vector2(FishMovement.x, 0) * speed * 2.5f;
        }
        else
            myBody.velocity = new Vector2(FishMovement.x, 0) * speed;
    }

    IEnumerator DelayEachAttack(float time)
    {
        // While Attacked is true, further trigger contacts deal no damage.
        Attacked = true;
        yield return new WaitForSeconds(time);
        Attacked = false;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Only a ShootingZone whose parent is not a Missile or EnergyBall counts as a hittable
        // enemy.
        if (collision.tag == "ShootingZone" && collision.transform.parent.tag != "Missile" && collision.transform.parent.tag != "EnergyBall" && !Attacked)
        {
            // The cooldown and sound start only when PetAttack reports success.
            if (collision.transform.parent.GetComponent<Enemies>().PetAttack(AttackDamage))
            {
                GameManager.SoundAudio.PlayOneShot(attackClip);
                StartCoroutine(DelayEachAttack(delayAttackTime));

            }
        }
    }

    public override float[] GetParameter()
    {
        float[] tempArray = new float[3];
        tempArray[0] = speed;
        tempArray[1] = AttackDamage;
        tempArray[2] = delayAttackTime;

        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        // The damage is truncated to an int, so 150.9 becomes 150.
        if (!float.IsNegativeInfinity(newValue[1])) AttackDamage = (int)newValue[1];
        if (!float.IsNegativeInfinity(newValue[2])) delayAttackTime = newValue[2];

    }
}
