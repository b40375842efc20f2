/*
 * Runs one level of the aquarium scene. Awake loads the level data, measures the tank from its
 * RectTransform corners, builds the shop buttons, spawns pets and the default fish, and subscribes
 * to the save-result and reward-ad events. Each frame, Update sends a mouse click to coin
 * collection, shooting or feeding, depending on what the 2D raycast hits and on the current mode.
 * Money, the mode, the bullet level and the highest guppy and breeder growth levels are shared by
 * purchases, growth callbacks and the unlock checks that open shop buttons. Win records results
 * and saves, and the save-result event then picks the next scene. Panels pause by setting
 * Time.timeScale to 0 and restore the chosen speed once no active object tagged "Panel" remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class GamePlayController : MonoBehaviour
{
    /// <summary>
    /// Set by MakeInstance. A second controller destroys its own GameObject instead of replacing
    /// this reference.
    /// </summary>
    public static GamePlayController Instance ;

    /// <summary>
    /// Cooldown in seconds passed to every shop button and to the free-money button after a
    /// rewarded ad completes.
    /// </summary>
    private const float disableAdsButtonTime = 5f;
    /// <summary>
    /// Incremented by each AddFish call and overwritten with the child count of _Fishes in
    /// DelayCheckGameOver, so it can lag behind between a death and that recount.
    /// </summary>
    public int activeFishCount;
    [SerializeField] protected Slider musicSlider;
    [SerializeField] protected Slider soundSlider;
    public BoxCollider2D ground;
    [SerializeField] private Button[] speedButtons;
    /// <summary>
    /// Speed multiplier picked by the speed buttons. It is restored when the last panel closes, so
    /// pausing does not lose the chosen speed.
    /// </summary>
    private float currentTimeScale = 1;
    /// <summary>
    /// Seven slots match the shop layout. A slot stays null when the level data gives no item name
    /// for it.
    /// </summary>
    private ShopItemButton[] shopItemButtons = new ShopItemButton[7];
    private GameObject freeMoneyButton;
    /// <summary>
    /// Index of the shop button that requested the current ad. In WatchedAds, values above 6 mean
    /// the free-money button.
    /// </summary>
    private int requestAdsButtonIndex = 0;
    /// <summary>
    /// Highest growth level reached so far for each fish. IsUnlockable compares these against 0 to
    /// 3, and AddDefaultFish sets them to 1 when the level starts with that fish.
    /// </summary>
    private int guppyCurrentHighestLevel = 0, breederCurrentHighestLevel = 0;
    /// <summary>
    /// Marks shop slots bought during this level. IsUnlockable reads it for conditions that end in
    /// a slot digit.
    /// </summary>
    private bool[] isBought = new bool[7];
    /// <summary>
    /// Food tier. FeedFish only acts for tiers 1 to 3, spawns Food[foodLv - 1] and charges foodLv *
    /// 5.
    /// </summary>
    [HideInInspector] public int foodLv = 1;
    [HideInInspector] public bool isShowingAds = false;


    [Header("Fish")]
    [Space(10)]
    [SerializeField] private GameObject[] fishPrefabs;
    [SerializeField] private GameObject[] petPrefabs;

    [Header("Food")]
    [Space(10)]
    [SerializeField] private GameObject[] Food;
    /// <summary>
    /// Maximum number of food objects allowed under _Foods at once. Awake resets it to 1.
    /// </summary>
    [HideInInspector] public int foodLimited = 1;
    /// <summary>
    /// When set, the next feed outside Battle mode drops Food[3] without charging, then clears the
    /// flag.
    /// </summary>
    [HideInInspector] public bool feedStarPotion = false;

    [Header("Money")]
    [Space(10)]
    public int money;
    [SerializeField] private Text MoneyText;
    [SerializeField] private Animator moneyAnimator;

    /// <summary>
    /// In Battle mode clicks shoot, and in Adventure mode they feed. Only ChangeMode and the
    /// final-boss branch of Init change it.
    /// </summary>
    [HideInInspector] public Mode currentMode = Mode.Adventure;


    [Header("Shooting")]
    [Space(5)]
    [SerializeField] public GameObject bullet;
    /// <summary>
    /// Base damage. bulletDamage = damgePerShot + damgeUpPerLevel * level, so level 3 gives 10 + 4
    /// * 3 = 22 with these defaults.
    /// </summary>
    [SerializeField] private int damgePerShot = 10;
    [SerializeField] private int damgeUpPerLevel = 4;
    private int bulletDamage;
    /// <summary>
    /// A level above 9 lets a held mouse button fire automatically in Battle mode.
    /// </summary>
    private int bulletLv;


    [Header("Effects")]
    [SerializeField] private GameObject blood;
    [SerializeField] private GameObject smoke;

    [Header("Sound")]

    private AudioClip BGMusic;
    [SerializeField] public AudioClip battleMusic;
    [SerializeField] public AudioClip buyClip;
    [SerializeField] public AudioClip notEnoughMoneyClip;
    [SerializeField] public AudioClip coinClip;
    [SerializeField] public AudioClip feedClip;
    [SerializeField] public AudioClip shootingClip;
    [SerializeField] public AudioClip clickClip;
    [SerializeField] public AudioClip explosionClip;
    [SerializeField] public AudioClip chompClip;

    [Header("Panels")]
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject warningPanel;
    [SerializeField] private GameObject adsErrorPanel;
    [SerializeField] private GameObject watchAdsSuccessfulPanel;
    [SerializeField] private GameObject loadingAdsPanel;
    [SerializeField] private GameObject confirmExitPanel;

    [SerializeField] private GameObject internetErrorPanel;

    [SerializeField] private GameObject prestoPanel;

    /// <summary>
    /// The "Money Icon" transform found in Init. Collected coins tween to its position.
    /// </summary>
    private Transform MoneyCollector;

    [Header("GameObject Container")]
    public Transform _Fishes;
    public Transform _DeadFishes;
    public Transform _Foods;
    public Transform _ZorfFoods;
    public Transform _Coins;
    public Transform _SpecialMoney;
    public Transform _Enemies;
    public Transform _Pets;

    /// <summary>
    /// World-space tank bounds set by ModifyTankSize. Spawn positions and the click cut-off use
    /// them.
    /// </summary>
    [HideInInspector] public float tank_minX, tank_maxX, tank_minY, tank_maxY;


    /// <summary>
    /// Accumulates scaled time, so paused time is not counted and higher speeds count faster. Win
    /// stores it as the level record.
    /// </summary>
    private float time = 0f;
    /// <summary>
    /// Auto-fire timer. A value of -1 means off; 0 or more counts up to the next shot at 0.14 s.
    /// </summary>
    private float autoShoot = -1f;

    /// <summary>
    /// Set by ChangeMode. While true in Battle mode, clicks do not shoot and FeedFish is allowed.
    /// </summary>
    private bool hasGus = false;



    private void Awake()
    {
        MakeInstance();

        foodLimited = 1;

        // Level data must be loaded before the shop, the default fish and the unlock checks read
        // it.
        GameData.LoadLevelData();

        // Bounds are measured first because AddPet and AddFish pick random positions inside them.
        ModifyTankSize();
        

        SetupShopItemPanel();

        AddPet();
        AddDefaultFish();
        // Resets the bullet prefab to level 0, which gives damage 10 with the serialized defaults.
        BulletLevelUp(0);
        // Runs after AddDefaultFish, so items gated on a starting guppy or breeder open
        // immediately.
        CheckUnlockItemCondition();

        SetUpMelreNiaAds();

        // Removed in OnDestroy. The save result decides which scene loads after Win.
        GameManager.OnSavePlayerDataResult += SavePlayerDataResult;
    }

    void Start()
    {
        Init();
        // Shown after Init, because Init's _SpeedButton(0) sets the time scale to 1 and would
        // otherwise undo the panel's pause.
        ShowLevelInstructionsPanel();

    }

    private void Init()
    {
        // Tank 4 level 7 uses a fixed background, no tank music and starts in Battle mode. Other
        // tanks above 4 reuse the art of tank minus 4, so tank 6 loads "aquarium2" and "BG Tank
        // 2".
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7)
        {
            GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Background/aquarium5");
            BGMusic = null;
            GameObject.Find("TxtCurrentLevel").GetComponent<Text>().text = "Final boss";
            currentMode = Mode.Battle;
        }
        else
        {
            int tank;
            if (GameData.playerData.currentTank > 4)
            {
                tank = GameData.playerData.currentTank - 4;
            }
            else
            {
                tank = GameData.playerData.currentTank;
            }
            GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Background/aquarium" + tank);
            
            BGMusic = Resources.Load<AudioClip>("Sound/BG Tank " + tank);
            GameObject.Find("TxtCurrentLevel").GetComponent<Text>().text = "Tank " + GameData.playerData.currentTank + "-" + GameData.playerData.currentLevel;
        }

        // The stored preference is 1 minus the volume, so a missing key reads as 0 and gives full
        // volume. The sliders show the volume itself.
        GameManager.MusicAudio.volume = 1f - PlayerPrefs.GetFloat("MusicVol");
        GameManager.SoundAudio.volume = 1f - PlayerPrefs.GetFloat("SoundVol");

        musicSlider.value = 1f - PlayerPrefs.GetFloat("MusicVol");
        soundSlider.value = 1f - PlayerPrefs.GetFloat("SoundVol");

        MoneyCollector = GameObject.Find("Money Icon").transform;

        GameManager.MusicAudio.clip = BGMusic;
        GameManager.MusicAudio.Play();


        // Selects the 1x speed button, which also sets the time scale to 1.
        _SpeedButton(0);
    }

    private void ShowLevelInstructionsPanel()
    {
        // Only tank 1 level 1 opens an instruction panel automatically.
        if (GameData.playerData.currentTank == 1 && GameData.playerData.currentLevel == 1)
        {
            ShowLevelInstructionsPanel("InstructionsPanel_Tank1_1");
        }
    }

    public void ShowLevelInstructionsPanel(string panelName)
    {
        ChangeTimeScale(0);

        string path = "Prefabs/InstructionsPanels/" + panelName;

        Transform go = (Instantiate(Resources.Load(path), transform.parent) as GameObject).transform;
        // The panel is spawned as the last child of the parent and then moved up one index, so the
        // sibling that was previously last still draws over it.
        go.SetSiblingIndex(go.GetSiblingIndex() - 1);
    }



    private void MakeInstance()
    {
        // The first controller keeps the reference, and any later one destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void ModifyTankSize()
    {
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // which is why x comes from corners 0 and 3 and the top from corner 1.
        Vector3[] vector = new Vector3[4];
        gameObject.GetComponent<RectTransform>().GetWorldCorners(vector);
        tank_minX = vector[0].x;
        tank_maxX = vector[3].x;
        // The floor is raised by the ground collider's height, minus 0.01, so objects placed at
        // tank_minY sit on top of the ground.
        tank_minY = vector[0].y + ground.size.y - 0.01f;
        tank_maxY = vector[1].y;

        // Moves the ground to the rect's bottom edge at x = 0.
        ground.transform.position = new Vector3(0, vector[0].y, 0);
    }

    private void SetupShopItemPanel()
    {
        Transform buttons = GameObject.Find("ShopItemButtons").transform;
        MoneyText.text = "$" + money;
        // For each named slot, loads "Prefabs/ShopItemButtons/<name>Button" into the matching
        // child of "ShopItemButtons" and passes it the slot index, price and free-unlock flag.
        for (int i = 0; i < 7; i++)
        {
            if (GameData.levelData.shopItem_name[i] != null)
            {
                string path = "Prefabs/ShopItemButtons/" + GameData.levelData.shopItem_name[i] + "Button";
                shopItemButtons[i] = (Instantiate(Resources.Load(path), buttons.GetChild(i)) as GameObject).GetComponent<ShopItemButton>();
                shopItemButtons[i].SetUp(i, GameData.levelData.shopItem_prices[i], GameData.levelData.shopItem_freeUnlock[i]);
            }
        }
        freeMoneyButton = GameObject.Find("FreeMoneyButton");
        // A reward of zero or less disables the free-money button instead of setting it up.
        if (GameData.levelData.adsRewardMoney <= 0)
        {
            freeMoneyButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            freeMoneyButton.GetComponentInChildren<FreeMoneyButton>().SetUp(GameData.levelData.adsRewardMoney);
        }
    }

    private void AddDefaultFish()
    {
        // Spawns quantity copies of the prefab indexed by each FishName value. A guppy or breeder
        // entry sets that fish's highest level to 1 even when its quantity is 0.
        for (int i = 0, length = GameData.levelData.defaultFishes_name.Count; i < length; i++)
        {
            for (int j = 0, count = GameData.levelData.defaultFishes_quantity[i]; j < count; j++)
            {
                AddFish(fishPrefabs[(int)GameData.levelData.defaultFishes_name[i]]);
            }

            if ((int)GameData.levelData.defaultFishes_name[i] == (int)FishName.Guppy)
            {
                guppyCurrentHighestLevel = 1;
            }
            else if (GameData.levelData.defaultFishes_name[i] == FishName.Breeder)
            {
                breederCurrentHighestLevel = 1;
            }
        }
    }

    private void AddPet()
    {
        // With no selected pets, no pet is spawned.
        if (GameData.selectedPets == null)
        {
            return;
        }
        for (int i = 0, count = GameData.selectedPets.Count; i < count; i++)
        {
            AddPet(GameData.selectedPets[i]);
        }
    }

    public GameObject AddPet(PetName petName)
    {
        Vector3 pos;
        // Niko gets a fixed spot per tank, with tanks above 4 mapped to tank minus 4 and any tank
        // past 3 using the last spot. Angie, Rufus and Rhubarb start on the tank floor, and every
        // other pet starts at a random point inside the bounds.
        if (petName == PetName.Niko)
        {
            int tank;
            if(GameData.playerData.currentTank > 4)
            {
                tank = GameData.playerData.currentTank - 4;
            }
            else
            {
                tank = GameData.playerData.currentTank;
            }
            if (tank == 1)
            {
                pos = new Vector3(-5.4f, -0.4f, 0f);
            }
            else if (tank == 2)
            {
                pos = new Vector3(-3f, 1.6f, 0f);
            }
            else if (tank == 3)
            {
                pos = new Vector3(-4f, -0.5f, 0f);
            }
            else
            {
                pos = new Vector3(-6.25f, 1.1f, 0f);
            }
        }
        else if (petName == PetName.Angie || petName == PetName.Rufus || petName == PetName.Rhubarb || petName == PetName.Niko)
        {
            pos = new Vector3(Random.Range(tank_minX, tank_maxX), tank_minY, 0f);
        }
        else
        {
            pos = new Vector3(Random.Range(tank_minX, tank_maxX), Random.Range(tank_minY, tank_maxY), 0f);
        }
        return AddPet(petName, pos);
    }

    public GameObject AddPet(PetName petName, Vector3 pos)
    {
        // The prefab is indexed by the PetName value and parented under _Pets.
        GameObject pet = Instantiate(petPrefabs[(int)petName], pos, Quaternion.identity, _Pets);
        // Parameters saved on the developer screen replace the prefab's.
        float[] parameter = new Testing.TestingData().GetParameter(petName);
        // A null result keeps the prefab's own values.
        if (parameter != null)
            pet.GetComponent<Pet_Fish>().SetParameter(parameter);
        return pet;
    }

    void MouseController()
    {
        //SHOOT
        if (Input.GetMouseButtonDown(0) && Time.timeScale > 0f && EventSystem.current.currentSelectedGameObject == null)
        {
            Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            target.z = 0f;
            // Clicks above tank_maxY do nothing, and they do not arm auto-fire either.
            if(target.y > tank_maxY)
            {
                return;
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // GameData.layerMark limits which layers the ray can hit.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, GameData.layerMark);
            if (hit)
            {
                // Hits on layers 12 or 30 go to CollectMoney instead of shooting or feeding.
                if (hit.collider.gameObject.layer == 12 || hit.collider.gameObject.layer == 30)
                {
                    CollectMoney(hit.collider.gameObject);
                }
                else if (hit.collider.tag == "ShootingZone" && !hasGus)
                {
                    GameManager.SoundAudio.PlayOneShot(shootingClip);//Shooting sound
                    Instantiate(bullet, target, Quaternion.identity);//Shooting
                   
                    // The hit collider is a child zone, and its parent's tag picks the handler. A
                    // Missile takes the bullet level, an EnergyBall takes only the hit point, and
                    // any other parent is treated as Enemies and takes bulletDamage.
                    if(hit.collider.transform.parent.tag == "Missile")
                    {
                        hit.collider.transform.parent.GetComponent<Missile>().Damaged(bulletLv);
                    }
                    else if (hit.collider.transform.parent.tag == "EnergyBall")
                    {
                        hit.collider.transform.parent.GetComponent<EnergyBall>().DeplayWhenBeShoot(target);
                    }
                    else
                    {
                        hit.collider.transform.parent.GetComponent<Enemies>().DeplayWhenBeShoot(target, bulletDamage);
                    }
                }
                else if (hit.collider.tag != "Ground" && hit.collider.tag != "UI")
                {
                    // Because && short-circuits, TakePearl and LevelUp are only called for
                    // matching tags. When either returns true, the click is consumed and neither a
                    // shot nor food follows.
                    if(!(hit.collider.tag == "Niko" && hit.collider.gameObject.GetComponent<Niko>().TakePearl()))
                    {
                        if(!(hit.collider.tag == "Amp" && hit.collider.gameObject.GetComponent<Amp>().LevelUp()))
                        {
                            //Attack
                            if (currentMode == Mode.Battle && !hasGus)
                            {
                                Instantiate(bullet, target, Quaternion.identity);
                            }
                            else
                            {
                                //Meal
                                FeedFish(target);
                            }
                        }
                    }
                }
            }
            else if (currentMode == Mode.Battle && !hasGus)
            {
                Instantiate(bullet, target, Quaternion.identity);
            }
            else
            {
                FeedFish(target);
            }

            // In Battle mode, bullet level 10 or higher arms auto-fire with the timer at 0.
            if (bulletLv > 9 && currentMode == Mode.Battle && !hasGus)
            {
                autoShoot = 0f;
            }
        }

        // While the button is held, fires every 0.14 s of scaled time at the current mouse
        // position, about 7 shots per second at 1x. Unlike a click, it always spawns the bullet,
        // checks neither tank_maxY nor UI selection, and plays sound only on ShootingZone hits.
        if (autoShoot >= 0f && currentMode == Mode.Battle && !hasGus)
        {
            autoShoot += Time.deltaTime;
            if (autoShoot >= 0.14f)
            {
                autoShoot = 0f; 
                Vector3 target1 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                target1.z = 0f;
                Instantiate(bullet, target1, Quaternion.identity);
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit1 = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, GameData.layerMark);
                if (hit1 && hit1.collider.tag == "ShootingZone")
                {
                    GameManager.SoundAudio.PlayOneShot(shootingClip);//Shooting sound

                    if (hit1.collider.transform.parent.tag == "Missile")
                    {
                        hit1.collider.transform.parent.GetComponent<Missile>().Damaged(bulletLv);
                    }
                    else if (hit1.collider.transform.parent.tag == "EnergyBall")
                    {
                        hit1.collider.transform.parent.GetComponent<EnergyBall>().DeplayWhenBeShoot(target1);
                    }
                    else
                    {
                        hit1.collider.transform.parent.GetComponent<Enemies>().DeplayWhenBeShoot(target1, bulletDamage);
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button turns auto-fire off.
            autoShoot = -1f;
        }
    }

    private void FeedFish(Vector3 position)
    {
        // Outside Battle mode, feeding needs foodLv * 5 money. In Battle mode it is allowed only
        // with Gus, and the charge below is skipped.
        if (((currentMode != Mode.Battle) && (money < (foodLv * 5))) || (currentMode==Mode.Battle && !hasGus))
        {
            return;
        }

        // Food count is capped by foodLimited. With foodLv 2 and 10 or more money, Food[1] spawns
        // and 10 is subtracted.
        if ((foodLv > 0) && (foodLv <= 3) && (_Foods.childCount < foodLimited))
        {
            GameManager.SoundAudio.PlayOneShot(feedClip);//Feed Sound

            // The star potion drops Food[3] without charging, but the money check above still
            // applies outside Battle mode.
            if(feedStarPotion&&currentMode!=Mode.Battle)
            {
                Instantiate(Food[3], position, Quaternion.identity, _Foods);
                feedStarPotion = false;
            }
            else
            {
                Instantiate(Food[foodLv - 1], position, Quaternion.identity, _Foods);
                if (currentMode != Mode.Battle)
                {
                    MoneyChanged(-foodLv * 5);
                }
            }
        }
    }

    public void CollectMoney(GameObject coin)
    {
        if (coin != null)
        {
            // Money.CollectMoney returns the coin's value. Zero or less means nothing is collected
            // and the coin is left alone.
            int value = coin.GetComponent<Money>().CollectMoney();
            if (value > 0)
            {
                GameManager.SoundAudio.PlayOneShot(coinClip);
                // The coin flies to the icon over 0.8 s. The money is added and the coin destroyed
                // only when the tween completes.
                coin.transform.DOMove(MoneyCollector.position, 0.8f).OnComplete(() => {
                    MoneyChanged(value);
                    Destroy(coin);
                });
            }
        }
    }

    /// <summary>
    /// Negative amounts spend. There is no lower bound here; FeedFish checks funds before charging.
    /// </summary>
    public void MoneyChanged(int mone)//Call when collect coin or buy item
    {
        money += mone;
        MoneyText.text = money + " $";
    }

    public void ChangeMode(Mode mod, bool _hasGus = false)
    {
        // On the final-boss level, entering Battle mode always restarts the battle music, even if
        // already in that mode. Any other repeat of the current mode returns without changes,
        // leaving hasGus as it was.
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7 && mod == Mode.Battle)
        {
            GameManager.MusicAudio.clip = battleMusic;
            GameManager.MusicAudio.Play();
        }
        else if (currentMode == mod)
        {
            return;
        }


        currentMode = mod;
        hasGus = _hasGus;

        //Battle Music
        if (currentMode == Mode.Battle)
        {
            GameManager.MusicAudio.clip = battleMusic;
            GameManager.MusicAudio.Play();
        }
        else if (currentMode == Mode.Adventure)
        {
            // Returning to Adventure mode restores the tank music and starts EnemiesSpawner's
            // delay coroutine.
            GameManager.MusicAudio.clip = BGMusic;
            GameManager.MusicAudio.Play();
            StartCoroutine(GetComponent<EnemiesSpawner>()._DeplayForSpawnEnemies());
        }
    }

    public void AddFish(GameObject fishPrefab)
    {
        // Spawns at the top edge at a random x, then drops over 1 s. Objects tagged StarCatcher or
        // GuppyCruncher go to the floor, and others go to mid height, so bounds of -3 to 3 give y
        // = 0.
        Vector3 pos = new Vector3(Random.Range(tank_minX, tank_maxX), tank_maxY, 0);
        GameObject fish = Instantiate(fishPrefab, pos, Quaternion.identity, _Fishes);
        if(fish.tag == "StarCatcher" || fish.tag == "GuppyCruncher")
        {
            fish.transform.DOMoveY(tank_minY, 1f);
        }
        else
        {
            fish.transform.DOMoveY((tank_maxY + tank_minY) / 2f, 1f);
        }
        activeFishCount++;

    }

    public void AddFish(GameObject fishPrefab, Vector3 pos)
    {
        // Placed directly at the given position with no drop tween.
        GameObject fish = Instantiate(fishPrefab, pos, Quaternion.identity, _Fishes);
        activeFishCount++;
    }

    public void Growth(AudioClip growthClip, int growthLevel, FishName fishName)//Call when a fish grow up
    {
        if (growthClip != null)
        {
            GameManager.SoundAudio.PlayOneShot(growthClip);//Play growth sound
        }

        // Only a new high for guppy or breeder growth triggers the unlock check.
        if (fishName == FishName.Guppy && growthLevel > guppyCurrentHighestLevel)
        {
            guppyCurrentHighestLevel = growthLevel;
            CheckUnlockItemCondition();
        }
        else if (fishName == FishName.Breeder && growthLevel > breederCurrentHighestLevel)
        {
            breederCurrentHighestLevel = growthLevel;
            CheckUnlockItemCondition();
        }
    }

    public void FishDie()
    {
        // The recount waits 0.8 s of scaled time, so a paused game delays it.
        StartCoroutine(DelayCheckGameOver(0.8f));
    }

    IEnumerator DelayCheckGameOver(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Game over needs no fish under _Fishes, a Wadsworth that is missing or has no guppy, and
        // an Angie that is missing or has no child objects. It then pauses and shows the panel.
        activeFishCount = _Fishes.childCount;
        if (activeFishCount < 1)
        {
            Wadsworth wadsworth = _Pets.GetComponentInChildren<Wadsworth>();
            if (wadsworth == null || !wadsworth.hasGuppy)
            {
                Angie angie = _Pets.GetComponentInChildren<Angie>();
                if (angie == null || angie.transform.childCount < 1)
                {
                    ChangeTimeScale(0);
                    gameOverPanel.SetActive(true);
                }
            }

        }
    }

    #region Untitled
    public void StartFlashEffect(SpriteRenderer sr, float duration)
    {
        float changeColorDuration = 0.2f;
        // SetLoops follows OnComplete in the chain, so it applies to the gray tween. The loop
        // count is duration / 0.4 truncated, so 1 s gives 2.
        sr.DOColor(Color.gray, changeColorDuration).OnComplete(() => {
            sr.DOColor(Color.white, changeColorDuration);
        }).SetLoops((int)(duration / (changeColorDuration * 2)));
    }
    #endregion

    public void AddSmoke(Vector3 pos, bool playSound = true)
    {
        if (playSound)
        {
            GameManager.SoundAudio.PlayOneShot(explosionClip);
        }
        // Smoke lasts 1.2 s and blood 0.5 s, counted in scaled time by AddEffect.
        StartCoroutine(AddEffect(smoke, pos, 1.2f));
    }

    public void AddBlood(Vector3 pos, bool playSound = true)
    {
        if (playSound)
        {
            GameManager.SoundAudio.PlayOneShot(chompClip);
        }
        StartCoroutine(AddEffect(blood, pos, 0.5f));
    }

    IEnumerator AddEffect(GameObject prefab, Vector3 pos, float duration)
    {
        // Instantiated without a parent and destroyed after the given scaled seconds, so a pause
        // keeps it on screen.
        GameObject effect = Instantiate(prefab, pos, Quaternion.identity);
        yield return new WaitForSeconds(duration);
        Destroy(effect);
    }

    void Update()
    {
        MouseController();
        time += Time.deltaTime;
    }

    public void NotEnoughMoney()
    {
        GameManager.SoundAudio.PlayOneShot(notEnoughMoneyClip);
        // Plays the refusal sound and triggers the money counter's "Flash" animation.
        moneyAnimator.SetTrigger("Flash");   
    }

    public void BoughtItem(int price, int pos)
    {
        // After charging, marks the slot as bought and rechecks unlocks, so items whose condition
        // names this slot can open.
        MoneyChanged(-price);
        GameManager.SoundAudio.PlayOneShot(buyClip);
        isBought[pos] = true;
        CheckUnlockItemCondition();
    }

    private void CheckUnlockItemCondition()
    {
        // This runs again on every purchase and every new growth high, so UnlockItem can be called
        // more than once for the same slot.
        for (int i = 0; i < 7; i++)
        {
            if (GameData.levelData.unlockCondition[i] != null && IsUnlockable(GameData.levelData.unlockCondition[i]))
            {
                shopItemButtons[i].UnlockItem();
            }
        }
    }

    public void UnlockAllItems()
    {
        // Opens every slot that has a condition, without testing it.
        for (int i = 0; i < 7; i++)
        {
            if (GameData.levelData.unlockCondition[i] != null)
            {
                shopItemButtons[i].UnlockItem();
            }
        }
    }

    public void ResetUnlockCondition()
    {
        // After GameData resets the conditions, those already met are set to null so later checks
        // skip them. The rest relock their buttons with the slot's free-unlock flag.
        GameData.ResetLevelUnlockCondition();
        for (int i = 0; i < 7; i++)
        {
            if (GameData.levelData.unlockCondition[i] != null)
            {
                if (IsUnlockable(GameData.levelData.unlockCondition[i]))
                {
                    GameData.levelData.unlockCondition[i] = null;
                }
                else
                {
                    shopItemButtons[i].RelockItem(GameData.levelData.shopItem_freeUnlock[i]);
                }
            }
        }
    }

    private bool IsUnlockable(string unlockCondition)
    {
        bool result = false;
        if (unlockCondition != null)
        {
            switch (unlockCondition)
            {
                // An empty condition is always met. Growth names compare the highest level: Small
                // needs more than 0, Medium more than 1, Large more than 2, and King more than 3.
                case "":
                    result = true;
                    return result;
                case "SmallGuppy":
                    if (guppyCurrentHighestLevel > 0)
                    {
                        result = true;
                    }
                    return result;
                case "MediumGuppy":
                    if (guppyCurrentHighestLevel > 1)
                    {
                        result = true;
                    }
                    return result;
                case "LargeGuppy":
                    if (guppyCurrentHighestLevel > 2)
                    {
                        result = true;
                    }
                    return result;
                case "KingGuppy":
                    if (guppyCurrentHighestLevel > 3)
                    {
                        result = true;
                    }
                    return result;
                case "SmallBreeder":
                    if (breederCurrentHighestLevel > 0)
                    {
                        result = true;
                    }
                    return result;
                case "MediumBreeder":
                    if (breederCurrentHighestLevel > 1)
                    {
                        result = true;
                    }
                    return result;
                case "LargeBreeder":
                    if (breederCurrentHighestLevel > 2)
                    {
                        result = true;
                    }
                    return result;
            }
        }

        // Any other condition falls through to here, and its last character is read as a slot
        // index, so a condition ending in 3 checks isBought[3].
        int index = int.Parse(unlockCondition.Substring(unlockCondition.Length - 1));
        if (isBought[index])
        {
            result = true;
        }

        return result;
    }

    public void BulletLevelUp(int bulletLevel)
    {
        bulletLv = bulletLevel;
        // Writes the level to the bullet prefab's Bullet component, so bullets spawned later carry
        // it.
        bullet.GetComponent<Bullet>().level = bulletLevel;
        bulletDamage = damgePerShot + damgeUpPerLevel * bulletLevel;
        
    }

    public void Win()
    {
        if(GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7)
        {
            // The final-boss record is the number of non-guppy fish left, and it is kept only if
            // larger than the old one. The player then moves to tank 5 level 1 and Presto is
            // unlocked.
            int fishsCount = _Fishes.childCount - _Fishes.GetComponentsInChildren<Guppy>().Length;
            if(fishsCount>GameData.playerData.records_AdventureMode_FinalBoss)
            {
                GameData.playerData.records_AdventureMode_FinalBoss = fishsCount;
            }

            GameData.playerData.unlocked_Presto = true;
            GameData.playerData.currentTank = 5;
            GameData.playerData.currentLevel = 1;
        }
        else
        {
            // Record index = (tank - 1) * 5 + level - 1, so tank 2 level 3 gives 7. A stored 0
            // means no record yet, and otherwise the faster time is kept.
            int map = (GameData.playerData.currentTank - 1) * 5 + GameData.playerData.currentLevel - 1;
            if (GameData.playerData.records_AdventureMode[map] == 0 || time < GameData.playerData.records_AdventureMode[map])
            {
                GameData.playerData.records_AdventureMode[map] = time;
            }

            // Pets unlocked rise to index + 1, capped at 19.
            if (GameData.playerData.unlockedPets < map + 1)
            {
                GameData.playerData.unlockedPets = map + 1;
                if (GameData.playerData.unlockedPets > 19)
                {
                    GameData.playerData.unlockedPets = 19;
                }
            }

            GameData.playerData.currentLevel++;
        }

        if (GameData.playerData.currentTank > GameData.playerData.unlockedTank)
        {
            GameData.playerData.unlockedTank = GameData.playerData.currentTank;
        }


        // The scene change happens in SavePlayerDataResult when GameManager reports the save
        // result.
        GameData.SavePlayerData();
    }

    private void SavePlayerDataResult(bool isSuccess)
    {
        if (isSuccess)
        {
            // Tank 5 level 1 is only reached by beating the final boss, so it starts the end
            // scene. Winning tank 4 level 5 makes the level 6, which loads BonusRound.
            if (GameData.playerData.currentTank == 5 && GameData.playerData.currentLevel == 1)
            {
                gameObject.GetComponent<FinalBossSceneController>().StartEndScene();
            }
            else if (GameData.playerData.currentTank > 3 && GameData.playerData.currentLevel == 6)
            {
                PlayerPrefs.SetInt("Hatching", 0);
                ChangeTimeScale(1f);
                GameManager.instance.LoadScene("BonusRound");
            }
            else
            {
                // Before PetSelect, Hatching is stored as 1 for tanks up to 4 and 0 beyond. The
                // time scale is reset first because it is global and carries into the next scene.
                if (GameData.playerData.currentTank > 4)
                {
                    PlayerPrefs.SetInt("Hatching", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("Hatching", 1);
                }
                ChangeTimeScale(1f);
                GameManager.instance.LoadScene("PetSelect");
            }
        }
        else
        {
            // A failed save shows the error panel, which pauses the game.
            _ShowHidePanel(internetErrorPanel, true);
        }
    }

    public void _InternetErrorPanel_TryagainButton()
    {
        // A retry reports back through the same save-result event.
        GameData.SavePlayerData();
    }

    public void _InternetErrorPanel_ContinueButton()
    {
        // Continues to the next scene as if the save had succeeded.
        SavePlayerDataResult(true);
    }

    public void _ShowHidePanel(GameObject panel, bool showPanel)
    {
        // Showing pauses. Hiding restores the chosen speed only when FindWithTag finds no active
        // object tagged "Panel", so stacked panels keep the game paused.
        if (showPanel)
        {
            panel.SetActive(true);
            ChangeTimeScale(0);
        }
        else
        {
            panel.SetActive(false);
            if (GameObject.FindWithTag("Panel") == null)
            {
                ChangeTimeScale(currentTimeScale);
            }
        }
    }

    public void _ShowHidePrestoPanel(bool showPanel)
    {
        // Toggles without touching the time scale. Asking to show it while already active hides
        // it.
        if (showPanel && !prestoPanel.activeInHierarchy)
        {
            prestoPanel.SetActive(true);
        }
        else
        {
            prestoPanel.SetActive(false);
        }
    }

    public void _ShowHideWarningPanel(bool showPanel)
    {
        _ShowHidePanel(warningPanel, showPanel);
    }

    public void _ShowHidePausePanel(bool showPanel)
    {
        _ShowHidePanel(pausePanel, showPanel);
    }

    public void _ShowHideConfirmExitPanel(bool showPanel)
    {
        _ShowHidePanel(confirmExitPanel, showPanel);
    }

    public void _CloseIntructionsPanelButton(GameObject intructionsPanel)
    {
        // Hidden first, so the time scale comes back if this was the last panel, then destroyed.
        _ShowHidePanel(intructionsPanel, false);
        Destroy(intructionsPanel);
    }

    public void _TryAgainButton()
    {
        // Resets to normal speed and clears Hatching. The final boss reloads its own scene, and
        // other levels go to PetSelect only when more than 3 pets are unlocked.
        ChangeTimeScale(1);
        PlayerPrefs.SetInt("Hatching",0);
        if (GameData.playerData.currentTank == 4 && GameData.playerData.currentLevel == 7)
        {
            GameManager.instance.LoadScene("Gameplay_FinalBoss");
        }
        else
        {
            if (GameData.playerData.unlockedPets > 3)
            {
                GameManager.instance.LoadScene("PetSelect");
            }
            else
            {
                GameManager.instance.LoadScene("GamePlay");
            }
        }

    }

    public void _ReturnMainMenu()
    {
        ChangeTimeScale(1);
        GameManager.instance.LoadScene("MainMenu");
    }

    /// <summary>
    /// Time.timeScale is global, so this also pauses the tweens and coroutines that use scaled
    /// time.
    /// </summary>
    void ChangeTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    public void _SpeedButton(int currentButton)
    {
        // Button index n sets speed n + 1, so index 2 gives 3x. The chosen button is disabled, and
        // the others are enabled.
        foreach (Button button in speedButtons)
        {
            button.interactable = true;
        }
        speedButtons[currentButton].interactable = false;
        currentTimeScale = currentButton + 1;

        ChangeTimeScale(currentTimeScale);
    }

    public void _ChangedMusicVol()
    {
        GameManager.MusicAudio.volume = musicSlider.value;
        // Stored as 1 minus the slider value, matching how Init reads it.
        PlayerPrefs.SetFloat("MusicVol", 1f - musicSlider.value);
    }

    public void _ChangedSoundVol()
    {
        GameManager.SoundAudio.volume = soundSlider.value;
        // The click sound plays at the new volume.
        GameManager.SoundAudio.PlayOneShot(clickClip);
        PlayerPrefs.SetFloat("SoundVol", 1f - soundSlider.value);
    }

    public void _QuitButton()
    {
        Application.Quit();
    }

    public void _ShowAds(int buttonIndex = -1)
    {
        // isShowingAds blocks overlapping requests until WatchedAds or _HideAdsErrorPanel clears
        // it.
        if (isShowingAds)
        {
            return;
        }

        isShowingAds = true;

        _ShowLoadingAdsPanel();

        // The default of -1 keeps the previous index, which is how _RetryShowAds reuses it.
        if (buttonIndex > -1)
        {
            requestAdsButtonIndex = buttonIndex;
        }

        MelreNiaAds.Instance.ShowReward();
    }

    public void _RetryShowAds()
    {
        // Hiding the error panel clears isShowingAds first, so the following _ShowAds is not
        // rejected.
        _HideAdsErrorPanel();
        _ShowAds();
    }

    public void _ShowHideWatchAdsSuccessfulPanel(bool showPanel)
    {
        if (watchAdsSuccessfulPanel != null)
        {
            _ShowHidePanel(watchAdsSuccessfulPanel, showPanel);
        }
    }

    private void ShowAdsErrorPanel()
    {
        _ShowHidePanel(adsErrorPanel, true);
    }

    public void _HideAdsErrorPanel()
    {
        _ShowHidePanel(adsErrorPanel, false);
        isShowingAds = false;
    }

    private void _ShowLoadingAdsPanel()
    {
        _ShowHidePanel(loadingAdsPanel, true);
    }

    public void _HideLoadingAdsPanel()
    {
        _ShowHidePanel(loadingAdsPanel, false);
    }

    private void WatchedAds()
    {
        // The success panel is shown before the loading and error panels are hidden, so a
        // "Panel"-tagged object stays active and the game stays paused.
        _ShowHideWatchAdsSuccessfulPanel(true);
        _HideLoadingAdsPanel();
        _HideAdsErrorPanel();

        // Every ad button, not only the one that asked, gets the cooldown.
        for (int i = 0; i < 7; i++)
        {
            if (shopItemButtons[i] != null)
            {
                shopItemButtons[i].DelayAfterWatchedAds(disableAdsButtonTime);
            }
        }
        freeMoneyButton.GetComponent<FreeMoneyButton>().DelayAfterWatchedAds(disableAdsButtonTime);


        // Indexes above 6 reward the free-money button, and others reward that shop slot.
        if (requestAdsButtonIndex > 6)
        {
            freeMoneyButton.GetComponentInChildren<FreeMoneyButton>().WatchedAds();
        }
        else
        {
            shopItemButtons[requestAdsButtonIndex].WatchedAds();
        }

        isShowingAds = false;
    }

    public void FailedLoadAds()
    {
        // isShowingAds stays true here until the error panel is closed or retried.
        _HideLoadingAdsPanel();
        ShowAdsErrorPanel();
    }

    private void SetUpMelreNiaAds()
    {
        // Each handler added here is removed in OnDestroy.
        MelreNiaAds.Instance.OnAdRewardClosed += OnAdRewardClosedHandler;
        MelreNiaAds.Instance.OnAdRewardRewardedAndClose += OnAdRewardRewardedAndCloseHandler;
        MelreNiaAds.Instance.OnAdRewardTried3TimesFailedToLoad += OnAdRewardTried3TimesFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardFailedToLoad += OnAdRewardFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardLoaded += OnAdRewardLoadedHandler;
    }

    private void OnAdRewardClosedHandler(object sender, System.EventArgs e)
    {
        Debug.Log("OnAdRewardClosedHandler");
    }

    private void OnAdRewardRewardedAndCloseHandler(object sender, System.EventArgs e)
    {
        Debug.Log("OnAdRewardRewardedAndCloseHandler");

        // Queued like the failure handlers, so WatchedAds runs from Unity's update loop.
        UnityThread.executeInUpdate(() =>
        {
            WatchedAds();
        });
    }

    private void OnAdRewardTried3TimesFailedToLoadHandler(object sender, AdRewardTried3TimesFailedToLoad e)
    {
        Debug.Log("OnAdRewardTried3TimesFailedToLoadHandler");

        // Update UI must Invoke in Unity main Thread only!
        UnityThread.executeInUpdate(() =>
        {
            FailedLoadAds();
        });
    }

    private void OnAdRewardFailedToLoadHandler(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("OnAdRewardFailedToLoadHandler");
        Debug.Log(e.Message);

        // Update UI must Invoke in Unity main Thread only!
        UnityThread.executeInUpdate(() =>
        {
            FailedLoadAds();
        });
    }

    private void OnAdRewardLoadedHandler(object sender, System.EventArgs e)
    {
        Debug.Log("OnAdRewardLoadedHandler");
    }

    private void OnDestroy()
    {
        // Removes every handler added in Awake and SetUpMelreNiaAds, so events raised after this
        // scene ends do not reach a destroyed controller.
        GameManager.OnSavePlayerDataResult -= SavePlayerDataResult;
        MelreNiaAds.Instance.OnAdRewardClosed -= OnAdRewardClosedHandler;
        MelreNiaAds.Instance.OnAdRewardRewardedAndClose -= OnAdRewardRewardedAndCloseHandler;
       
        MelreNiaAds.Instance.OnAdRewardTried3TimesFailedToLoad -= OnAdRewardTried3TimesFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardFailedToLoad -= OnAdRewardFailedToLoadHandler;
        MelreNiaAds.Instance.OnAdRewardLoaded -= OnAdRewardLoadedHandler;
    }
}
