using System.Collections;
using UnityEngine;

public class Fish : MonoBehaviour
{
    [HideInInspector]
    public int growth;                              ///< độ lớn của con cá
    public float speed;                             ///< tốc độ của con cá
    public float timeChanged;                       ///< thời gian cá quay đầu
    /// <summary>
    /// Hunger counts down from MAX_HUNGRY. Below LIMITED_HUNGRY (75) the fish looks for food, at 50
    /// or less it plays the hungry animation, and at 0 it dies.
    /// </summary>
    protected float hungry = 100;                   ///< 0 thì cá chết
    [Space(5)]
    public float hungry_point = 4f;                 ///< mỗi giá trị sẽ tương ứng với 1 lần đói
    protected GameObject hungryPointer;              ///< hình ảnh nhịn đói của cá
    protected int MAX_HUNGRY = 100;                 ///< giới hạn độ thèm ăn
    protected int LIMITED_HUNGRY = 75;              ///< giới hạn đói bụng
    protected int foodSearchLimit = 25;             ///< số lượng thức ăn tối đa trong bể để tìm thức ăn gần nhất
    protected bool SeenFood;                        ///< nhận biết được thức ăn
    protected Vector3 FishMovement;                 ///< Vector lưu trữ di chuyển của cá
    [Space(15)]
    public GameObject ItemHold;                     ///< vật phẩm nổi sẽ spawn cố định
    public float time_Min;                          ///< Khoảng thời gian vật phẩm tối thiểu
    public float time_Max;                          ///< Khoảng thời gian vật tối đa
    [Space(10)]
    [SerializeField]
    protected AudioClip eatClip;
    [Space(10)]
    [SerializeField]
    protected AudioClip dieClip;
    [HideInInspector]
    public bool IsDead;                             ///< trạng thái chết của cá
    [HideInInspector]
    public Animator myAni;
    protected Rigidbody2D myBody;                     ///< thành phần vật lý
    protected Transform target;                        ///< mục tiêu nhân biết được của cá là thức ăn
    protected Transform Coins;                         ///< chứa các mục tiêu là tiền rơi
    protected bool canAutoChangeMovement = true;       ///< dùng để khóa chức năng AI của quái

    protected virtual void Start()
    {
        myBody = gameObject.GetComponent<Rigidbody2D>();
        myAni = gameObject.GetComponent<Animator>();

        // Items on layer 30 are put under the special-money container, and everything else goes
        // under coins.
        if(ItemHold != null && ItemHold.layer == 30)
        {
            Coins = GamePlayController.Instance._SpecialMoney;
        }
        else
        {
            Coins = GamePlayController.Instance._Coins;
        }

        // Pets are looked up before the coroutines start; Revive calls Start again, so these
        // lookups run again after a revive.
        InitPet();

        StartCoroutine(ChangedMovement(timeChanged));           // bắt đầu cơ chế đổi vùng di chuyển
        StartCoroutine(SpawnItem());                          // bắt đầu cơ chế rơi tiền
    }
    public virtual void InitPet()
    {
        if(GamePlayController.Instance._Pets.GetComponentInChildren<Blip>() == null)
        {
            if (hungryPointer != null)
            {
                hungryPointer.SetActive(false);
            }
            hungryPointer = null;
        }
        else
        {
            // The hunger indicator is expected to be the first child of the fish, and it is used
            // only when a Blip pet exists.
            hungryPointer = transform.GetChild(0).gameObject;
        }
    }
    /// <summary>
    /// Mỗi lần cá ăn thức ăn, độ thèm ăn, độ lớn được tăng lên
    /// </summary>
    protected virtual void FeedFood(int food)
    {
        // Clearing SeenFood drops the fish back from chase speed to its normal speed.
        SeenFood = false;
        GameManager.SoundAudio.PlayOneShot(eatClip);
        // Any meal refills hunger to full, even one that gives 0 growth.
        hungry = MAX_HUNGRY;
        growth += food;
        myAni.SetBool("Hungry", false);
        if (hungryPointer != null)
        {
            hungryPointer.SetActive(false);
        }
    }
    /// <summary>
    /// Cá sẽ thay đổi di chuyển khi thấy được thức ăn trong bể
    /// </summary>
    protected virtual void FindFood(string foodTag)
    {
        if (hungry < LIMITED_HUNGRY && IsDead == false)
        {
            FindTargetFood(foodTag); ;
            if (target != null)
            {
                // The touch check runs only on the first step a target is seen. A fish that was
                // already overlapping the food when it got hungry would get no new trigger enter,
                // so it eats here instead.
                if(SeenFood == false)
                {
                    SeenFood = true;
                    Collider2D s_collider = target.GetComponent<Collider2D>();
                    if(s_collider != null && s_collider.IsTouching(gameObject.GetComponent<Collider2D>()) == true)
                    {
                        OnTriggerEnter2D(s_collider);
                    }
                }
                var tempX = FishMovement.x;
                // The heading is normalized and not scaled here; the chase speed up comes from
                // Movement, which multiplies by 2.5 while SeenFood is set.
                FishMovement = Vector3.Normalize(new Vector3(target.transform.position.x - transform.position.x, target.transform.position.y - transform.position.y, 0)); ;
                _UpdateScale(tempX);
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
    /// <summary>
    /// Tìm thức ăn gần nhất
    /// @para string foodTag: Tag thức ăn cần tìm kiếm
    /// </summary>
    protected virtual void FindTargetFood(string foodTag)
    {
        if(target != null)
        {
            // A target is kept unless it is on layer 9 and is inactive or a dead fish. Dead prey
            // is searched for again, but food that is still alive is kept even when something
            // nearer appears.
            if(target.gameObject.layer != 9 || (target.gameObject.activeInHierarchy == true && target.GetComponent<Fish>().IsDead == false))
            {
                return;
            }
        }

        target = null;
        Transform parent;
        if(foodTag == "Food" || foodTag == "StarPotion")
        {
            parent = GamePlayController.Instance._Foods;
        }
        else if(foodTag == "Beetle" || foodTag == "Star")
        {
            parent = GamePlayController.Instance._SpecialMoney;
        }
        else
        {
            parent = GamePlayController.Instance._Fishes;
        }
        // When the container holds more than foodSearchLimit (25) children, the fish takes the
        // first matching one instead of the nearest, which keeps the cost per step down.
        if (parent.childCount > foodSearchLimit)
        {
            foreach (Transform child in parent)
            {
                if (child.tag == foodTag)
                {
                    target = child.transform;
                    break;
                }
            }
            // Zorf food is used only as a fallback here, when no ordinary food matched the tag.
            if (foodTag == "Food" && target == null && GamePlayController.Instance._ZorfFoods.childCount > 0)
            {
                target = GamePlayController.Instance._ZorfFoods.GetChild(0);
            }
        }
        else
        {
            // Starts at MaxValue so that the first match is always taken; if nothing matches, the
            // target stays null.
            float distance = float.MaxValue;                 //biến lưu trữ khoảng cách
            foreach (Transform child in parent)
            {
                var tempDis = Vector2.Distance(child.position, transform.position);
                if (child.tag == foodTag && tempDis < distance)
                {
                    distance = tempDis;
                    target = child;
                }
            }
            // Zorf food shares the distance from the first loop, so the closer of the two
            // containers wins.
            if (foodTag == "Food")
            {
                parent = GamePlayController.Instance._ZorfFoods;
                foreach (Transform child in parent)
                {
                    var tempDis = Vector2.Distance(child.position, transform.position);
                    if (child.tag == foodTag && tempDis < distance)
                    {
                        distance = tempDis;
                        target = child;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Spawn vật phẩm theo ItemHold và thời gian cho trước
    /// </summary>
    public virtual IEnumerator SpawnItem()
    {
        yield return new WaitForSeconds(Random.Range(time_Min, time_Max));
        // The chain stops for good when the fish is dead; Revive restarts it through Start.
        if (ItemHold != null && this.gameObject != null && IsDead == false)
        {
            if(GamePlayController.Instance.currentMode != Mode.Battle)
            {
                GameObject o = Instantiate(ItemHold, transform.position, Quaternion.identity);
                o.transform.SetParent(Coins);
            }
            StartCoroutine(SpawnItem());
        }
    }
    protected virtual void _UpdateScale(float tempX)
    {
        // A flip happens only when the sign of x changes or becomes zero. For example, going from
        // 0.5 to -0.3 gives a product of -0.15, which flips the sprite.
        if (tempX * FishMovement.x <= 0)
        {
            Vector3 temp = transform.localScale;
            // The sprite faces left by default, so moving right needs a negative x scale.
            if (FishMovement.x > 0)
            {
                temp.x = -Mathf.Abs(temp.x);
            }
            else if (FishMovement.x < 0)
            {
                temp.x = Mathf.Abs(temp.x);
            }
            myAni.SetTrigger("Rotate");
            transform.localScale = temp;
        }
    }
    /// <summary>
    /// Đổi vùng di chuyển của cá
    /// @para float time: thời gian đợi đổi khu vực di chuyển mới
    /// </summary>
    protected virtual IEnumerator ChangedMovement(float time)
    {
        if (SeenFood == false && IsDead == false && canAutoChangeMovement == true)
        {
            float tempX = FishMovement.x;
            // y is biased upward, from -0.7 to 1, so the fish drift toward the surface a little
            // more than they sink.
            FishMovement.x = Random.Range(-1f, 1f);
            FishMovement.y = Random.Range(-0.7f, 1f);
            _UpdateScale(tempX);
        }
        // The coroutine reschedules itself forever, and only StopAllCoroutines or destroying the
        // object ends it.
        yield return new WaitForSeconds(time);
        StartCoroutine(ChangedMovement(time));
    }
    /// <summary>
    /// Hàm chuyển đổi quay đầu
    /// @para float size: scale chiều trái/phải
    /// </summary>
    private IEnumerator TimeTurning(float size)
    {
        yield return new WaitForEndOfFrame();
        Vector3 tempLocal = transform.localScale;
        tempLocal.x = size;
        transform.localScale = tempLocal;
    }
    /// <summary>
    /// Hàm di chuyển cơ bản
    /// </summary>
    protected virtual void Movement()
    {
        if (IsDead == false)
        {
            if (SeenFood == false)
            {
                myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
            }
            else
            {
                // Fish chasing food move at 2.5 times their normal speed.
                myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * 2.5f;
            }

            /// <summary>
            /// Chỉ giảm độ đói khi trong Chế độ chơi bình thường
            /// </summary>
            if(GamePlayController.Instance.currentMode == Mode.Normal)
            {
                hungry -= Time.deltaTime * hungry_point;
            }

            /// <summary>
            /// Bắt đầu hiển thị hình ảnh đói bụng
            /// </summary>
            if (hungry < LIMITED_HUNGRY && hungryPointer != null)         
            {
                hungryPointer.SetActive(true);
            }

            /// <summary>
            /// Hiển thị animation thèm ăn
            /// </summary>
            if (hungry <= MAX_HUNGRY / 2)
            {
                myAni.SetBool("Hungry", true);
            }
            /// <summary>
            /// Khi hết độ đói cá sẽ chết
            /// </summary>
            if (hungry <= 0)
            {
                GameManager.SoundAudio.PlayOneShot(dieClip);
                // Coroutines are stopped before Die so that wandering and item spawning end with
                // the fish.
                StopAllCoroutines();
                Die();
            }
        }
    }
    /// <summary>
    /// Hiển thị animation chết và thêm xác cá vào xác cá container
    /// </summary>
    protected virtual void Die()
    {
        // Explode or BeEaten can call this on a fish that is already dead; the guard keeps it from
        // being counted twice by FishDie.
        if (IsDead)
        {
            return;
        }
        IsDead = true;
        transform.parent = GamePlayController.Instance._DeadFishes;
        GamePlayController.Instance.FishDie();
        myAni.SetTrigger("Die");
        myBody.velocity = Vector2.zero;
        // A small gravity makes the body sink slowly, and Seymour scales that gravity further.
        myBody.gravityScale = 0.03f;
        StartSeymourPower();
        /// <summary>
        /// Nếu cá chết lại đứng trên ground thì thực hiện luôn việc hồi sinh và ăn rác
        /// </summary>
        if (GamePlayController.Instance.ground.IsTouching(gameObject.GetComponent<Collider2D>()))
        {
            OnTriggerEnter2D(GamePlayController.Instance.ground);
        }
    }
    public void StartSeymourPower()
    {
        Seymour seymourPet = GamePlayController.Instance._Pets.GetComponentInChildren<Seymour>();
        if(seymourPet != null)
        {
            // StopSeymourPower divides by the same factor, so the two calls must stay paired. A
            // speedChange of 0 would break this.
            myBody.gravityScale *= seymourPet.speedChange;
        }
    }
    public void StopSeymourPower()
    {
        Seymour seymourPet = GamePlayController.Instance._Pets.GetComponentInChildren<Seymour>();
        if (seymourPet != null)
        {
            myBody.gravityScale /= seymourPet.speedChange;
        }
    }
    /// <summary>
    /// Hồi sinh cá và thêm cá vào fishContainer
    /// </summary>
    public bool Revive()
    {
        if (IsDead == false)
        {
            return false;
        }
        IsDead = false;
        transform.parent = GamePlayController.Instance._Fishes;
        // Stopping coroutines cancels any pending DeplayBeforeDie, so a fish revived on the floor
        // is not destroyed. Start then starts fresh loops.
        StopAllCoroutines();
        // Gravity is reset to zero, which also discards any scaling that Seymour applied.
        myBody.gravityScale = 0;
        myAni.SetTrigger("Revive");
        SeenFood = false;
        hungry = MAX_HUNGRY;
        myAni.SetBool("Hungry", false);
        if (hungryPointer != null)
        {
            hungryPointer.SetActive(false);
        }
        Start();
        return true;
    }
    /// <summary>
    /// Làm nổ chết cá
    /// </summary>
    public void Explode()
    {
        GamePlayController.Instance.AddSmoke(transform.position, true);
        GameManager.SoundAudio.PlayOneShot(dieClip);
        Die();
    }
    /// <summary>
    /// Khi cá ăn thịt cắn vào cá nay
    /// </summary>
    public bool BeEaten()
    {
        if(IsDead == false)
        {
            GamePlayController.Instance.AddBlood(transform.position, true);
            Die();
            // The body is destroyed right away, so no corpse is left behind even though Die moved
            // it under the dead fish container.
            Destroy(this.gameObject);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Khi cá chết chạm sàn sẽ biến mất sau 1 khoảng thời gian
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsDead == true && collision.tag == "Ground")
        {
            // The one second delay is a window for revival. The coroutine checks IsDead again
            // before destroying the fish.
            StartCoroutine(DeplayBeforeDie(1));
        }
    }
    protected virtual void FixedUpdate()
    {
        Movement();
        FindFood("Food");
    }
    protected IEnumerator DeplayBeforeDie(float time)
    {
        yield return new WaitForSeconds(time);
        if (IsDead == true)
        {
            Destroy(this.gameObject);
        }
    }
    public void ChangeDirection()
    {
        var tempX = FishMovement.x;
        FishMovement.x = -tempX;
        _UpdateScale(tempX);
    }
}
