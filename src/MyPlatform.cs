using UnityEngine;

/// <summary>
/// Start resets the shared static alive flag to 1 on each scene load.
/// </summary>
public class MyPlatform : MonoBehaviour {
    public AudioClip Sound;
    public static int PlayerIsAlive = 1;
	// Use this for initialization
	void Start () {
		Debug.Log("Start my platform-------------------------");
        MyPlatform.PlayerIsAlive = 1;
	}
	
	// Update is called once per frame
	void Update () {
		// Moves a fixed 0.02 units per frame, so speed depends on frame rate.
		transform.position = transform.position + new Vector3(-0.02f,0,0);
	}
}
