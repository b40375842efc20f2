/*
 * A homing projectile launched from a Ulysses. Init asks it for a target fish, places the ball
 * beside it and sets its velocity, and each physics step steers it at constant speed while a
 * detached aim marker follows the target. When the target is gone or dead the marker hides and the
 * ball is destroyed once it leaves the widened tank bounds. If the Ulysses is gone, the ball is
 * destroyed at once. DeplayWhenBeShoot turns it into a knocked-back shot that explodes any live
 * fish and hurts enemies.
 */
using UnityEngine;

public class EnergyBall : MonoBehaviour
{
    [SerializeField]
    private Transform aimEffect;
    [SerializeField]
    private float speed;

    protected Rigidbody2D myBody;

    private Transform targetFish;
    private Ulysses ulysses;
    private bool isShooted;
    private bool isStarted;

    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    public void Init(Ulysses ulysses)
    {
        myBody = GetComponent<Rigidbody2D>();

        SetBound();

        this.ulysses = ulysses;
        targetFish = ulysses.FindTarget();

        // With no target, the ball and its marker are removed before any movement starts.
        if (targetFish == null)
        {
            DestroyEnergyBall();
            return;
        }

        // The offset is 0.4 to 1.4 units against the sign of the Ulysses x scale and about 1.2 up;
        // with a scale of 1 it lands 0.4 to 1.4 units to the left.
        transform.position += new Vector3(Random.Range(0.4f, 1.4f) * (ulysses.transform.localScale.x > 0 ? -1 : 1),
                                            Random.Range(-0.2f, 0.2f) + 1.2f,
                                            0);
        myBody.velocity = Vector3.Normalize(new Vector3(targetFish.position.x - transform.position.x,
                                                        targetFish.position.y - transform.position.y,
                                                        0)) * speed;

        aimEffect.transform.position = targetFish.transform.position;
        // Unparenting keeps the marker on the target instead of moving with the ball, so it has to
        // be destroyed separately.
        aimEffect.SetParent(null);
        aimEffect.gameObject.SetActive(true);
        gameObject.SetActive(true);

        isStarted = true;
    }

   

    /// <summary>
    /// The tank edges are widened by 2 units on every side and are used only for the off-screen
    /// despawn test.
    /// </summary>
    void SetBound()
    {
        minX = GamePlayController.Instance.tank_minX - 2f;
        maxX = GamePlayController.Instance.tank_maxX + 2f;
        minY = GamePlayController.Instance.tank_minY - 2f;
        maxY = GamePlayController.Instance.tank_maxY + 2f;
    }

    void FixedUpdate()
    {
        // Nothing runs until Init has found a target.
        if (!isStarted) return;

        if (ulysses != null)
        {
            // The velocity is recomputed every step, so the ball tracks a moving target at a fixed
            // speed.
            if (targetFish != null && targetFish.gameObject.activeInHierarchy && !targetFish.GetComponent<Fish>().IsDead)
            {
                myBody.velocity = Vector3.Normalize(new Vector3(targetFish.position.x - transform.position.x,
                                                        targetFish.position.y - transform.position.y,
                                                        0)) * speed;
                aimEffect.transform.position = targetFish.transform.position;
            }
            else
            {
                aimEffect.gameObject.SetActive(false);

                if (transform.position.x < minX ||
                    transform.position.x > maxX ||
                    transform.position.y < minY ||
                    transform.position.y > maxY)
                {
                    DestroyEnergyBall();
                }
            }
        }
        else
        {
            DestroyEnergyBall();
        }
    }

    public void DestroyEnergyBall()
    {
        aimEffect.gameObject.SetActive(false);
        Destroy(aimEffect.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Only the first hit sets isShooted. If the ball already overlaps the Ulysses collider, that
    /// hit runs the trigger handling on it at once, since an existing overlap raises no new enter
    /// event. Every hit clears the target, so FixedUpdate stops homing and the ball flies on until
    /// it leaves the bounds.
    /// </summary>
    public void DeplayWhenBeShoot(Vector3 bulletPos)
    {
        if (!isShooted)
        {
            isShooted = true;

            //check if ball has collider with fish or not
            Collider2D collider = ulysses.gameObject.GetComponent<Collider2D>();
            if (collider != null && collider.IsTouching(gameObject.GetComponent<Collider2D>()))
            {
                OnTriggerEnter2D(collider);
            }
        }
        targetFish = null;

        
        // With the bullet exactly on the ball there is no direction to normalise, so the current
        // velocity is reversed and scaled by 2.5 instead.
        if (Vector2.Distance(transform.position, bulletPos) <= float.Epsilon)
        {
            myBody.velocity = myBody.velocity * -2.5f;
        }
        else
        {
            myBody.velocity = Vector3.Normalize(new Vector2(transform.position.x - bulletPos.x,
                                                           transform.position.y - bulletPos.y)) * speed * 2.5f;
        }
        gameObject.GetComponent<Animator>().SetBool("Normal", false);
    }

    /// <summary>
    /// Before being shot, the ball explodes only its own target and then destroys itself. After
    /// being shot, it explodes any live fish without being destroyed, and hitting an enemy destroys
    /// it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 9 && (isShooted || collision.gameObject.transform == targetFish) && 
            collision.gameObject.activeInHierarchy && !collision.GetComponent<Fish>().IsDead)
        {
            collision.GetComponent<Fish>().Explode();

            if (!isShooted)
            {
                DestroyEnergyBall();
            }
        }
        else if (collision.tag == "Enemies" && isShooted)
        {
            var enemies = collision.GetComponent<Enemies>();
            // Cyrax enemies lose no HP, but they still get the smoke and still destroy the ball.
            if (enemies.alienType != EnemyName.Cyrax) enemies.HPChanged(-200);
            GamePlayController.Instance.AddSmoke(transform.position, true);

            DestroyEnergyBall();
        }
    }
}
