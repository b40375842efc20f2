using UnityEngine;

public class FinalBossFish : Fish
{
    /// <summary>
    /// Cá lớn, di chuyển không quay đầu
    /// </summary>
    [SerializeField]
    private bool canRotate;
    /// <summary>
    /// When canRotate is false the sprite keeps facing one way and the Rotate trigger is never
    /// fired.
    /// </summary>
    protected override void _UpdateScale(float tempX)
    {
        if (canRotate == true)
        {
            base._UpdateScale(tempX);
        }
    }
    /// <summary>
    /// This overrides the base Die, so the boss is removed at once: it does not sink, cannot be
    /// revived, and IsDead is never set.
    /// </summary>
    protected override void Die()
    {
        GamePlayController.Instance.FishDie();
        Destroy(this.gameObject);
    }
}
