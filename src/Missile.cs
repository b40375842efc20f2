/*
 * A homing missile launched by a Destructor. Init takes the target from it, jitters the start
 * point, and points the missile along its velocity. Each physics step re-aims it and moves a
 * detached aim marker, until the target is lost and the missile leaves the widened tank bounds.
 * Bullets wear down its HP through Damaged, and reaching its own live target explodes that fish.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    [SerializeField]
    private Transform aimEffect;
    [SerializeField]
    private float speed;

    protected Rigidbody2D myBody;

    private Transform targetFish;
    private Destructor destructor;

    [SerializeField]
    private int HP;

    private bool isStarted;

    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    private void Awake()
    {
        // Bounds are read in Awake, before Init can run, from the tank edges widened by 2 units.
        SetBound();
    }

    public void Init(Destructor destructor)
    {
        myBody = GetComponent<Rigidbody2D>();

        this.destructor = destructor;
        targetFish = destructor.FindTarget();

        if (targetFish == null)
        {
            // With no target, the missile and its marker are destroyed immediately.
            DestroyMissile();
            return;
        }

        transform.position += new Vector3(Random.Range(-0.5f, 0.5f),
                                            Random.Range(-0.5f, 0.5f),
                                            0);
        myBody.velocity = Vector3.Normalize(new Vector3(targetFish.position.x - transform.position.x,
                                                        targetFish.position.y - transform.position.y,
                                                        0)) * speed;

        aimEffect.transform.position = targetFish.transform.position;
        // Unparented so the marker stays on the target instead of following the missile.
        aimEffect.SetParent(null);

        // LookAt uses a point at z=1 with the velocity as up. Zeroing the quaternion's x and y
        // then keeps only its z and w parts.
        transform.LookAt(new Vector3(targetFish.position.x, targetFish.position.y, 1), myBody.velocity);
        transform.rotation = new Quaternion(0, 0, transform.rotation.z, transform.rotation.w);

        aimEffect.gameObject.SetActive(true);
        gameObject.SetActive(true);

        isStarted = true;
    }

    void SetBound()
    {
        minX = GamePlayController.Instance.tank_minX - 2f;
        maxX = GamePlayController.Instance.tank_maxX + 2f;
        minY = GamePlayController.Instance.tank_minY - 2f;
        maxY = GamePlayController.Instance.tank_maxY + 2f;
    }

    void FixedUpdate()
    {
        if (!isStarted) return;

        if (destructor != null)
        {
            if (targetFish != null && targetFish.gameObject.activeInHierarchy && !targetFish.GetComponent<Fish>().IsDead)
            {
                myBody.velocity = Vector3.Normalize(new Vector3(targetFish.position.x - transform.position.x,
                                                        targetFish.position.y - transform.position.y,
                                                        0)) * speed;
                aimEffect.transform.position = targetFish.transform.position;

                transform.LookAt(new Vector3(targetFish.position.x, targetFish.position.y, 1), myBody.velocity);
                transform.rotation = new Quaternion(0, 0, transform.rotation.z, transform.rotation.w);
            }
            else
            {
                aimEffect.gameObject.SetActive(false);

                if (transform.position.x < minX ||
                    transform.position.x > maxX ||
                    transform.position.y < minY ||
                    transform.position.y > maxY)
                {
                    DestroyMissile();
                }
            }
        }
        else
        {
            // If the launching Destructor is gone, the missile leaves smoke and is destroyed.
            GamePlayController.Instance.AddSmoke(transform.position, true);
            DestroyMissile();
        }
    }

    void DestroyMissile()
    {
        aimEffect.gameObject.SetActive(false);
        Destroy(aimEffect.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Hits before Init are ignored. A bullet below level 6 removes one HP, and level 6 or higher
    /// destroys the missile outright; with HP 3 it takes three level-5 hits. Each hit leaves smoke
    /// jittered by up to 0.1 units.
    /// </summary>
    public void Damaged(int bulletLevel)
    {
        if (!isStarted) return;

        if (bulletLevel < 6)
        {
            HP -= 1;
        }
        else
        {
            HP = 0;
        }

        GamePlayController.Instance.AddSmoke(transform.position + new Vector3(Random.Range(-0.1f, 0.1f),
                                            Random.Range(-0.1f, 0.1f), 0), true);

        if (HP <= 0)
        {
            DestroyMissile();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the missile's own live target is exploded; other fish pass through.
        if (collision.gameObject.layer == 9 && 
            collision.gameObject.transform == targetFish && 
            targetFish.gameObject.activeInHierarchy &&
            !targetFish.GetComponent<Fish>().IsDead)
        {
            collision.GetComponent<Fish>().Explode();
            DestroyMissile();
        }
    }

}
