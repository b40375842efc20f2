/*
 * One head of a two-headed enemy whose parent object carries the Bilaterus component, which this
 * head reports damage to. The parent switches heads through ChangeActiveStatus. The active head
 * wanders, chases food once its eating delay ends, eats fish on contact and recoils from bullets.
 * The inactive head ignores hits and only steers toward whatever transform SetTarget gave it.
 * Awake must run before ChangeActiveStatus, which uses the animator it caches. The isActiveHead
 * flag and deplayTime decide which movement branch runs each time Movement is called.
 */
using UnityEngine;
using System.Collections;

public class BilaterusHead : Enemies
{
    bool isActiveHead;
    Bilaterus bilaterus;
    [SerializeField] SpriteRenderer bilaterusHealthBar;

    void Awake()
    {
        myBody = GetComponent<Rigidbody2D>();
        myAni = GetComponent<Animator>();
        // Assumes the head is a direct child of the Bilaterus object; a missing parent component
        // makes every later Damaged call fail.
        bilaterus = transform.parent.GetComponent<Bilaterus>();
    }

    protected override void Start()
    {
        isUpgraded = GameData.playerData.currentTank > 4;
        Fishes = GamePlayController.Instance._Fishes;
        EnemyContainer = GamePlayController.Instance._Enemies;

        healthBarScale = bilaterusHealthBar.transform.parent.localScale;
        EnemiesMovement = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        _UpdateScale(0);

        isFull = true;
        HP = maxHP;

        StartCoroutine(DelayEating(delayEatingDuration));
        StartCoroutine(ChangedMovement(3f));
    }

    public void ChangeActiveStatus(bool isActive)
    {
        isActiveHead = isActive;
        myAni.SetBool("IsActive", isActive);
        // Clears any bullet recoil so the newly chosen head starts from normal movement.
        deplayTime = 0;
        if (isActive)
        {
            _UpdateScale(0);
            // Only the active head drives the shared health bar; the inactive head sets healthBar
            // to null.
            healthBar = bilaterusHealthBar;
        }
        else
        {
            _UpdateScaleInactiveHead(0);
            healthBar = null;
        }
        target = null;
    }

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    public override void DeplayWhenBeShoot(Vector3 bulletPos, int damage, float time)
    {
        if (isActiveHead)
        {
            target = null;
            bilaterus.Damaged(damage);
            // The push points away from the bullet and grows with distance. A head at (3,1) hit
            // from (1,0) gets avoidVelo (4,2).
            avoidVelo = new Vector2(transform.position.x - bulletPos.x, transform.position.y - bulletPos.y) * 2;
            deplayTime = time;
        }
    }

    public override bool PetAttack(int damage)
    {
        if (isActiveHead)
        {
            bilaterus.Damaged(damage);
            return true;
        }
        return false;
    }

    public override void Movement()
    {
        if (IsDead) return;
        if (isActiveHead)
        {
            if (deplayTime > 0)
            {
                // Recoil velocity is held until deplayTime has been counted down by frame time.
                myBody.velocity = new Vector2(avoidVelo.x, avoidVelo.y);
                deplayTime -= Time.deltaTime;
            }
            else
            {
                if (!isFull)
                {
                    deplayTime = 0;
                    FindTarget();
                    if (target != null)
                    {
                        var tempX = EnemiesMovement.x;
                        EnemiesMovement = Vector3.Normalize(new Vector2(target.position.x - transform.position.x, target.position.y - transform.position.y));
                        _UpdateScale(tempX);
                    }
                }
                // While full or without a target, EnemiesMovement is the unnormalized random
                // vector from ChangedMovement, so speed can reach about 1.41 times speed.
                myBody.velocity = EnemiesMovement * speed;
            }
        }
        else if (target != null && Vector2.Distance(transform.position, target.position) > .8f)
        {
            var tempX = EnemiesMovement.x;
            EnemiesMovement = Vector3.Normalize(new Vector2(target.position.x - transform.position.x, target.position.y - transform.position.y));
            _UpdateScaleInactiveHead(tempX);
            myBody.velocity = EnemiesMovement * speed;
        }
    }

    void _UpdateScaleInactiveHead(float tempX)
    {
        // A product of zero or less means the horizontal direction flipped or started at zero.
        // Going from 0.5 to -0.3 gives -0.15, so the sprite is mirrored to face left.
        if (tempX * EnemiesMovement.x <= 0)
        {
            var scale = transform.localScale;
            if (EnemiesMovement.x > 0)
            {
                scale.x = Mathf.Abs(scale.x);
            }
            else if (EnemiesMovement.x < 0)
            {
                scale.x = -Mathf.Abs(scale.x);
            }
            transform.localScale = scale;
        }
    }

    protected override System.Collections.IEnumerator DelayEating(float time)
    {
        yield return new WaitForSeconds(time);
        isFull = false;
        if (isActiveHead)
        {
            FindTarget();
            if (target != null)
            {
                var tempTarget = target.GetComponent<Collider2D>();
                // Unity raises trigger enter only when contact begins, so prey already overlapping
                // when hunger returns is eaten through a direct call.
                if (tempTarget != null && tempTarget.IsTouching(gameObject.GetComponent<Collider2D>()))
                {
                    OnTriggerEnter2D(tempTarget);
                }
            }
        }
    }

    protected override IEnumerator ChangedMovement(float time)
    {
        if (!IsDead)
        {
            // A wandering direction is picked only when there is nothing live to chase. The
            // coroutine then restarts itself every time seconds for the object's lifetime.
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                var tempX = EnemiesMovement.x;
                EnemiesMovement.x = Random.Range(-1f, 1f);
                EnemiesMovement.y = Random.Range(-1f, 1f);
                if (isActiveHead)
                {
                    _UpdateScale(tempX);
                }
                else
                {
                    _UpdateScaleInactiveHead(tempX);
                }
            }
        }
        yield return new WaitForSeconds(time);
        StartCoroutine(ChangedMovement(time));
    }

    public void DestroyBody()
    {
        IsDead = true;
        // With IsDead set, Movement returns early, so this slow downward drift is never
        // overwritten.
        myBody.velocity = Vector2.down;
        myAni.SetTrigger("Die");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders on layer 9 are expected to carry a Fish component.
        if (!IsDead && collision.gameObject.layer == 9 && !isFull)
        {
            collision.gameObject.GetComponent<Fish>().BeEaten();
        }
    }

    public override void SetParameter(float[] newValue)
    {
        // Negative infinity marks a slot to leave unchanged. Slot 1 is not read here, but the
        // array needs at least three entries.
        if (!float.IsNegativeInfinity(newValue[0]))
        {
            speed = newValue[0];
        }
        if (!float.IsNegativeInfinity(newValue[2]))
        {
            delayEatingDuration = newValue[2];
        }
    }
}
