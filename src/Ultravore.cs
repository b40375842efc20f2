/*
 * A Fish that hunts "Carnivore" targets. When below LIMITED_HUNGRY it eats one whose BeEaten
 * returns true; every other contact goes to the base handler.
 */
using UnityEngine;

public class Ultravore : Fish
{
    protected override void FixedUpdate()
    {
        Movement();
        FindFood("Carnivore");
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Carnivore" && !IsDead && hungry < LIMITED_HUNGRY
            && collision.GetComponent<Carnivore>().BeEaten())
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
