/*
 * Food sinks at speed units per second in each physics step and is destroyed one second after
 * touching Ground.
 */
using System.Collections;
using UnityEngine;

public class Food : MonoBehaviour
{
    [HideInInspector]
    public bool isEaten;
    public float speed;

    public int growthpoint;
    [HideInInspector]
    public bool IsShooted;

    private void FixedUpdate()
    {
        Vector3 pos = transform.position;
        // While IsShooted is set, a new coroutine starts every step. After 0.5 seconds the first
        // one zeroes gravity and velocity and clears the flag.
        if (IsShooted)
        {
            StartCoroutine(DestroyForStopGravity(0.5f));
        }
        pos.y -= Time.deltaTime * speed;
        transform.position = pos;
    }

    IEnumerator DestroyForSecond(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    IEnumerator DestroyForStopGravity(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        IsShooted = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Ground")
        {
            StartCoroutine(DestroyForSecond(1f));
        }
    }
}
