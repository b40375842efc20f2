/*
 * Carnivore hunts fish tagged Small Fish instead of pellets, steering to the nearest one and
 * eating it on contact.
 */
using UnityEngine;

/// <summary>
/// Cá ăn thịt
/// </summary>
public class Carnivore : Fish
{
    protected override void FixedUpdate()
    {
        Movement();
        FindFood("Small Fish");
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // BeEaten runs last, only once the other checks pass; it returns false for prey that is
        // already dead, so no meal is counted.
        if (collision.tag == "Small Fish" && IsDead == false && hungry < LIMITED_HUNGRY && collision.GetComponent<Guppy>().BeEaten() == true)
        {
            myAni.SetTrigger("Eat");
            FeedFood(0);
        }
        else
        {
            base.OnTriggerEnter2D(collision);
        }
    }
}
