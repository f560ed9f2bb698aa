/*
 * Moves a bug in a straight line at a speed drawn between minSpeed and maxSpeed, on a heading set
 * by InitializeMovement, and destroys it once it drifts more than two units past the screen
 * bounds.
 */
using UnityEngine;

public class BugController : MonoBehaviour
{
    public float minSpeed = 1f;
    public float maxSpeed = 3f;

    private float speed;
    private Vector2 direction;
    private Rigidbody2D rb;
    private Vector2 screenBounds;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        speed = Random.Range(minSpeed, maxSpeed);
        screenBounds = BugUtils.GetScreenBounds();
    }

    public void InitializeMovement(Vector2 spawnPosition)
    {
        Vector2 randomPosition = new Vector2(Random.Range(-screenBounds.x, screenBounds.x), Random.Range(-screenBounds.y, screenBounds.y));
        // Aims from the spawn point at a random point within the bounds, then tilts that heading
        // by up to 30 degrees either way.
        direction = (randomPosition - spawnPosition).normalized;

        float randomAngle = Random.Range(-30f, 30f);
        direction = Quaternion.Euler(0, 0, randomAngle) * direction;

        RotateTowardsMovementDirection();
    }

    void FixedUpdate()
    {
        rb.velocity = direction * speed;

        if (transform.position.x > screenBounds.x + 2 || transform.position.x < -screenBounds.x - 2 ||
            transform.position.y > screenBounds.y + 2 || transform.position.y < -screenBounds.y - 2)
        {
            Destroy(gameObject);
        }
    }

    void RotateTowardsMovementDirection()
    {
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // The minus 90 turns the bug's local up axis along its heading: direction (1,0) gives an
        // atan2 of 0, so the rotation is -90.
        angle -= 90f;
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
