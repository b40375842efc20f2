/*
 * A Money item that explodes a live fish on layer 9 it touches, once, or blows up with smoke and
 * sound after the base delay that follows hitting Ground.
 */
using System.Collections;
using UnityEngine;

public class Bomb : Money
{
    private bool isExploded;
    [SerializeField]
    private AudioClip explodeClip;

    protected override IEnumerator DestroyForSecond(float time)
    {
        yield return new WaitForSeconds(time);

        // CollectMoney removes the collider, so a bomb that has been collected does not explode.
        if (gameObject.GetComponent<Collider2D>() != null)
        {
            GamePlayController.Instance.AddSmoke(transform.position, true);
            GameManager.SoundAudio.PlayOneShot(explodeClip);
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 9 && !collision.gameObject.GetComponent<Fish>().IsDead && !isExploded)
        {
            isExploded = true;
            collision.gameObject.GetComponent<Fish>().Explode();
            GameManager.SoundAudio.PlayOneShot(explodeClip);
            Destroy(gameObject);
        }
    }
}
