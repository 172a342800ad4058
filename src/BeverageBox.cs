/*
 * Collectible that reacts when touched by a Player-tagged body: it plays its sound at the main
 * camera, removes itself, adds 1 to a static count and calls AddValue(1) on the MissionControl
 * found on "_Main".
 */
using UnityEngine;

public class BeverageBox : MonoBehaviour
{
    public AudioClip Sound;

    /// <summary>
    /// Being static, the count is shared by all boxes and kept across scene loads; nothing in this
    /// class resets it.
    /// </summary>
    public static int BoxesPickedUp = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            BoxesPickedUp++;
            Debug.Log("Total boxes: " + BoxesPickedUp);
            AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);

            // Destroy takes effect after the current frame's updates, so the lines below still
            // run.
            Destroy(gameObject);

            GameObject gameMain = GameObject.Find("_Main");
            Debug.Log("Got:"+gameMain.name);

            MissionControl mc= gameMain.GetComponent<MissionControl>();
            mc.AddValue(1);

        }
    }

}
