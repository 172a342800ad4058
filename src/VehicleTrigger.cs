/*
 * Turns a non-player vehicle from a trigger into a physical body on first contact. Such vehicles
 * start in Status 1 with a trigger collider. The first OnTriggerEnter makes the collider solid at
 * a fixed size, adds a Rigidbody if none exists and sets Status 2. It does the same conversion to
 * a GameController-tagged vehicle it meets. OnCollisionEnter with the player or a GameController
 * object marks the vehicle crashed.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleTrigger : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance; it is incremented in Start and OnTriggerEnter and only
    /// read in the trigger log line.
    /// </summary>
    private static int Frame = 0;
	public int IsPlayer  = 0;
	
	public int Drive = 1;
	public int Action = 2;
	public float Mass = 2000f;
    public float MaxSpeed = 10.0f;
	
	/// <summary>
	/// 1 is the trigger phase set in Start, and 2 means solid after the first trigger contact.
	/// </summary>
	public int Status;
	public int Mode;
	public int Crashed;
	public float Speed;
	public float CrashTime;
				
	public float VehicleLength = 5.0f;
	public float HalfLength;
	
	public Vector3 LastPos = new Vector3(0f, 0f, 0f);
	public bool WheelsVisible;
	
    // Use this for initialization
    void Start()
    {
		Frame ++;
		// Player vehicles keep the inspector VehicleLength and skip the wheel lookup and collider
		// changes. Their Status stays 0, so OnTriggerEnter passes over both Status branches.
		if(IsPlayer==1) {
			HalfLength = VehicleLength * 0.5f;
			return;
		}
        Transform[] child = this.gameObject.GetComponentsInChildren<Transform>();
        Wheels.Clear();

		if(child!=null) {
			foreach (Transform t in child) {
            	// Any transform whose name contains "Wheel" is collected, including this object
            	// itself, because GetComponentsInChildren includes the root.
            	if (t.name.IndexOf("Wheel") >= 0) {
                	Wheels.Add(t.gameObject);
				}
			}
		}
		
        collider.isTrigger = true;
        BoxCollider bc = (BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider));
		
		
		// Length is read from the BoxCollider's z size before OnTriggerEnter replaces that size
		// with 6.6.
		VehicleLength = bc.size.z;
		HalfLength = VehicleLength * 0.5f;
        Status = 1;
        SetVisible(true);
    }

    public List<GameObject> Wheels = new List<GameObject>();
	

    void SetVisible(bool Visible)
    {
        for (int i = 0; i < Wheels.Count; i++)
            Wheels[i].renderer.enabled = Visible;
    }

    void OnCollisionEnter(Collision collision)
    {
		if(IsPlayer==1) {
			return;
		}
		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "GameController")
        {
            Drive = 2;
            Action = 0;
            Speed = 0;
            Crashed = 1;
			if(rigidbody != null) {
				rigidbody.useGravity = true;
			}
            gameObject.layer = 9;
            CrashTime = Time.timeSinceLevelLoad;
        }
    }

    void OnTriggerEnter(Collider other)
    {
		Frame ++;
        Debug.Log(Frame.ToString() + " !!!!!!!!!!!!!!!!!!Trigger: " + other.name + " " + other.tag);
        if (Status == 1)
        {
            gameObject.collider.isTrigger = false;

            BoxCollider bc = (BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider));
			
            bc.size = new Vector3(2.2f, 1.8f, 6.6f);
			

            Status = 2;
            Debug.Log("Hop");
            if (gameObject.rigidbody == null)
            {
                Rigidbody RigidBody = gameObject.AddComponent<Rigidbody>();
                RigidBody.mass = 3000;
                RigidBody.isKinematic = false;
                RigidBody.drag = 0;
                RigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                // Drive is set to zero here only when a Rigidbody had to be added.
                Drive = 0;
            }

        }
        else
            if (Status == 2)
            {
                Debug.Log("Collision!");

                Drive = 0;
            }

        if (other.gameObject.tag == "GameController")
        {
            VehicleTrigger Car = other.gameObject.GetComponent<VehicleTrigger>();
			// The other vehicle is made solid here, but its own Status is left unchanged.
			if(Car.Status==1)
			{
				other.gameObject.collider.isTrigger = false;
				if(other.gameObject.rigidbody == null) {
	                Rigidbody RigidBody1 = other.gameObject.AddComponent<Rigidbody>();
	                RigidBody1.mass = 2000;
	                RigidBody1.isKinematic = false;
	                RigidBody1.collisionDetectionMode = CollisionDetectionMode.Continuous;
	                RigidBody1.drag = 0;
				}


	            BoxCollider bc1 = (BoxCollider)other.gameObject.GetComponent(typeof(BoxCollider));
				
				bc1.size = new Vector3(2.2f, 1.8f, 6.6f);
	            Debug.Log("Meet with cop");
			}
			else
				if(Car.Status==2)
				{
					Car.Drive = 0;
				}
        }
        else
        {
            Debug.Log("Meet with player");
        }
    }
}
