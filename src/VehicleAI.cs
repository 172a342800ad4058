/*
 * Drives a vehicle along the road graph held by the RoadManager on "_Roads". Start snaps the
 * vehicle to its nearest node. Update walks a four-point window (prevtarget, lasttarget, target,
 * nexttarget) through the NextPoint links and moves the body along a cubic curve from lasttarget
 * to target. OnCollisionEnter pauses driving for five seconds after contact with the player or a
 * GameController-tagged object.
 */
using UnityEngine;

public class VehicleAI : MonoBehaviour {
	/// <summary>
	/// 1 means driving and 0 means paused after a collision; Update switches 0 back to 1.
	/// </summary>
	private int DrivingMode = 1;
	private int Frame;
	private int PosIndex;
	
	private float rot;
	/// <summary>
	/// Curve parameter within the current segment, 0 at lasttarget and 1 at target. Any overshoot
	/// past 1 carries into the next segment.
	/// </summary>
	private float t;
	
	private float LastDrivingTime;
	
	private Vector3 target;
	private Vector3 lasttarget;
	private Vector3 prevtarget;
	private Vector3 nexttarget;
	
	private RoadManager WorldRoadManager;
	
	// Use this for initialization
	void Start () {
		GameObject roadWorld = GameObject.Find("_Roads");
		if (roadWorld == null) {
			Debug.LogError("Cannot find Road object");
		}
		WorldRoadManager = roadWorld.GetComponent<RoadManager>();
		if (WorldRoadManager == null) {
			Debug.LogError("Cannot find Road component");
		}
		
		Debug.Log (WorldRoadManager.PointsFrom.Count);
		
		// Finds the PointsFrom node closest to the start position. The loop is bounded by
		// PointsTo.Count, so both lists are indexed together.
		float mindist = 1000000;
		PosIndex = -1;
		for(int i=0; i<WorldRoadManager.PointsTo.Count; ++i) {
			float dist = Vector3.Distance(transform.position, WorldRoadManager.PointsFrom[i]);
			if(dist < mindist) {
				mindist = dist;
				PosIndex = i;
			}
		}
		if(PosIndex>=0) {
			target = WorldRoadManager.PointsFrom[PosIndex];
			transform.position = new Vector3(target.x, 1.5f, target.z);
		} else {
			Debug.LogError("Cannot find nearest road node");
		}
		// Seeds the window with points 1 and 2 units along +x behind target and 1 unit along -x
		// ahead of it. The first segment therefore runs from target plus 1 on x to target, heading
		// toward -x.
		lasttarget = new Vector3(target.x+1, target.y, target.z);
		prevtarget = new Vector3(target.x+2, target.y, target.z);
		nexttarget = new Vector3(target.x-1, target.y, target.z);
	}
	
	/// <summary>
	/// Evaluates the segment from p2 to p3 using Catmull-Rom tangents written as a cubic Bezier.
	/// With a = 1/6, the inner control points are p2+(p3-p1)/6 and p3-(p4-p2)/6. c3, c2 and c1 are
	/// that Bezier's power-basis coefficients, computed separately for x and z, while y is fixed at
	/// 1.
	/// </summary>
	float FollowSplineWithRigidbody(Vector3 p, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t) {
		
		double a = 6.0d/36.0d;
     	
     	double c3 = 3.0d*(p2.x + (p3.x-p1.x)*a - p2.x);
	    double c2 = 3.0d*(p3.x - (p4.x-p2.x)*a - (p2.x + (p3.x-p1.x)*a)) - c3;
	    double c1 = p3.x - p2.x - c3 - c2;
		
		 	
		double cz3 = 3.0d*(p2.z + (p3.z-p1.z)*a - p2.z);
	    double cz2 = 3.0d*(p3.z - (p4.z-p2.z)*a - (p2.z + (p3.z-p1.z)*a)) - cz3;
	    double cz1 = p3.z - p2.z - cz3 - cz2;
    
		float t2 = t + 0.2f;
		
		float newPosX = (float)(c1 * t*t*t + c2 * t*t + c3 * t + p2.x); 
		float newPosZ = (float)(cz1 * t*t*t + cz2 * t*t + cz3 * t + p2.z); 
		
		float newPosX2 = (float)(c1 * t2*t2*t2 + c2 * t2*t2 + c3 * t2 + p2.x); 
		float newPosZ2 = (float)(cz1 * t2*t2*t2 + cz2 * t2*t2 + cz3 * t2 + p2.z); 
		
		// The heading comes from a second sample 0.2 further along t. Atan2 gives the angle from
		// +x toward +z, and -degrees+90 turns it into a Unity yaw. For example, motion along +x
		// gives 0 rad and yaw 90, and motion along +z gives π/2 and yaw 0.
		float ang = Mathf.Atan2((newPosZ2-newPosZ), (newPosX2-newPosX));
		
		float rot = -ang*180.0f/3.14159f+90.0f;
	
		rigidbody.MovePosition( new Vector3(newPosX, 1.0f, newPosZ) );
		Vector3 rotation = new Vector3(0, rot, 0);
		Quaternion q = Quaternion.Euler(rotation);
		
		rigidbody.MoveRotation( q );
		
		
		// Advances at a fixed 2 per second, so each segment takes half a second whatever its
		// length, and speed grows with node spacing.
		t += 2.0f*Time.deltaTime;
		
		return t;
	}
	
	
	/// <summary>
	/// Same curve as FollowSplineWithRigidbody but sets the transform directly, bypassing physics
	/// interpolation.
	/// </summary>
	float FollowSpline(Vector3 p, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t) {
		
		double a = 6.0d/36.0d;
     	
     	double c3 = 3.0d*(p2.x + (p3.x-p1.x)*a - p2.x);
	    double c2 = 3.0d*(p3.x - (p4.x-p2.x)*a - (p2.x + (p3.x-p1.x)*a)) - c3;
	    double c1 = p3.x - p2.x - c3 - c2;
		
		 	
		double cz3 = 3.0d*(p2.z + (p3.z-p1.z)*a - p2.z);
	    double cz2 = 3.0d*(p3.z - (p4.z-p2.z)*a - (p2.z + (p3.z-p1.z)*a)) - cz3;
	    double cz1 = p3.z - p2.z - cz3 - cz2;
    
		float t2 = t + 0.2f;
		
		float newPosX = (float)(c1 * t*t*t + c2 * t*t + c3 * t + p2.x); 
		float newPosZ = (float)(cz1 * t*t*t + cz2 * t*t + cz3 * t + p2.z); 
		
		float newPosX2 = (float)(c1 * t2*t2*t2 + c2 * t2*t2 + c3 * t2 + p2.x); 
		float newPosZ2 = (float)(cz1 * t2*t2*t2 + cz2 * t2*t2 + cz3 * t2 + p2.z); 
		
		float ang = Mathf.Atan2((newPosZ2-newPosZ), (newPosX2-newPosX));
		
		float rot = -ang*180.0f/3.14159f+90.0f;
	
		transform.position = new Vector3(newPosX, 1.0f, newPosZ);
		
		Vector3 rotation = new Vector3(0, rot, 0);
		Quaternion q = Quaternion.Euler(rotation);
		
		transform.rotation = q;
		
		
		t += 2.0f*Time.deltaTime;
		
		return t;
	}
	
	void Update () {
		Frame ++;
		// Fixed at 3, so only the FollowSpline branch runs; modes 1 and 2 are kept selectable by
		// changing this value.
		int ControlMode = 3;
	
		if(DrivingMode==1 && ControlMode==1) {
		
			if(t>1.0f) {
				t = t - 1.0f;
				
				PosIndex = WorldRoadManager.NextPoint[PosIndex];
				prevtarget = lasttarget;
				lasttarget = target;
				target = WorldRoadManager.PointsFrom[PosIndex];
				int NextPos = WorldRoadManager.NextPoint[PosIndex];
				nexttarget = WorldRoadManager.PointsFrom[NextPos];
			}
		
			t = FollowSplineWithRigidbody(transform.position, prevtarget, lasttarget, target, nexttarget, t);
		}
		
		if(DrivingMode==1 && ControlMode==3) {
		
			// When t passes 1, the window moves one node forward through NextPoint. lasttarget
			// becomes the old target, so the new segment starts where the last one ended.
			if(t>1.0f) {
				t = t - 1.0f;
				
				PosIndex = WorldRoadManager.NextPoint[PosIndex];
				prevtarget = lasttarget;
				lasttarget = target;
				target = WorldRoadManager.PointsFrom[PosIndex];
				int NextPos = WorldRoadManager.NextPoint[PosIndex];
				nexttarget = WorldRoadManager.PointsFrom[NextPos];
			}
		
			t = FollowSpline(transform.position, prevtarget, lasttarget, target, nexttarget, t);
		}
		
		else if(DrivingMode==1 && ControlMode==2) {
			// Direct-steering mode moves at a constant 15 units per second straight toward target.
			// Yaw eases toward the lasttarget-to-target direction by 0.5 degrees per frame, and
			// the window advances once the body is within 2 units of target.
			float SpeedMax = 15.0f;
			
			float ang = Mathf.Atan2(target.z-rigidbody.position.z, target.x-rigidbody.position.x);
			float ang2 = Mathf.Atan2(target.z-lasttarget.z, target.x-lasttarget.x);
			float trot = -ang2*180.0f/3.14159f+90.0f;
			
			if(trot<0) {
				trot = trot + 360;
			}
			if(trot>360) {
				trot = trot - 360;
			}
			
			float d = Mathf.Abs(trot-rot);
			if(d>10) {
				d = 10;
			}
			
			if(rot < trot) {
				rot += 0.5f;
			} else if(rot>trot) {
				rot -= 0.5f;
			}
			
			float step = SpeedMax;

			float mX = step*Mathf.Cos(ang);
			float mZ = step*Mathf.Sin(ang);
			
			Vector3 step2 = new Vector3(mX, 0, mZ);

			float trot2 = Mathf.Atan2(transform.forward.z, transform.forward.x)*180.0f/3.14159f;
			if(trot2<0) {
				trot2 = trot2 + 360;
			}
			if(trot2>360) {
				trot2 = trot2 - 360;
			}
			
			
			rigidbody.MovePosition(rigidbody.position + step2*Time.deltaTime);
			
			Vector3 rotation = new Vector3(0, rot, 0);
			Quaternion q = Quaternion.Euler(rotation);
	
			rigidbody.MoveRotation( q );
			
			float distToGo = Vector3.Distance(new Vector3(rigidbody.position.x, 0, rigidbody.position.z), new Vector3(target.x, 0, target.z));
			
			if(distToGo<2.0f) {
				Debug.Log("Get next");

				PosIndex = WorldRoadManager.NextPoint[PosIndex];
				prevtarget = lasttarget;
				lasttarget = target;
				target = WorldRoadManager.PointsFrom[PosIndex];
				int NextPos = WorldRoadManager.NextPoint[PosIndex];
				nexttarget = WorldRoadManager.PointsFrom[NextPos];
				
				Debug.Log("P0: " + prevtarget.ToString());
				Debug.Log("P2: " + lasttarget.ToString());
				Debug.Log("P3: " + target.ToString());
				Debug.Log("P4: " + nexttarget.ToString());
			}
		}
		if(DrivingMode==0) {
			// Measured on fixedTime, the same clock OnCollisionEnter records, giving a five-second
			// pause.
			if(Time.fixedTime > LastDrivingTime + 5)
			{
				DrivingMode = 1;
			}
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag=="Player" || collision.gameObject.tag=="GameController") {
			Debug.Log("Disable AI");
			DrivingMode = 0;
			LastDrivingTime = Time.fixedTime;
			// Makes the rigidbody non-kinematic so physics resolves the hit while driving is
			// paused.
			rigidbody.isKinematic = false;
		}
		
		if(collision.gameObject.tag!="Untagged") {
			Debug.Log("Collision " + collision.impactForceSum + " :::: " + gameObject.name + "(" + gameObject.tag + ") to "  + collision.gameObject.name);
		}
		
	}
}
