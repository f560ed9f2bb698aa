/*
 * Counts the score and refreshes the on-screen text for each caught bug. When the score equals a
 * fixed target, it builds an IV, reads a key file and an encrypted file from StreamingAssets,
 * decrypts the file with AES and shows the result on a RawImage. CreateIV must run before
 * DecryptImageFromFile, because the decryptor reads the iv field rather than a parameter. Load and
 * decrypt failures are logged and leave the image hidden.
 */
using UnityEngine;
using TMPro;
using System.IO;
using System.Security.Cryptography;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public TMP_Text scoreText;
    public string winImagePath = "MeshText/win.enc";
    public string winfilePath = "MeshText/win.key";
    public RawImage winImageUI;

    private int score;
    private byte[] iv = new byte[16];

    void Start()
    {
        // Looks up the text object by name, which replaces any Inspector assignment; if no object
        // has that name, GetComponent is called on null and throws.
        scoreText = GameObject.Find("ScoreText").GetComponent<TMP_Text>();
    }

    public void IncreaseScore()
    {
        score++;
        scoreText.text = "Score: " + score.ToString();
        CheckWinCondition();
    }

    void CheckWinCondition()
    {
        if (score == -1337)
        {
            iv = CreateIV();
            byte[] key = LoadKeyfile(winfilePath);
            if (key != null)
            {
                byte[] imageData = DecryptImageFromFile(winImagePath, key);
                if (imageData != null)
                {
                    DisplayWinImage(imageData);
                }
                else
                {
                    Debug.LogError("Failed to decrypt the image.");
                }
            }
            else
            {
                Debug.LogError("Failed to load the keyfile.");
            }
        }
    }

    byte[] LoadKeyfile(string path)
    {
        try
        {
            // The path is relative to StreamingAssets; any IO error is logged and turned into null
            // so CheckWinCondition can report it.
            return File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, path));
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Error loading keyfile: " + ex.Message);
            return null;
        }
    }

    byte[] CreateIV()
    {
        // Each stored byte is XORed with the same single-byte key to produce the 16-byte IV that
        // AES needs.
        byte[] iv = { 9, 59, 202, 213, 13, 62, 108, 125, 224, 15, 10, 159, 13, 51, 70, 1 };
        byte xorKey = 66;
        for (int i = 0; i < iv.Length; i++)
        {
            iv[i] ^= xorKey; // XOR each byte with the key
        }
        return iv;
    }

    byte[] DecryptImageFromFile(string winImagePath, byte[] key)
    {
        try
        {
            byte[] encryptedData = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, winImagePath));

            using (Aes aesAlg = Aes.Create())
            {
                // A key that is not 16, 24 or 32 bytes long makes this setter throw, and the catch
                // below then returns null.
                aesAlg.Key = key;
                aesAlg.IV = iv;
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(encryptedData))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (MemoryStream decryptedMemoryStream = new MemoryStream())
                        {
                            // Reading through the CryptoStream decrypts the data and strips the
                            // default padding; a wrong key or corrupt data usually throws here.
                            csDecrypt.CopyTo(decryptedMemoryStream);
                            return decryptedMemoryStream.ToArray();
                        }
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Decryption failed: " + ex.Message);
            return null;
        }
    }

    void DisplayWinImage(byte[] imageData)
    {
        if (imageData != null && imageData.Length > 0)
        {
            // LoadImage replaces the 2x2 size with the decoded image's dimensions and returns
            // false for data it cannot decode.
            Texture2D texture = new Texture2D(2, 2);
            if (texture.LoadImage(imageData))  // This loads raw image data into texture
            {
                winImageUI.gameObject.SetActive(true);
                winImageUI.texture = texture;
                winImageUI.enabled = true;  // Ensure the RawImage component is enabled
                Canvas.ForceUpdateCanvases();  // Force the UI to update
            }
        }
    }
}
