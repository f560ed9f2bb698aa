/*
 * Moves the player from the horizontal and vertical input axes and keeps it inside the camera
 * view, inset by one unit on each side. On touching an object tagged Bug, it plays that bug's
 * splat animation and sound, adds a point through GameManager and destroys the bug.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Rigidbody2D rb;
    private Vector2 minScreenBounds;
    private Vector2 maxScreenBounds;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        Camera mainCamera = Camera.main;
        // Viewport corners (0,0) and (1,1) give the world edges of the visible area; these are
        // computed once, so later camera moves or resizes are not tracked.
        minScreenBounds = mainCamera.ViewportToWorldPoint(new Vector2(0, 0));
        maxScreenBounds = mainCamera.ViewportToWorldPoint(new Vector2(1, 1));

        float playerWidth = 1f;
        float playerHeight = 1f;

        minScreenBounds.x += playerWidth;
        maxScreenBounds.x -= playerWidth;
        minScreenBounds.y += playerHeight;
        maxScreenBounds.y -= playerHeight;
    }

    void FixedUpdate()
    {
        if (rb != null)
        {
            float moveX = Input.GetAxis("Horizontal");
            float moveY = Input.GetAxis("Vertical");
            Vector2 movement = new Vector2(moveX, moveY) * moveSpeed;
            // Velocity comes straight from input with no acceleration, and the position is clamped
            // afterwards, so pushing into an edge holds the player on the inset bound.
            rb.velocity = movement;

            Vector2 clampedPosition = new Vector2(Mathf.Clamp(transform.position.x, minScreenBounds.x, maxScreenBounds.x),
                                                  Mathf.Clamp(transform.position.y, minScreenBounds.y, maxScreenBounds.y));
            transform.position = clampedPosition;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Bug"))
        {
            Transform splatEffect = other.transform.Find("SplatEffect");
            if (splatEffect != null)
            {
                Animator splatAnimator = splatEffect.GetComponent<Animator>();
                if (splatAnimator != null)
                {
                    splatAnimator.SetTrigger("Splat");
                }

                AudioSource splatSound = splatEffect.GetComponent<AudioSource>();
                if (splatSound != null)
                {
                    splatSound.Play();
                    // Unparenting the splat before the bug is destroyed keeps it and its sound
                    // alive, and it is removed after the clip's length.
                    splatEffect.parent = null;
                    Destroy(splatEffect.gameObject, splatSound.clip.length);
                }
            }

            GameManager gameManager = FindObjectOfType<GameManager>();
            if (gameManager != null)
            {
                gameManager.IncreaseScore();
            }

            Destroy(other.gameObject);
        }
    }
}
