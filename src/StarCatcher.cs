/*
 * A pet fish that chases stars. Each physics step it moves and, once hungry, looks for a "Star"
 * through FindTargetFood, steering horizontally toward it. Hunger drains only in Normal mode.
 * Touching a star while hungry eats it, feeds the fish and spawns ItemHold under the coins
 * container, tweened to the tank top in 0.75 seconds.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class StarCatcher : Fish
{
    /// <summary>
    /// Does not call base.Start; it sets up the body, animator, coins container and pet data itself
    /// before starting the wander timer.
    /// </summary>
    protected override void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        myAni = GetComponent<Animator>();
        Coins = GamePlayController.Instance._Coins;

        InitPet();

        StartCoroutine(ChangedMovement(timeChanged));
    }

    protected override IEnumerator ChangedMovement(float time)
    {
        if (!SeenFood && !IsDead)
        {
            FishMovement.x = Random.Range(-1f, 1f);
        }

        yield return new WaitForSeconds(time);
        StartCoroutine(ChangedMovement(time));
    }

    protected override void Movement()
    {
        if (IsDead) return;

        if (SeenFood)
        {
            // Chasing moves at 2.5 times the wander speed.
            myBody.velocity = FishMovement * speed * 2.5f;
        }
        else
        {
            myBody.velocity = FishMovement * speed;
        }

        if (GamePlayController.Instance.currentMode == Mode.Normal)
        {
            hungry -= Time.deltaTime * hungry_point;
        }

        if (hungry < LIMITED_HUNGRY)
        {
            if (hungryPointer != null)
            {
                hungryPointer.SetActive(true);
            }
        }

        if (hungry <= MAX_HUNGRY / 2) myAni.SetBool("Hungry", true);
        if (hungry <= 0)
        {
            GameManager.SoundAudio.PlayOneShot(dieClip);
            Die();
        }
    }

    protected override void FixedUpdate()
    {
        Movement();
        FindFood("Star");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Anything other than an edible star while hungry goes to the base handler.
        if (!IsDead && hungry < LIMITED_HUNGRY && collision.tag == "Star")
        {
            var coin = collision.gameObject.GetComponent<Star>();
            // The flag stops a second trigger from eating the same star before Destroy takes
            // effect at the end of the frame.
            if (!coin.isEaten)
            {
                coin.isEaten = true;
                FeedFood();
                Destroy(collision.gameObject);
            }
        }
        else
        {
            base.OnTriggerEnter2D(collision);
        }
    }

    protected override void FindFood(string foodTag)
    {
        if (hungry < LIMITED_HUNGRY && !IsDead)
        {
            FindTargetFood(foodTag);

            if (target != null)
            {
                if (!SeenFood)
                {
                    SeenFood = true; // the fish has sensed for the food
                    Collider2D foodCollider = target.GetComponent<Collider2D>();
                    if (foodCollider != null && foodCollider.IsTouching(gameObject.GetComponent<Collider2D>()))
                    {
                        OnTriggerEnter2D(foodCollider);
                    }
                }

                // Within 0.05 units horizontally the fish stops instead of overshooting the star.
                if (Mathf.Abs(target.transform.position.x - transform.position.x) > 0.05f)
                {
                    FishMovement = Vector3.Normalize(new Vector3(target.transform.position.x - transform.position.x,
                                                                     0,
                                                                     0));
                }
                else
                {
                    FishMovement = Vector3.zero;
                }
            }
            else
            {
                SeenFood = false; // the fish lost sights of foods
            }
        }
        else
        {
            SeenFood = false; // the fish lost sights of foods
        }
    }

    /// <summary>
    /// This parameterless overload feeds through the base FeedFood with 0, then spawns the reward.
    /// </summary>
    void FeedFood()
    {
        base.FeedFood(0);

        SpawnItem();
    }

    void SpawnItem()
    {
        if (!IsDead)
        {
            var instance = Instantiate(ItemHold,
                transform.position,
                Quaternion.identity);
            instance.transform.SetParent(Coins);
            instance.transform.DOMoveY(GamePlayController.Instance.tank_maxY, 0.75f);
        }
    }
}
