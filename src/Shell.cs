/*
 * Moves the shell down at speed units per second and destroys it on touching Ground; MaxChainScore
 * and score are not used here.
 */
using UnityEngine;

public class Shell : MonoBehaviour
{
    public int MaxChainScore;
    public int score;
    public float speed;

    void Update()
    {
        transform.position += (Vector3.down * speed * Time.deltaTime);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Ground")
        {
            Destroy(gameObject);
        }
    }
}
