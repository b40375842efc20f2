/*
 * The base for falling collectables. It sinks at speed each frame, with speed scaled at Start by a
 * Seymour pet's factor when one exists. A second after hitting Ground it is destroyed unless
 * collected, and CollectMoney pays out its value once.
 */
using System.Collections;
using UnityEngine;

public class Money : MonoBehaviour
{
    [SerializeField]
    private int money;
    [HideInInspector]
    public bool isCollected;

    [SerializeField]
    protected float speed;

    protected virtual void Start()
    {
        StartSeymourPower();
    }

    public void StartSeymourPower()
    {
        var seymour = GamePlayController.Instance._Pets.GetComponentInChildren<Seymour>();
        if (seymour != null)
        {
            speed *= seymour.speedChange;
        }
    }

    /// <summary>
    /// This divides by the factor StartSeymourPower multiplied by, so the calls must be paired;
    /// speed 2 with factor 0.5 becomes 1, then 2 again.
    /// </summary>
    public void StopSeymourPower()
    {
        var seymour = GamePlayController.Instance._Pets.GetComponentInChildren<Seymour>();
        if (seymour != null)
        {
            speed = speed / seymour.speedChange;
        }
    }

    protected virtual void Update()
    {
        transform.position -= new Vector3(0f, Time.deltaTime * speed, 0f);
    }

    protected virtual IEnumerator DestroyForSecond(float time)
    {
        yield return new WaitForSeconds(time);

        if (!isCollected)
        {
            Destroy(gameObject);
        }
    }

    public int CollectMoney() // return money if it is not collected
    {
        // A repeat call returns -1 instead of the value.
        if (isCollected) return -1;

        isCollected = true;

        // Unparenting and removing the collider detach the item and stop further collisions.
        gameObject.transform.parent = null;
        Destroy(gameObject.GetComponent<Collider2D>());
        return money;
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Ground" && !isCollected)
        {
            StartCoroutine(DestroyForSecond(1f));
        }
    }
}
