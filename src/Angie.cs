/*
 * Angie steers toward the first child of the dead-fish container at 2.5× speed and revives it on
 * contact. When no dead fish exist it drifts at normal speed along its current direction.
 * previousTarget tracks the chased fish so that an overlap which already exists is handled once
 * for each new target.
 */
using UnityEngine;

public class Angie : Pet_Fish {
    Transform deadFishes;
    [SerializeField] AudioClip resurrectClip;

    Transform previousTarget;

    public override void Start() {
        deadFishes = GamePlayController.Instance._DeadFishes;
        base.Start();
    }

    public override void Movement() {
        if(deadFishes.childCount > 0) {
            Transform target = deadFishes.GetChild(0);
            float preX = FishMovement.x;
            // The offset is normalized to a unit direction. _UpdateScale compares the old x with
            // the new one to decide facing.
            FishMovement = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, target.position.y - transform.position.y, 0));
            _UpdateScale(preX);
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed * (2.5f);

            // A trigger enter does not fire for a collider that is already overlapping. When the
            // first dead fish changes while Angie sits on it, the contact is checked by hand, once
            // for each target.
            if (target != previousTarget) {
                previousTarget = target;
                Collider2D targetCollider = target.GetComponent<Collider2D>();

                if (targetCollider != null && targetCollider.IsTouching(gameObject.GetComponent<Collider2D>()))
                    OnTriggerEnter2D(targetCollider);
            }
        } else {
            myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
            // Clearing this lets a later target, even the same transform, get its overlap check
            // again.
            previousTarget = null;
        }
    }
    

    void OnTriggerEnter2D(Collider2D collision) {
        // Only layer 9 objects count. The active count rises only when Revive returns true, so a
        // repeated contact does not inflate it.
        if(collision.gameObject.layer == 9 && collision.gameObject.GetComponent<Fish>().Revive()) {
            GameManager.SoundAudio.PlayOneShot(resurrectClip);
            GamePlayController.Instance.activeFishCount++;
        }
    }

    #region Saving

    /// <summary>
    /// There is one slot, speed. SetParameter's negative infinity keeps the current value.
    /// </summary>
    public override float[] GetParameter() {
        float[] value = new float[1];
        value[0] = speed;
        return value;
    }
    public override void SetParameter(float[] newValue) {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
    }

    #endregion
}
