using UnityEngine;
/// <summary>
/// Bao vây phạm vi di chuyển của cá
/// </summary>
public class FishBound : MonoBehaviour
{
    /// <summary>
    /// Sự thay đổi hướng di chuyển khi chạm biên bể
    /// </summary>
    [SerializeField]
    private bool canChangeDirection;
    /// <summary>
    /// Tùy chỉnh phạm vi di chuyển trên màn hình chính
    /// </summary>
    [SerializeField]
    private float scale_minY = 1;
    [SerializeField]
    private float scale_maxY = 1;

    float minX, maxX, minY, maxY;
    new Collider2D collider;
    void Start()
    {
        collider = GetComponent<Collider2D>();
        // The limits are set in by half the collider size so that the whole sprite stays inside
        // the tank.
        minX = GamePlayController.Instance.tank_minX + collider.bounds.size.x / 2;
        maxX = GamePlayController.Instance.tank_maxX - collider.bounds.size.x / 2;
        minY = GamePlayController.Instance.tank_minY + collider.bounds.size.y / 2;
        maxY = GamePlayController.Instance.tank_maxY - collider.bounds.size.y / 2;
        // A scale below 1 raises the lower limit. For example, a range of 0 to 10 with scale_minY
        // 0.5 gives minY 5, which keeps the fish in the top half.
        if(scale_minY < 1)
        {
            minY = maxY - (maxY - minY) * scale_minY;
        }
        if (scale_maxY < 1)
        {
            // This uses minY after it may already have been raised, so both scales together shrink
            // the band that is left.
            maxY = minY + (maxY - minY) * scale_maxY;
        }
    }
    /// <summary>
    /// The position is clamped every frame after physics has moved the fish. Only hitting a side
    /// wall turns the fish; the top and bottom only clamp.
    /// </summary>
    void Update()
    {
        Vector3 isMax = transform.position;

        if (isMax.x < minX)
        {
            isMax.x = minX;
            ChangeDirection();
        }
        else if (isMax.x > maxX)
        {
            isMax.x = maxX;
            ChangeDirection();
        }
        if (isMax.y < minY)
        {
            isMax.y = minY;
        }
        else if (isMax.y > maxY)
        {
            isMax.y = maxY;
        }
        transform.position = isMax;
    }
    private void ChangeDirection()
    {
        if(canChangeDirection == false)
        {
            return;
        }
        GetComponent<Fish>().ChangeDirection();
    }
}
