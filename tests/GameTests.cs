/*
 * Drives the game's scripts through the Engine frame loop and checks what they leave behind. Each
 * test reloads the scene, then runs frames one by one or until a condition holds, capped at 100
 * seconds of engine time (5000 frames of 0.02 s). Positions are compared with the view bounds the
 * camera gives. The win-image tests set the game manager's private score by reflection and read
 * errors from a redirected standard error.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the stand-in's engine state is static, and each test builds the scene anew.
public class GameTests
{
    /// <summary>
    /// Top-right corner of the view in world units: with the camera at the origin and a 1600x900
    /// screen, (5 * 1600 / 900, 5) ≈ (8.89, 5).
    /// </summary>
    static Vector2 Bounds() => Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
    /// <summary>
    /// How far each coordinate lies past its edge, negative when inside: a bug at (-10.89, 1) gives
    /// (2, -4).
    /// </summary>
    static Vector2 PastEdge(GameObject g) => new Vector2(Math.Abs(g.transform.position.x), Math.Abs(g.transform.position.y)) - Bounds();

    static void Frames(int count)
    {
        for (; count > 0; count--)
            Engine.Frame();
    }

    /// <summary>
    /// Single throws unless exactly one new active bug appeared, so a spawn of two at once, or none
    /// within the cap, fails the test.
    /// </summary>
    static GameObject NextBug()
    {
        var before = Program.Bugs();
        while (!Program.Bugs().Except(before).Any() && Time.time < 100)
            Engine.Frame();
        return Program.Bugs().Except(before).Single();
    }

    static void Near(Vector2 expected, Vector2 actual, float within = 0.001f) =>
        Assert.True(Math.Abs(expected.x - actual.x) <= within && Math.Abs(expected.y - actual.y) <= within);

    [Fact]
    public void StartPrintsTheScreenAfterEachLineAndTheSliderSetsTheVolume()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        // The first line holds the axes for 10 frames and the second only sets the volume, so the
        // player line repeats unchanged.
        Console.SetIn(new StringReader("1 0 10\nvolume 0.8\n"));
        Program.Main();
        Assert.Equal("Score: 0 | player (1.00, 0.00) | volume 0.42\nScore: 0 | player (1.00, 0.00) | volume 0.8\n", output.ToString());
    }

    [Fact]
    public void PlayerMovesByTheAxesAndStopsOneUnitInsideTheView()
    {
        Program.LoadScene();
        (Input.axes["Horizontal"], Input.axes["Vertical"]) = (-1, 1);
        Frames(10);
        Near(new Vector2(-1, 1), GameObject.Find("Player").transform.position);
        Frames(500);
        Near(new Vector2(0.95f - Bounds().x, Bounds().y - 0.95f), GameObject.Find("Player").transform.position, 0.051f);
    }

    [Fact]
    public void SpawnerMakesBugsTwoUnitsOffScreenInAlternatingColours()
    {
        Program.LoadScene();
        var colours = Enumerable.Range(0, 2).Select(_ =>
        {
            var bug = NextBug();
            Vector2 past = PastEdge(bug);
            // Exactly two units past one edge and not past the other.
            Assert.True(Math.Abs(past.x - 2) < 0.001f && past.y <= 0 || Math.Abs(past.y - 2) < 0.001f && past.x <= 0);
            return bug.transform.Find("bug").GetComponent<Renderer>().material.colors;
        }).ToArray();
        Assert.Equal(colours[0].Values.Reverse(), colours[1].Values);
    }

    [Fact]
    public void BugFliesNearTheCentreFacingItsHeadingAndDiesPastTheEdge()
    {
        Program.LoadScene();
        // With the player off, nothing can squash the bug before it leaves the view.
        GameObject.Find("Player").SetActive(false);
        var bug = NextBug();
        Vector2 spawn = bug.transform.position;
        Engine.Frame();
        Vector2 velocity = bug.GetComponent<Rigidbody2D>().velocity, toCentre = (Vector2.zero - spawn).normalized;
        float speed = MathF.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y);
        Assert.InRange(speed, 1, 3);
        // Heading within 30 degrees of the direction to the centre, with a little slack for
        // rounding.
        Assert.InRange((velocity.x * toCentre.x + velocity.y * toCentre.y) / speed, MathF.Cos(30.01f / Mathf.Rad2Deg), 1.001f);
        // Turning local up, (0, 1, 0), by the bug's rotation must give its unit heading.
        Near(velocity * (1 / speed), bug.transform.rotation * new Vector3(0, 1, 0));
        while (Engine.objects.Contains(bug) && Time.time < 100)
            Engine.Frame();
        // Removal comes on crossing two units past an edge, and the bound allows up to two frames
        // of travel beyond it.
        Assert.InRange(Math.Max(PastEdge(bug).x, PastEdge(bug).y), 2, 2 + 2 * speed * Time.deltaTime);
    }

    [Fact]
    public void PlayerSquashesATouchingBugAndScores()
    {
        Program.LoadScene();
        // Spawned 0.5 units from the player at the origin, inside the one-unit contact distance,
        // so the first frame squashes it.
        var bug = MonoBehaviour.Instantiate(GameObject.Find("BugSpawner").GetComponent<BugSpawnerScript>().bugPrefab, new Vector3(0.5f, 0, 0), Quaternion.identity);
        var splat = bug.transform.Find("SplatEffect");
        Engine.Frame();
        Assert.Equal("Score: 1", GameObject.Find("ScoreText").GetComponent<TMP_Text>().text);
        Assert.DoesNotContain(bug, Engine.objects);
        Assert.Null(splat.parent);
        Assert.Equal("Splat", splat.GetComponent<Animator>().trigger);
        Assert.True(splat.GetComponent<AudioSource>().isPlaying);
        // Engine time is 0.42 s here and 0.62 s after the next 10 frames, so the splat goes
        // between the two.
        Frames(20);
        Assert.Contains(splat.gameObject, Engine.objects);
        Frames(10);
        Assert.DoesNotContain(splat.gameObject, Engine.objects);
    }

    static (RawImage, string) ScoreMinus1337(string keyPath = "MeshText/win.key", string imagePath = "MeshText/win.enc")
    {
        Program.LoadScene();
        // A frame first runs every Start, so the paths and score set next are the last writes
        // before IncreaseScore.
        Engine.Frame();
        var gameManager = MonoBehaviour.FindObjectOfType<GameManager>();
        (gameManager.winfilePath, gameManager.winImagePath) = (keyPath, imagePath);
        // Score is private, so it is set by reflection before the one IncreaseScore call.
        typeof(GameManager).GetField("score", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gameManager, -1338);
        var errors = new StringWriter();
        // Debug.LogError writes to standard error, which is captured here.
        Console.SetError(errors);
        gameManager.IncreaseScore();
        return (gameManager.winImageUI, errors.ToString());
    }

    [Fact]
    public void WinImageShowsTheDecryptedPicture()
    {
        var (winImage, errors) = ScoreMinus1337();
        Assert.Equal("", errors);
        Assert.True(winImage.gameObject.activeSelf && winImage.enabled);
        Assert.Equal((4, 2), (winImage.texture.width, winImage.texture.height));
    }

    [Fact]
    public void WinImageLogsAndStaysHiddenWithoutKeyOrWithBadData()
    {
        var (winImage, errors) = ScoreMinus1337(keyPath: "MeshText/missing.key");
        Assert.Contains("Failed to load the keyfile.", errors);
        Assert.False(winImage.gameObject.activeSelf);
        (winImage, errors) = ScoreMinus1337(imagePath: "MeshText/win.key");
        Assert.Contains("Failed to decrypt the image.", errors);
        Assert.False(winImage.gameObject.activeSelf);
    }
}
