/*
 * Converts the screen's top-right corner into world space and uses its x and y as half-extents
 * around the origin. From those it picks spawn points two world units beyond a randomly chosen
 * edge.
 */
using UnityEngine;

public static class BugUtils
{
    public static Vector2 GetScreenBounds()
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));
    }

    public static Vector2 GetOffScreenPosition()
    {
        Vector2 screenBounds = GetScreenBounds();
        float worldScreenWidth = screenBounds.x;
        float worldScreenHeight = screenBounds.y;

        // The integer Random.Range excludes its upper bound, so side is 0 to 3 and this call never
        // reaches the default case.
        int side = Random.Range(0, 4);

        switch (side)
        {
            case 0: // Left
                return new Vector2(-worldScreenWidth - 2, Random.Range(-worldScreenHeight, worldScreenHeight));
            case 1: // Right
                return new Vector2(worldScreenWidth + 2, Random.Range(-worldScreenHeight, worldScreenHeight));
            case 2: // Top
                return new Vector2(Random.Range(-worldScreenWidth, worldScreenWidth), worldScreenHeight + 2);
            case 3: // Bottom
                return new Vector2(Random.Range(-worldScreenWidth, worldScreenWidth), -worldScreenHeight - 2);
            default:
                return Vector2.zero;
        }
    }
}
