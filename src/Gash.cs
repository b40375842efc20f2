/*
 * Gash attacks enemies and, when hungry, eats guppies tagged "Small Fish". The ChangedMovement
 * coroutine loop aims at an enemy from FindEnemy or picks a random direction. Movement calls
 * FindFood each time to steer toward food. Fighting comes first: while SeenEnemies is set, food is
 * ignored and the Hungry countdown pauses. Damage is dealt from OnTriggerStay2D with a cooldown
 * flag, Attacked.
 */
using UnityEngine;
using System.Collections;

public class Gash : Pet_Fish {
    public int AttackDamage = 100;
    bool Attacked;

    bool SeenEnemies;
    bool isHungry;
    bool SeenFood;
    Transform enemies;

    [SerializeField] float timeChangedInAttack;
    [SerializeField] float hungryTime;
    [SerializeField] float delayAttackTime;

    [SerializeField] AudioClip attackClip;
    [SerializeField] AudioClip eatClip;

    #region Base Method

    public override void Start () {

        enemies = GamePlayController.Instance._Enemies;

        base.Start();
        StartCoroutine(Hungry());
    }

    #endregion

    #region Main Ability

    /// <summary>
    /// This does nothing useful unless Gash is hungry and not fighting. Otherwise it clears
    /// SeenFood so Movement drops back to normal speed.
    /// </summary>
    protected virtual void FindFood(string Food) {
        if (!isHungry || SeenEnemies)
            SeenFood = false;
        else {
            // The tag search returns some object with the tag, not necessarily the closest.
            GameObject food = GameObject.FindGameObjectWithTag(Food);
            if(food != null) {
                // The overlap check runs only when food is first seen, because a trigger enter is
                // not raised for a collider that already overlaps.
                if (!SeenFood) {
                    SeenFood = true;
                    Collider2D collider = food.GetComponent<Collider2D>();
                    if (collider != null && collider.IsTouching(gameObject.GetComponent<Collider2D>()))
                        OnTriggerEnter2D(collider);
                }

                float preX = FishMovement.x;
                FishMovement = Vector3.Normalize(new Vector3(food.transform.position.x - transform.position.x, food.transform.position.y - transform.position.y, 0));
                _UpdateScale(preX);
            } else {
                SeenFood = false;
            }
        }
    }

    /// <summary>
    /// Eating clears hunger and starts a fresh countdown before the next meal.
    /// </summary>
    protected virtual void FeedFood() {
        myAni.SetTrigger("Eat");
        GameManager.SoundAudio.PlayOneShot(eatClip);
        isHungry = false;
        SeenFood = false;
        StartCoroutine(Hungry());
    }

    /// <summary>
    /// Time counts down only on frames with no enemy seen. With hungryTime 10 and 3 s of fighting,
    /// hunger returns after about 13 s.
    /// </summary>
    IEnumerator Hungry() {
        float time = hungryTime;
        while (time > 0) {
            if (!SeenEnemies) time -= Time.deltaTime;
            yield return null;
        }
        isHungry = true;
    }

    /// <summary>
    /// Each pass reschedules itself. The wait is timeChangedInAttack in battle mode or when
    /// chasing, and timeChangedVelocity otherwise.
    /// </summary>
    public override IEnumerator ChangedMovement(float time) {
        Transform targetAlien = FindEnemy();

        if(targetAlien == null) {
            myAni.SetBool("Attack", false);
            // The food direction set by FindFood is kept instead of being replaced by a random
            // one.
            if(!SeenFood) {
                float tempX = FishMovement.x;
                FishMovement.x = Random.Range(-1f, 1f);
                FishMovement.y = Random.Range(-1f, 1f);
                _UpdateScale(tempX);
            }
            SeenEnemies = false;
            if (GamePlayController.Instance.currentMode == Mode.Battle)
                yield return new WaitForSeconds(timeChangedInAttack);
            else
                yield return new WaitForSeconds(timeChangedVelocity);
            StartCoroutine(ChangedMovement(time));
        } else {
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
    /// Returns the first eligible enemy. A PsychoSquid counts only in attack mode. A Bilaterus is
    /// swapped for its current head, and when that is null the search moves on. Any other type is
    /// returned as is.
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

    public override void Movement() {
        FindFood("Small Fish");
        if (SeenEnemies || SeenFood)
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * (2.5f);
        else
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
    }


    IEnumerator DelayEachAttack(float time) {
        Attacked = true;
        yield return new WaitForSeconds(time);
        Attacked = false;
    }


    void OnTriggerStay2D(Collider2D collision) {
        // Only "ShootingZone" colliders can be hit, and those parented to a Missile or EnergyBall
        // are skipped.
        if (collision.tag != "ShootingZone" || collision.transform.parent.tag == "Missile" || collision.transform.parent.tag == "EnergyBall")
            return;

        // The sound and cooldown start only when PetAttack returns true. Attacked then blocks
        // further hits for delayAttackTime.
        if (!Attacked && collision.transform.parent.GetComponent<Enemies>().PetAttack(AttackDamage)) {
            GameManager.SoundAudio.PlayOneShot(attackClip);

            StartCoroutine(DelayEachAttack(delayAttackTime));
        }
    }

    #endregion


    void OnTriggerEnter2D(Collider2D collision) {
        // This uses the same gate as FindFood, so contact with a guppy is ignored while full or
        // fighting.
        if (!isHungry || SeenEnemies)
            return;
        if(collision.tag == "Small Fish" && collision.GetComponent<Guppy>().BeEaten()) {
            FeedFood();
        }
    }



    #region Saving

    /// <summary>
    /// AttackDamage is stored as a float; SetParameter truncates it back to an int.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[4];
        value[0] = speed;
        value[1] = AttackDamage;
        value[2] = delayAttackTime;
        value[3] = hungryTime;

        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) AttackDamage = (int)newValue[1];
        if (!float.IsNegativeInfinity(newValue[2])) delayAttackTime = newValue[2];
        if (!float.IsNegativeInfinity(newValue[3])) hungryTime = newValue[3];
    }

    #endregion
}
