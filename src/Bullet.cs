/*
 * Sets the animator's Level from level, using a random value from 0 to 7 when level is above 8,
 * and destroys the bullet after time seconds.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float time;
    [HideInInspector]
    public int level;

    private void Start()
    {
        if (level > 8)
        {
            GetComponent<Animator>().SetInteger("Level", Random.Range(0, 8));
        }
        else
        {
            GetComponent<Animator>().SetInteger("Level", level);
        }
        StartCoroutine(WaitForDestroy(time));
    }

    private IEnumerator WaitForDestroy(float t)
    {
        yield return new WaitForSeconds(t);
        Destroy(gameObject);
    }
}
