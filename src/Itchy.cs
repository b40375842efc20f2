/*
 * Itchy hunts enemies. A self-rescheduling ChangedMovement coroutine asks FindEnemy for a target
 * and aims at it, or picks a random direction when none is eligible. Movement applies that
 * direction at 2.5× speed while an enemy is seen. Damage comes from OnTriggerStay2D against
 * "ShootingZone" colliders, and the Attacked flag with DelayEachAttack makes a cooldown. When
 * isUpgraded is set, Start swaps in the upgrade stats.
 */
using UnityEngine;
using System.Collections;

public class Itchy : Pet_Fish {
    [SerializeField] float speed_Upgrade;

    [SerializeField] int AttackDamage;
    [SerializeField] int AttackDamage_Upgrade;
    bool Attacked;

    bool SeenEnemies;

    Transform enemies;

    public float timeChangedInAttack;

    [SerializeField] float delayAttackTime;
    [SerializeField] float delayAttackTime_Upgrade;

    [SerializeField] AudioClip attackClip;


    #region Base Method

    public override void Start() {

        enemies = GamePlayController.Instance._Enemies;

        base.Start();

        // The upgrade replaces delay, damage and speed outright rather than adding to them. It is
        // applied once, after base.Start.
        if (isUpgraded) {
            delayAttackTime = delayAttackTime_Upgrade;
            AttackDamage = AttackDamage_Upgrade;
            speed = speed_Upgrade;
        }
    }

    #endregion

    #region Main Ability

    /// <summary>
    /// The wait is timeChangedInAttack when chasing or in battle mode and timeChangedVelocity
    /// otherwise. Each pass starts the next one.
    /// </summary>
    public override IEnumerator ChangedMovement(float time) {
        Transform targetAlien = FindEnemy();

        if (targetAlien == null) {
            myAni.SetBool("Attack", false);
            float tempX = FishMovement.x;
            FishMovement.x = Random.Range(-1f, 1f);
            FishMovement.y = Random.Range(-1f, 1f);
            _UpdateScale(tempX);
            SeenEnemies = false;
            if (GamePlayController.Instance.currentMode == Mode.Battle)
                yield return new WaitForSeconds(timeChangedInAttack);
            else
                yield return new WaitForSeconds(timeChangedVelocity);
            StartCoroutine(ChangedMovement(time));
        }
        else {
            // The animator's Attack flag follows whether a target was found on this pass.
            myAni.SetBool("Attack", true);
            float tempX = FishMovement.x;
            FishMovement = Vector3.Normalize(new Vector3(targetAlien.position.x - transform.position.x, targetAlien.position.y - transform.position.y, 0));
            _UpdateScale(tempX);
            SeenEnemies = true;
            yield return new WaitForSeconds(timeChangedInAttack);
            StartCoroutine(ChangedMovement(timeChangedInAttack));
        }
    }

    /// <summary>
    /// Returns the first eligible child of the enemy container. A PsychoSquid is skipped unless it
    /// is in attack mode. A Bilaterus is replaced by its current head, and a null head moves the
    /// search on. Any other type is returned directly, and null is returned when nothing qualifies.
    /// </summary>
    Transform FindEnemy() {
        int size = enemies.childCount;
        if (size < 1) return null;

        Transform Enemy = null;

        for (int i = 0; i < size; i++) {
            Enemy = enemies.GetChild(i);

            switch (Enemy.GetComponent<Enemies>().alienType) {
                case EnemyName.PsychoSquid:
                    if (!Enemy.GetComponent<PsychoSquid>().IsAttackMode())
                        Enemy = null;
                    break;

                case EnemyName.Bilaterus:
                    Enemy = Enemy.GetComponent<Bilaterus>().GetCurrentHead();
                    break;

                default:
                    break;
            }

            if (Enemy != null)
                break;
        }

        return Enemy;
    }

    /// <summary>
    /// The speed boost depends only on SeenEnemies, which ChangedMovement sets, so it changes at
    /// most once per pass.
    /// </summary>
    public override void Movement() {
        if (SeenEnemies)
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * (2.5f);
        else
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
    }


    /// <summary>
    /// Attacked stays true for `time` seconds, which blocks OnTriggerStay2D from hitting again.
    /// </summary>
    IEnumerator DelayEachAttack(float time) {
        Attacked = true;
        yield return new WaitForSeconds(time);
        Attacked = false;
    }

    /// <summary>
    /// Only shooting zones count, except those whose parent is tagged Missile or EnergyBall.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision) {
        if (collision.tag != "ShootingZone" || collision.transform.parent.tag == "Missile" || collision.transform.parent.tag == "EnergyBall")
            return;

        // The cooldown starts only when PetAttack reports a hit.
        if (!Attacked && collision.transform.parent.GetComponent<Enemies>().PetAttack(AttackDamage)) {
            GameManager.SoundAudio.PlayOneShot(attackClip);
            StartCoroutine(DelayEachAttack(delayAttackTime));
        }
    }

    #endregion

    #region Saving

    /// <summary>
    /// There are six slots, with base stats in 0–2 and upgrade stats in 3–5. Changing an upgrade
    /// slot after Start does not change the active stats, because Start copies them only once.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[6];
        value[0] = speed;
        value[1] = AttackDamage;
        value[2] = delayAttackTime;
        value[3] = speed_Upgrade;
        value[4] = AttackDamage_Upgrade;
        value[5] = delayAttackTime_Upgrade;

        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) AttackDamage = (int)newValue[1];
        if (!float.IsNegativeInfinity(newValue[2])) delayAttackTime = newValue[2];
        if (!float.IsNegativeInfinity(newValue[3])) speed_Upgrade = newValue[3];
        if (!float.IsNegativeInfinity(newValue[4])) AttackDamage_Upgrade = (int)newValue[4];
        if (!float.IsNegativeInfinity(newValue[5])) delayAttackTime_Upgrade = newValue[5];
    }

    #endregion
}
