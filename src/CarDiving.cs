/*
 * Detects the player falling below a fixed height and shows a game-over screen. When y drops under
 * 1.17 while PlayerIsAlive is 1, it sets PlayerIsAlive to 0, plays Sound, and starts a coroutine
 * that loads "MainMenu" after 5 seconds. Meanwhile OnGUI, seeing 0, draws a top banner and Replay,
 * Main Menu and Quit buttons. PlayerIsAlive is static, so all instances share it, and Start resets
 * it to 1 after each scene load.
 */
using UnityEngine;
using System.Collections;

public class CarDiving : MonoBehaviour
{
    public AudioClip Sound;

    /// <summary>
    /// 1 means alive and 0 means after the fall; 2 is only set briefly inside the button handlers.
    /// </summary>
    public static int PlayerIsAlive = 1;

    void Start()
    {
        Debug.Log("Start level Again-------------------------");
        PlayerIsAlive = 1;
    }

    IEnumerator MyLoadLevel(float delay, string level)
    {
        Debug.Log("Wait");
        yield return new WaitForSeconds(delay);
        Debug.Log("Loadlevel");
        PlayerIsAlive = 1;
        Application.LoadLevel(level);
    }

    void Update()
    {
        // The == 1 test makes the fall fire once instead of on every frame spent under the
        // threshold.
        if (this.transform.position.y < 1.17 && PlayerIsAlive == 1)
        {
            
            PlayerIsAlive = 0;
            Debug.Log("You sleep with fishes");
            AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
            StartCoroutine(MyLoadLevel(5, "MainMenu"));
           
        }
    }

    void OnGUI()
    {
        if (PlayerIsAlive == 0)
        {
            // This full-width button across the top third acts as a label showing the scene name
            // and index; clicking it only logs.
            if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height * 0.33f), Application.loadedLevelName + " (" + Application.loadedLevel + "):  Game over"))
            {
                Debug.Log("Clicked the button with an image");
            }
            // The three buttons are each a third of the screen wide and sit side by side in the
            // middle third.
            if (GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f), "Replay"))
            {
                PlayerIsAlive = 2;
                Application.LoadLevel(Application.loadedLevel);
                PlayerIsAlive = 1;
            }

            if (GUI.Button(new Rect(Screen.width * 0.335f, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f), "Main Menu"))
            {
                PlayerIsAlive = 2;
                Application.LoadLevel("MainMenu");
                PlayerIsAlive = 1;
            }

            if (GUI.Button(new Rect(Screen.width * 0.67f, Screen.height * 0.33f, Screen.width * 0.33f, Screen.height * 0.33f), "Quit"))
            {
                Application.Quit();
            }
        }
    }

}
