/*
 * Guppy is the basic fish: it eats Food and StarPotion, grows into GrowthFish, drops ItemHold
 * coins, and reacts to several pets. InitPet links the Wadsworth, Meryl, Gumbo and Zorf pets found
 * under the pet container. Each physics step, FixedUpdate picks one behaviour in priority order
 * (Wadsworth, then Gumbo, then normal food seeking) before the base Movement. Food is chosen by an
 * override of FindTargetFood and consumed in OnTriggerEnter2D, whose StarPotion branch can replace
 * or kill the fish. A Meryl boost runs as an extra coroutine beside SpawnItem and is tracked by
 * speedUpDuration.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Cá guppy là cá cơ bản nhất trong bể, có thể ăn thức ăn và starpotion
/// </summary>
public class Guppy : Fish
{
    [SerializeField]
    private GameObject GrowthFish;
    [SerializeField]
    private AudioClip growthClip;
    /// <summary>
    /// Decides the StarPotion outcome and the Wadsworth link: level 3 turns into a star guppy,
    /// levels 1 and 2 explode, and only levels 1 and 2 link to Wadsworth.
    /// </summary>
    [SerializeField]
    private int guppyLevel;                                     ///< idle khác nhau, starpotion khác nhau, idle khác nhau
    /// <summary>
    /// Growth total at which FeedFood swaps in GrowthFish; zero or less turns growing off.
    /// </summary>
    public int growthLimited;
    [HideInInspector]
    public Transform warsworth;                                 ///< đóng vai trò Đường đối với pet Warsworth
    protected Transform gumbo;                                   ///< mục tiêu warsworth và gumbo, di chuyển tới khi có pet
    private Zorf[] zorfList;

    /// <summary>
    /// Seconds left on the current Meryl boost; zero or less means no boost coroutine is counted as
    /// running.
    /// </summary>
    private float speedUpDuration;

    public override void InitPet()
    {
        base.InitPet();
        /// <summary>
        /// Nếu có pet Warsworth sẽ tìm warsworth đang ăn guppy nào không
        /// </summary>
        if (guppyLevel == 1 || guppyLevel == 2)
        {
            // Only levels 1 and 2 get this link, so for other levels warsworth stays null and
            // FixedUpdate never takes the Wadsworth branch.
            Wadsworth ewarsworth = GamePlayController.Instance._Pets.GetComponentInChildren<Wadsworth>();
            if (ewarsworth != null)
            {
                warsworth = ewarsworth.gameObject.transform;
                if (GamePlayController.Instance.currentMode != Mode.Normal)
                {
                    ewarsworth.CheckOpenMouth();
                }
            }
        }
        Meryl[] melist = GamePlayController.Instance._Pets.GetComponentsInChildren<Meryl>();
        if (melist.Length > 0)
        {
            foreach (Meryl pet in melist)
            {
                if (pet != null)
                {
                    // A guppy created or revived during a Meryl boost joins it for the time still
                    // remaining; with several Meryls, StartSpeedUpSpawnItem keeps the longest
                    // remaining time.
                    if (pet.speedUpTimeRemain > 0)
                    {
                        StartSpeedUpSpawnItem(pet.speedUpAmount, pet.speedUpTimeRemain);
                    }
                }
            }
        }

        Gumbo egumbo = GamePlayController.Instance._Pets.GetComponentInChildren<Gumbo>();
        if(egumbo != null)
        {
            gumbo = egumbo.gameObject.transform;
        }

        zorfList = GamePlayController.Instance._Pets.GetComponentsInChildren<Zorf>();
    }
    protected override void FeedFood(int food)
    {
        base.FeedFood(food);
        // StarPotion meals call FeedFood with 0, so only Food pellets move growth towards this
        // limit.
        if (growth >= growthLimited && GrowthFish != null && growthLimited > 0)
        {
            GamePlayController.Instance.Growth(growthClip,guppyLevel + 1, FishName.Guppy);
            GameObject upgradedFish = Instantiate(GrowthFish, transform.position, Quaternion.identity);
            upgradedFish.transform.SetParent(GamePlayController.Instance._Fishes);
            Destroy(this.gameObject);
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // A dead guppy ignores food, potions and Wadsworth, and only the base ground handling
        // applies.
        if (IsDead == true)
        {
            base.OnTriggerEnter2D(collision);
        }
        else if (collision.tag == "StarPotion" && hungry < LIMITED_HUNGRY)
        {
            StarPotion sol = collision.gameObject.GetComponent<StarPotion>();
            if (sol.isEaten == false)
            {
                sol.isEaten = true;
                myAni.SetTrigger("Eat");
                // A potion resets hunger but adds no growth.
                FeedFood(0);
                if (guppyLevel == 3)
                {
                    var star = Instantiate(sol.starGuppy, transform.position, Quaternion.identity);
                    star.transform.SetParent(GamePlayController.Instance._Fishes);
                    Destroy(this.gameObject);
                }
                else if(guppyLevel > 0 && guppyLevel<3)
                {
                    Explode();
                }
                // The potion is destroyed in every outcome, including after the fish itself was
                // replaced or exploded.
                Destroy(collision.gameObject);
            }
        }
        else if (collision.tag == "Food" && hungry < LIMITED_HUNGRY)
        {
            Food food = collision.gameObject.GetComponent<Food>();
            if (food.isEaten == false)
            {
                food.isEaten = true;
                myAni.SetTrigger("Eat");
                FeedFood(food.growthpoint);
                Destroy(collision.gameObject);
            }
        }
        else if (collision.tag == "Warsworth" && warsworth != null && GamePlayController.Instance.currentMode != Mode.Normal)
        {
            warsworth.GetComponent<Wadsworth>().AddGuppy(gameObject);
            // After being handed to Wadsworth the guppy swims off in a random direction in [-1.2,
            // 1.2] on each axis. It faces that way by flipping the sign of its x scale directly,
            // so no Rotate trigger is sent.
            FishMovement.x = Random.Range(-1.2f, 1.2f);
            FishMovement.y = Random.Range(-1.2f, 1.2f);
            Vector3 temp = transform.localScale;
            if (FishMovement.x > 0)
            {
                temp.x = -Mathf.Abs(temp.x);
            }
            else if (FishMovement.x < 0)
            {
                temp.x = Mathf.Abs(temp.x);
            }
            transform.localScale = temp;
        }
    }
    public void StartSpeedUpSpawnItem(float speedChange, float duration)
    {
        // If no boost is running, a new coroutine starts; a running boost is only extended to a
        // longer duration and keeps its original speed. For example, with 2 s left, a call with 5
        // sets 5, while a call with 1 changes nothing.
        if(speedUpDuration <= 0)
        {
            speedUpDuration = duration;
            StartCoroutine(SpeedUpSpawnItem(speedChange));
        }
        else if(speedUpDuration < duration)
        {
            speedUpDuration = duration;
        }
    }
    private IEnumerator SpeedUpSpawnItem(float speedChange)
    {
        // The interval is the normal minimum spawn time divided by the boost factor. For example,
        // with time_Min 4 and factor 2, coins drop every 2 s; a 5 s boost drops at 0, 2 and 4 s as
        // the duration goes 5 → 3 → 1 → -1.
        float delayTime = time_Min / speedChange;
        while (speedUpDuration > 0)
        {
            // Spawns are skipped while dead or in Battle, but the timer keeps running down.
            if (ItemHold != null && IsDead == false && GamePlayController.Instance.currentMode != Mode.Battle)
            {
                GameObject o = Instantiate(ItemHold, transform.position, Quaternion.identity);
                o.transform.SetParent(Coins);
            }
            yield return new WaitForSeconds(delayTime);
            speedUpDuration -= delayTime;
        }
    }
    protected override void FixedUpdate()
    {
        if (IsDead == false)
        {
            // The Wadsworth branch is checked first, so outside Normal mode a guppy with a
            // Wadsworth link never follows Gumbo.
            if (GamePlayController.Instance.currentMode != Mode.Normal && warsworth != null)
            {
                FindWarsworth();
            }
            else if(GamePlayController.Instance.currentMode == Mode.Battle && gumbo != null)
            {
                FindGumbo();
            }
            else
            {
                canAutoChangeMovement = true;
                if(GamePlayController.Instance.currentMode != Mode.Battle)
                {
                    // The tag is only passed through: the Guppy FindTargetFood ignores it and
                    // takes the nearest child of any tag.
                    FindFood("StarPotion");
                    if(hungry < LIMITED_HUNGRY && zorfList != null)
                    {
                        foreach(Zorf zorf in zorfList)
                        {
                            if(zorf != null && zorf.canFeedFood == true)
                            {
                                zorf.RequestFood();
                            }
                        }
                    }
                }
            }
            Movement();
        }
    }
    protected override void FindTargetFood(string foodTag)
    {
        // A target is kept until it is destroyed, since a destroyed object then compares equal to
        // null, so the fish does not switch to a closer pellet mid-chase.
        if (target != null)
        {
            return;
        }

        target = null;
        Transform parent = GamePlayController.Instance._Foods;            //tạo transform để lưu trữ child của food container
        float distance = float.MaxValue;                 //biến lưu trữ khoảng cách
        foreach (Transform child in parent)
        {
            var tempDis = Vector2.Distance(child.position, transform.position);
            if (tempDis < distance)
            {
                distance = tempDis;
                target = child;
            }
        }

        // Zorf-dropped food competes on distance with the regular food container, and the closer
        // of the two wins.
        parent = GamePlayController.Instance._ZorfFoods;

        foreach (Transform child in parent)
        {
            var tempDis = Vector2.Distance(child.position, transform.position);
            if (tempDis < distance)
            {
                distance = tempDis;
                target = child;
            }
        }
    }
    private void FindWarsworth()
    {
        canAutoChangeMovement = false;
        // Here the direction does not go through _UpdateScale, so the guppy's facing is not
        // updated while it follows Wadsworth.
        FishMovement = Vector3.Normalize(new Vector3(warsworth.position.x - transform.position.x, warsworth.position.y - transform.position.y, 0)) * 2.5f;
        Collider2D warsWorthCollider = warsworth.GetComponent<Collider2D>();
        // The trigger enter event fires only when contact begins, so a guppy already overlapping
        // Wadsworth is handed over by calling the handler directly.
        if (warsWorthCollider != null && warsWorthCollider.IsTouching(gameObject.GetComponent<Collider2D>()) == true)
        {
            OnTriggerEnter2D(warsWorthCollider);
        }
    }
    private void FindGumbo(bool canSwim = true)
    {
        canAutoChangeMovement = false;
        if (canSwim)
        {
            var tempX = FishMovement.x;
            FishMovement = Vector3.Normalize(new Vector3(gumbo.position.x - transform.position.x, gumbo.position.y - transform.position.y, 0)) * 2.5f;
            _UpdateScale(tempX);
        }
        else
        {
            FishMovement = Vector3.Normalize(new Vector3(gumbo.position.x - transform.position.x, FishMovement.y, 0)) * 2.5f;
        }
    }
    public void RestartCoroutine()
    {
        // This restarts the normal loops and also cancels any Meryl boost that is running, so a
        // later boost can start again.
        StopAllCoroutines();
        speedUpDuration = 0;
        StartCoroutine(ChangedMovement(timeChanged));           // bắt đầu cơ chế đổi vùng di chuyển
        StartCoroutine(SpawnItem());                          // bắt đầu cơ chế rơi tiền
    }
    protected override void Die()
    {
        base.Die();
        // Outside Normal mode, Wadsworth is asked to re-check its mouth once this guppy is dead.
        if (warsworth != null && GamePlayController.Instance.currentMode != Mode.Normal)
        {
            warsworth.GetComponent<Wadsworth>().CheckOpenMouth();
        }
    }
}
