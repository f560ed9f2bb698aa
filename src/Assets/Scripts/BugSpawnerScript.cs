/*
 * Spawns bugs off screen at random intervals of one to five seconds. It alternates which of two
 * colours goes into each bug material's initial and secondary slots, and passes the spawn point to
 * the new bug's BugController so it can aim across the screen.
 */
using UnityEngine;

public class BugSpawnerScript : MonoBehaviour
{
    public GameObject bugPrefab;
    private float spawnInterval;
    private float timer;

    private Color color1 = new Color(0.165f, 0.612f, 0.992f, 1f);
    private Color color2 = new Color(1f, 0.188f, 1f, 1f);
    private bool useFirstColorSet = true;

    void Start()
    {
        SetRandomSpawnInterval();
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= spawnInterval)
        {
            SpawnBug();
            // Resetting to zero rather than subtracting the interval drops any overshoot, so at
            // most one bug spawns per frame.
            timer = 0;
            SetRandomSpawnInterval();
        }
    }

    void SpawnBug()
    {
        Vector2 spawnPosition = BugUtils.GetOffScreenPosition();
        GameObject newBug = Instantiate(bugPrefab, spawnPosition, Quaternion.identity);

        // Going through .material gives each bug its own material instance, so its colour swap
        // does not change other bugs.
        Renderer bugRenderer = newBug.transform.Find("bug").GetComponent<Renderer>();
        if (useFirstColorSet)
        {
            bugRenderer.material.SetColor("_InitialColour", color1);
            bugRenderer.material.SetColor("_SecondaryColour", color2);
        }
        else
        {
            bugRenderer.material.SetColor("_InitialColour", color2);
            bugRenderer.material.SetColor("_SecondaryColour", color1);
        }
        useFirstColorSet = !useFirstColorSet;

        BugController bugController = newBug.GetComponent<BugController>();
        bugController.InitializeMovement(spawnPosition);
    }

    void SetRandomSpawnInterval()
    {
        spawnInterval = Random.Range(1f, 5f);
    }
}
