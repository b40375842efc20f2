/*
 * Breeder is a fish that eats Food pellets, grows into another prefab once enough growth is fed,
 * and regularly adds a new fish of its ItemHold prefab to the tank instead of dropping coins.
 * InitPet runs from the base Start and caches the Gumbo and Zorf pets. Each physics step,
 * FixedUpdate chooses between swimming to Gumbo in Battle mode and normal food seeking with Zorf
 * feeding requests, then applies the base Movement while alive. Eating goes through
 * OnTriggerEnter2D into FeedFood, where the growth check may destroy this fish and replace it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Cá đẻ bèo
/// </summary>
public class Breeder : Fish
{
    [SerializeField]
    private GameObject GrowthFish;                  ///< Cá sẽ biến đổi sau khi lớn
    [SerializeField]
    private AudioClip growthClip;
    [SerializeField]
    private AudioClip babyClip;
    [SerializeField]
    private int breederLevel;                       ///< Loại cá
    /// <summary>
    /// Growth total at which FeedFood swaps in GrowthFish; zero or less turns growing off. For
    /// example, with 3 here and pellets worth 1, the third pellet triggers the change.
    /// </summary>
    public int growthLimited;                       ///< Sự tăng trưởng yêu cầu đạt được để trưởng thành
    /// <summary>
    /// Null when no Gumbo pet exists at InitPet time, which keeps FixedUpdate out of the Gumbo
    /// branch.
    /// </summary>
    protected Transform gumbo;                       ///< Pet Gumbo khi cá bị hoảng loạn sẽ tìm đến
    /// <summary>
    /// Snapshot taken in InitPet; entries are null-checked in FixedUpdate because a pet destroyed
    /// later compares equal to null.
    /// </summary>
    private Zorf[] zorfList;                        ///< Pet Zorf sẽ đưa cá trong danh sách này vào RadiantAquarium
    [Space(10)]
    public float timeBreeding;                      ///< Thời gian giữa 2 lần sinh sản
    public override void InitPet()
    {
        base.InitPet();

        Gumbo eGumbo = GamePlayController.Instance._Pets.GetComponentInChildren<Gumbo>();
        if(eGumbo != null)
        {
            gumbo = eGumbo.gameObject.transform;
        }
        zorfList = GamePlayController.Instance._Pets.GetComponentsInChildren<Zorf>();
    }
    /// <summary>
    /// As in the base version the chain stops for good when the fish is dead; Revive restarts it
    /// through Start.
    /// </summary>
    public override IEnumerator SpawnItem()
    {
        if (ItemHold != null)
        {
            yield return new WaitForSeconds(Random.Range(time_Min, time_Max));
            if (IsDead)
                yield break;
            if (GamePlayController.Instance.currentMode != Mode.Battle)
            {
                // Outside Battle the offspring is added through AddFish at this fish's position;
                // in Battle nothing is added, but the chain is still rescheduled so breeding
                // resumes afterwards.
                GameManager.SoundAudio.PlayOneShot(babyClip);
                GamePlayController.Instance.AddFish(ItemHold, transform.position);
            }
            StartCoroutine(SpawnItem());
        }
    }
    protected override void FeedFood(int food)
    {
        base.FeedFood(food);
        if(growth >= growthLimited && GrowthFish != null && growthLimited > 0)
        {
            // The next level is reported as breederLevel + 1, so a level 1 breeder reports 2
            // before its replacement is created and this object is destroyed.
            GamePlayController.Instance.Growth(growthClip, breederLevel + 1, FishName.Breeder);
            GameObject upgradedFish = Instantiate(GrowthFish, transform.position, Quaternion.identity);
            upgradedFish.transform.SetParent(GamePlayController.Instance._Fishes);
            Destroy(this.gameObject);
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsDead == false && collision.tag == "Food" && hungry < LIMITED_HUNGRY)
        {
            Food food = collision.gameObject.GetComponent<Food>();
            // The isEaten flag stops a second fish touching the same pellet in the same frame from
            // eating it again, since Destroy only takes effect at the end of the frame.
            if (food.isEaten == false)
            {
                food.isEaten = true;
                myAni.SetTrigger("Eat");
                FeedFood(food.growthpoint);
                Destroy(collision.gameObject);
            }
        }
        else
        {
            // Dead fish, full fish and non-food contacts fall through to the base, which only
            // handles a dead fish reaching the ground.
            base.OnTriggerEnter2D(collision);
        }
    }
    protected override void FixedUpdate()
    {
        if (IsDead == false)
        {
            if (GamePlayController.Instance.currentMode == Mode.Battle && gumbo != null)
            {
                FindGumbo();
            }
            else
            {
                canAutoChangeMovement = true;
                if (GamePlayController.Instance.currentMode != Mode.Battle)
                {
                    FindFood("Food");
                    // While hungry, every Zorf that reports it can feed is asked for food on each
                    // step.
                    if (hungry < LIMITED_HUNGRY && zorfList != null)
                    {
                        foreach(Zorf zorf in zorfList)
                        {
                            if (zorf != null && zorf.canFeedFood == true)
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
    private void FindGumbo(bool canSwim = true)
    {
        // Turning auto movement off stops ChangedMovement from overwriting this heading;
        // FixedUpdate turns it back on whenever the Gumbo branch is not taken.
        canAutoChangeMovement = false;
        if (canSwim)
        {
            var tempX = FishMovement.x;
            // The normalised direction is scaled by 2.5, so Movement gives a velocity of 2.5 ×
            // speed whatever the distance to Gumbo.
            FishMovement = Vector3.Normalize(new Vector3(gumbo.position.x - transform.position.x, gumbo.position.y - transform.position.y, 0)) * 2.5f;
            _UpdateScale(tempX);
        }
        else
        {
            FishMovement = Vector3.Normalize(new Vector3(gumbo.position.x - transform.position.x, FishMovement.y, 0)) * 2.5f;
        }
    }
}
