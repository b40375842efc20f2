/*
 * A Money item that rises instead of sinking, with speed scaled by a Seymour pet when present, and
 * is destroyed two units above the tank top.
 */
using UnityEngine;
using DG.Tweening;

public class Beetle : Money
{
    private float maxY;

    [HideInInspector]
    public bool isEaten;
    

    protected override void Start()
    {
        maxY = GamePlayController.Instance.tank_maxY + 2;

        var seymour = GamePlayController.Instance._Pets.GetComponentInChildren<Seymour>();
        if (seymour != null)
        {
            speed *= seymour.speedChange;
        }
    }

    protected override void Update()
    {
        transform.position += new Vector3(0, Time.deltaTime * speed, 0);

        if (transform.position.y > maxY)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Empty, so touching Ground never starts the base despawn.
    /// </summary>
    protected override void OnCollisionEnter2D(Collision2D collision)
    {
    }
}
