/*
 * A Fish that wanders along the bottom and jumps at small fish. FindFood picks the horizontally
 * closest live "Small Fish" below the tank midpoint. Movement then runs toward it and launches a
 * jump when it is close. The jump rises to just under the midpoint, and the fish falls with
 * growing speed until a Ground trigger resets it. Hunger drains as in other fish and can kill it.
 */
using UnityEngine;

public class GuppyCruncher : Fish
{
    private const float jumpForce = 4f;
    [Space(5f)]
    private float targetMaxY;
    [Space(5f)]
    private float jumpMaxY;
    private Transform Fishes;

    protected override void Start()
    {
        // The cutoff is the vertical middle of the tank; for a tank from -4 to 4 it is 0.
        targetMaxY = GamePlayController.Instance.tank_minY + (GamePlayController.Instance.tank_maxY - GamePlayController.Instance.tank_minY) * 0.5f;
        // The jump peaks a third of the collider height below the cutoff.
        jumpMaxY = targetMaxY - gameObject.GetComponent<Collider2D>().bounds.size.y / 3;
        Fishes = GamePlayController.Instance._Fishes;
        base.Start();
    }

    protected override System.Collections.IEnumerator ChangedMovement(float time)
    {
        // The direction is re-randomised only while grounded, alive and not chasing.
        if (!SeenFood && FishMovement.y == 0 && !IsDead)
        {
            FishMovement.x = Random.Range(-1f, 1f);
        }

        yield return new WaitForSeconds(time);
        // Each run starts the next one, giving a repeating timer with the same period.
        StartCoroutine(ChangedMovement(time));
    }

    protected override void Movement()
    {
        if (IsDead) return;

        if (target != null)
        {
            if (FishMovement.y == 0)
            {
                FishMovement.x = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, 0, 0)).x;

                // The x direction has magnitude 1, so a jump starts once the target is within one
                // unit horizontally.
                if (Mathf.Abs(FishMovement.x) >= Mathf.Abs(target.position.x - transform.position.x))
                {
                    FishMovement.y = jumpForce;
                }
            }

            // At the apex the sign flips, so the fall starts at the speed the rise had reached.
            if (FishMovement.y > 0)
            {
                if (transform.position.y >= jumpMaxY)
                {
                    FishMovement.y = -FishMovement.y;
                }
            }

            // Upward speed above 2 shrinks by a factor of 1.03 each step (4, 3.88, 3.77, ...) and
            // holds once at or below 2. A negative speed grows 3% each step until Ground resets
            // it.
            if (FishMovement.y > 2)
            {
                FishMovement.y = FishMovement.y / 1.03f;
            }
            else if (FishMovement.y < 0)
            {
                FishMovement.y = FishMovement.y * 1.03f;
            }

            // Chasing moves horizontally at 2.5 times the wander speed.
            myBody.velocity = new Vector2(FishMovement.x * speed * 2.5f, FishMovement.y);
        }
        else
        {
            if (FishMovement.y > 0)
            {
                if (transform.position.y >= jumpMaxY)
                {
                    FishMovement.y = -FishMovement.y;
                }
            }

            if (FishMovement.y > 2)
            {
                FishMovement.y = FishMovement.y / 1.03f;
            }
            else if (FishMovement.y < 0)
            {
                FishMovement.y = FishMovement.y * 1.03f;
            }

            myBody.velocity = new Vector2(FishMovement.x * speed, FishMovement.y);
        }

        // Hunger drops only in Normal mode.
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

        if (hungry <= MAX_HUNGRY / 2)
        {
            myAni.SetBool("Hungry", true);
        }
        if (hungry <= 0)
        {
            GameManager.SoundAudio.PlayOneShot(dieClip);
            Die();
        }
    }

    protected override void FixedUpdate()
    {
        Movement();
        FindFood("Small Fish");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Eating uses the same LIMITED_HUNGRY threshold as FindFood and happens only if the
        // guppy's BeEaten returns true.
        if (collision.tag == "Small Fish" && !IsDead && hungry < LIMITED_HUNGRY)
        {
            if (collision.GetComponent<Guppy>().BeEaten())
            {
                myAni.SetTrigger("Eat");
                FeedFood(0);
                target = null;
            }
        }
        else if (collision.tag == "Ground")
        {
            // Landing ends the jump, letting ChangedMovement and the jump trigger in Movement run
            // again.
            FishMovement.y = 0;
            base.OnTriggerEnter2D(collision);
        }
    }

    protected override void FindFood(string foodTag)
    {
        if (hungry >= LIMITED_HUNGRY || IsDead) return;

        // A new search runs only when the current target is missing, inactive or dead, or has
        // risen to the cutoff.
        if (target == null || !target.gameObject.activeInHierarchy || target.GetComponent<Fish>().IsDead || target.position.y >= targetMaxY)
        {
            int foodListSize = Fishes.childCount;
            float low_distance = float.MaxValue;
            target = null;

            if (foodListSize > 0)
            {
                foreach (Transform food in Fishes)
                {
                    if (food == null) continue;

                    if (food.tag == foodTag)
                    {
                        if (food.transform.position.y < targetMaxY)
                        {
                            if (Mathf.Abs(food.transform.position.x - transform.position.x) < low_distance
                                && food.gameObject.activeInHierarchy
                                && !food.GetComponent<Fish>().IsDead)
                            {
                                low_distance = Mathf.Abs(food.transform.position.x - transform.position.x);
                                target = food;
                            }
                        }
                    }
                }

                if (target != null)
                {
                    // On first sighting, an existing overlap is handled at once, because it would
                    // raise no new enter event.
                    if (!SeenFood)
                    {
                        SeenFood = true;
                        Collider2D foodCollider = target.GetComponent<Collider2D>();
                        if (foodCollider != null && foodCollider.IsTouching(gameObject.GetComponent<Collider2D>()))
                        {
                            OnTriggerEnter2D(foodCollider);
                        }
                    }
                }
                else
                {
                    SeenFood = false;
                }
            }
            else
            {
                SeenFood = false;
            }
        }
    }
}
