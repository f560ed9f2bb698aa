// The start, in place of the Unity player and the scene: builds the scene, then runs frames as stdin says.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // LoadScene clears the engine first, so each run starts at time zero with no objects, and
        // every GameObject.Find below relies on the names it gives.
        LoadScene();
        // Each stdin line is either "volume v" or "h v n", and one screen line is printed after
        // each; "1 0 10" holds Horizontal at 1 and Vertical at 0 for 10 frames.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ');
            // The slider's listeners run at once, with no frame run; the printed volume is read
            // from AudioListener.volume, not from the slider.
            if (words[0] == "volume")
                GameObject.Find("Slider").GetComponent<Slider>().value = float.Parse(words[1]);
            else
            {
                (Input.axes["Horizontal"], Input.axes["Vertical"]) = (float.Parse(words[0]), float.Parse(words[1]));
                // A count of zero or less runs no frame but still prints the screen.
                for (int frames = int.Parse(words[2]); frames > 0; frames--)
                    Engine.Frame();
            }
            var winImage = GameObject.Find("WinImage").GetComponent<RawImage>();
            // The Vector2 cast drops z and formats both coordinates to two decimals, as in "player
            // (1.00, 0.00)".
            var screen = new List<string> { GameObject.Find("ScoreText").GetComponent<TMP_Text>().text, "player " + (Vector2)GameObject.Find("Player").transform.position };
            screen.AddRange(Bugs().Select(bug => "bug " + (Vector2)bug.transform.position));
            screen.Add("volume " + AudioListener.volume);
            if (winImage.gameObject.activeSelf)
                screen.Add($"win image {winImage.texture.width}x{winImage.texture.height}");
            Console.WriteLine(string.Join(" | ", screen));
        }
    }

    public static void LoadScene()
    {
        Engine.Clear();
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

        var player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        player.AddComponent<PlayerController>();

        // This bug is a prefab: it is made inactive below, so it gets no Start or Update and is
        // left out of Bugs, while its clones are live.
        var bug = new GameObject("Bug") { tag = "Bug" };
        bug.AddComponent<Rigidbody2D>();
        bug.AddComponent<Collider2D>();
        bug.AddComponent<BugController>();
        // These children are found by name later: "bug" carries the renderer, and SplatEffect
        // carries an animator and a clip of 0.5 seconds.
        new GameObject("bug").AddComponent<Renderer>().transform.parent = bug.transform;
        var splat = new GameObject("SplatEffect");
        splat.AddComponent<Animator>();
        splat.AddComponent<AudioSource>().clip = new AudioClip { length = 0.5f };
        splat.transform.parent = bug.transform;
        bug.SetActive(false);
        new GameObject("BugSpawner").AddComponent<BugSpawnerScript>().bugPrefab = bug;

        new GameObject("ScoreText").AddComponent<TMP_Text>().text = "Score: 0";
        var winImage = new GameObject("WinImage").AddComponent<RawImage>();
        winImage.gameObject.SetActive(false);
        new GameObject("GameManager").AddComponent<GameManager>().winImageUI = winImage;
        var audioManager = new GameObject("AudioManager").AddComponent<AudioManager>();
        audioManager.backgroundMusic = audioManager.gameObject.AddComponent<AudioSource>();
        audioManager.volumeSlider = new GameObject("Slider").AddComponent<Slider>();
    }

    public static List<GameObject> Bugs() => Engine.objects.Where(g => g.activeSelf && g.CompareTag("Bug")).ToList();
}
