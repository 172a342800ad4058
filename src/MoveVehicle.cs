/*
 * Drives a vehicle along its own x axis at 15 units per second and, once it trails the player
 * reported by the MissionControl on _Main by 50 units, respawns it 150 units ahead.
 */
using UnityEngine;

public class MoveVehicle : MonoBehaviour {
	public float distanceTraveled;
	private static int LastLane = 0;
    private MissionControl myMS;
	// Use this for initialization
	void Start () {
		GameObject g = GameObject.Find("_Main");
        Debug.Log("Got player:" + g.name);
        myMS = g.GetComponent<MissionControl>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(15f * Time.deltaTime,0f,0f);

        float playerX = myMS.PlayerPos.x;
		if (transform.position.x < playerX - 50f)
		{
			float newz = 253f;
			// LastLane is static, so respawning vehicles share it and alternate lanes: 0 gives z
			// 247, 1 gives 253.
			if (LastLane%2 == 0)
				newz = 247f;
			transform.position = new Vector3(playerX + 150f,transform.position.y,newz);
			rigidbody.rotation = Quaternion.Euler(new Vector3 (0, 180, 0));
			LastLane++;
		}
	}
}
