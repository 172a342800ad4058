/*
 * Runs AI traffic on the RoadManager node graph. StartManager spawns vehicle prefabs, gathers the
 * player and every GameController-tagged object into Cars, and places each Mode 0 car on a random
 * node near the player. Update then moves each non-player car along a spline between nodes and
 * steps to a random successor when t[i] passes 1. It also runs a speed state machine held in
 * VehicleTrigger.Action, and adds or removes a Rigidbody as cars near or leave the player. All
 * per-car arrays are indexed like Cars, and Update reads the managers and VehicleData that
 * StartManager fills in.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileGenerator : MonoBehaviour
{
	/// <summary>
	/// Counts Update calls, paused ones included; the far-car respawn test uses Frames %
	/// Cars.Count, so one car index qualifies per frame.
	/// </summary>
	private int Frames = 0;
	/// <summary>
	/// Number of cars that hold a Rigidbody. It rises when a car enters Status 2 and falls wherever
	/// that Rigidbody is destroyed.
	/// </summary>
	private int RigidBodies = 0;
	/// <summary>
	/// Light phase 0 to 3 on a 16 s cycle; actions 10 and 11 go on phase 1, and actions 20 and 21
	/// go on phase 3.
	/// </summary>
	public int TrafficLightsSequence = 0;
	
	private RoadManager WorldRoadManager;
	private MissionControl MissionManager;

	public int VehicleCount = 20;
	/// <summary>
	/// Cars and every array below share one index, with the player at 0 when StartManager finds
	/// one; the arrays hold 100 entries, so Cars must stay within 100.
	/// </summary>
	public List<GameObject> Cars = new List<GameObject>();
	/// <summary>
	/// Four consecutive road points per car, prevtarget, lasttarget, target and nexttarget; the car
	/// travels from lasttarget to target as t goes from 0 to 1.
	/// </summary>
	public Vector3[] target = new Vector3[100];
	public Vector3[] prevtarget = new Vector3[100];
	public Vector3[] lasttarget = new Vector3[100];
	public Vector3[] nexttarget = new Vector3[100];
	public float[] t = new float[100];
	/// <summary>
	/// Node index of target[c]; that node's successors sit at NextPointIndex[PosIndex*4 + k].
	/// </summary>
	public int[] PosIndex = new int[100];

	public VehicleTrigger[] VehicleData = new VehicleTrigger[100];

 
    /// <summary>
    /// Places car c on the curve through p1..p4 at parameter t and returns t advanced by one frame
    /// of travel. Status 1 writes the transform directly, and status 2 moves the Rigidbody instead.
    /// </summary>
    private float FollowSpline(int c, int status,int steps, float speed, Vector3 p, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
		float mag = Mathf.Sqrt((p3.x - p2.x) * (p3.x - p2.x) + (p3.z - p2.z) * (p3.z - p2.z));
		float dt = Time.smoothDeltaTime;
		if (dt < 0.001f) dt = 0.01f;
		
		// Tension 1/6 turns Catmull-Rom tangents into Bezier control points p2 + (p3 - p1)/6 and
		// p3 - (p4 - p2)/6; the c1..c3 terms are that cubic in power form, so t = 0 gives p2 and t
		// = 1 gives p3.
		double tension=1f/6f;
		
		double cx1=3 *( (double)p2.x+(((double)p3.x-(double)p1.x) * tension) - (double)p2.x);
		double cx2=3 *((double)p3.x-((((double)p4.x-(double)p2.x) * tension)) - ((double)p2.x+(((double)p3.x-(double)p1.x) * tension))) -cx1;
		double cx3=(double)p3.x-(double)p2.x-cx1-cx2;
		
		double cy1=3*( (double)p2.y+(((double)p3.y-(double)p1.y) * tension) - (double)p2.y);
		double cy2=3 *((double)p3.y-((((double)p4.y-(double)p2.y) * tension)) - ((double)p2.y+(((double)p3.y-(double)p1.y) * tension))) -cy1;
		double cy3=(double)p3.y-(double)p2.y-cy1-cy2;

		double cz1= 3 *((double)p2.z+(((double)p3.z-(double)p1.z) * tension) - (double)p2.z);
		double cz2=3 *((double)p3.z-((((double)p4.z-(double)p2.z) * tension)) - ((double)p2.z+(((double)p3.z-(double)p1.z) * tension))) -cz1;
		double cz3=(double)p3.z-(double)p2.z-cz1-cz2;
		
		// A second sample 0.2 further along gives the heading; yaw is -atan2(dz, dx) in degrees
		// plus 90, so a step along +z gives 0 and one along +x gives 90.
		float t2=t+0.2f;

		float x=(float)(cx3 * t * t * t + cx2 * t * t + cx1 * t + (double)p2.x);
		float y=(float)(cy3 * t * t * t + cy2 * t * t + cy1 * t + (double)p2.y);
		float z=(float)(cz3 * t * t * t + cz2 * t * t + cz1 * t + (double)p2.z);

		float x2=(float)(cx3 * t2 * t2 * t2 + cx2 * t2 * t2 + cx1 * t2 + (double)p2.x);
		float y2=(float)(cy3 * t2 * t2 * t2 + cy2 * t2 * t2 + cy1 * t2 + (double)p2.y);
		float z2=(float)(cz3 * t2 * t2 * t2 + cz2 * t2 * t2 + cz1 * t2 + (double)p2.z);
		
		float angle=Mathf.Atan2(z2-z,x2-x);
		angle=-angle*180/3.14159f+90;

		float dist=Vector2.Distance( new Vector2(x,z), new Vector2(x2,z2));
		float dy=y-y2;
		// dy is the current height minus the height ahead, so a descending curve gives positive
		// pitch, which tilts the nose down in Unity's Euler convention.
		float angle2=Mathf.Atan2(dy,dist)*180/3.14159f;
		
		Vector3 rp=new Vector3(x,y,z);
		
		if (status==1)
		{
		Cars[c].transform.position=new Vector3(x,y,z);
		Vector3 angles= new Vector3 (angle2,angle,0);
		Quaternion r= Quaternion.Euler(angles);
		Cars[c].transform.rotation=r;	
		}
		else if (status==2)
		{
		
		Vector3 lastp=VehicleData[c].LastPos;
		// Velocity is the move since the previous call divided by dt; the clamp above keeps dt
		// from being near zero.
		Vector3 velocity=(rp-lastp)/dt;
		
		Cars[c].rigidbody.MovePosition(rp);
		Vector3 angles= new Vector3 (angle2,angle,0);
		Quaternion r= Quaternion.Euler(angles);
		Cars[c].rigidbody.MoveRotation(r);			
		Cars[c].rigidbody.velocity=velocity;
		
		}

		VehicleData[c].LastPos=rp;
      

        // Progress scales with speed over the horizontal segment length mag. For example, speed
        // 10, dt 0.02, steps 1 and mag 20 give 10*0.03*0.02*10/20 = 0.003 per frame.
        t += speed * 0.03f * dt * steps*10f/mag;
        return t;
    }
	
	
    /// <summary>
    /// Fills WorldRoadManager, MissionManager, Cars and VehicleData, which Update reads, so it
    /// needs to run before traffic updates.
    /// </summary>
    public void StartManager()
    {
	GameObject roadWorld = GameObject.Find("_Roads");
        if (roadWorld == null)
        {
            Debug.LogError("Cannot find Road object");
        }
	WorldRoadManager=roadWorld.GetComponent<RoadManager>();        
	
	if (WorldRoadManager==null) {Debug.LogError("Cannot find Road component");}
	
	Debug.Log(WorldRoadManager.PointsFrom.Count);
	
	// Prefab names cycle by index modulo 13, so car 14 is a VehicleCoupe; each copy spawns 10
	// units further along z.
	for (int t=0;t<VehicleCount;t++)
		{
		string VehicleName="VehicleCopCar";	
		int Limit=13;
		if (t%Limit==0) VehicleName="VehicleCopCar";	
		if (t%Limit==1) VehicleName="VehicleCoupe";	
		if (t%Limit==2) VehicleName="VehicleIceCreamTruck";	
		if (t%Limit==3) VehicleName="VehiclePolo2";	
		if (t%Limit==4) VehicleName="VehiclePickupTruck";	
		if (t%Limit==5) VehicleName="VehicleSaloon";	
		if (t%Limit==6) VehicleName="VehicleSUV";	
		if (t%Limit==7) VehicleName="VehicleTaxi";	
		if (t%Limit==8) VehicleName="VehicleSchoolBus";
		if (t%Limit==9) VehicleName="VehicleA6";
		if (t%Limit==10) VehicleName="VehicleCeed";
		if (t%Limit==11) VehicleName="VehiclePolo";
		if (t%Limit==12) VehicleName="VehicleTruckMercedes";

		
		GameObject NewVehicle= Instantiate(Resources.Load("Vehicles/"+VehicleName),  
           	   new Vector3(0,0,t*10), Quaternion.identity) as GameObject;
	
		}
	GameObject gameMain = GameObject.Find("_Main");
        if (gameMain == null)
        {
            Debug.LogError("Cannot find Main object");
        }
	MissionManager=gameMain.GetComponent<MissionControl>();        
	
		
		// A player position of 0 on both x and z counts as unset and is replaced by a default.
		if ((MissionManager.PlayerPos.x==0)&&(MissionManager.PlayerPos.z==0))
		{
		MissionManager.PlayerPos=new Vector3(622,0,145);
		Debug.Log("FFFFFFFFFFFFFFFIIIIIIIIIIIIIIIIIIIIIIIIIIIXXXXXXXXXXXXXXXXXX");
		}
	// The player is added first so that it lands at index 0; names are tried in order, and the
	// first match wins.
	Cars.Clear();
	GameObject TarGameObject = GameObject.Find("SportCoupeMobile");
	if (TarGameObject==null) TarGameObject = GameObject.Find("BusHybrid");
	if (TarGameObject==null) TarGameObject = GameObject.Find("BusBlue");
	if (TarGameObject==null) TarGameObject = GameObject.Find("SportCoupe");
	if (TarGameObject==null) TarGameObject = GameObject.Find("Player");
	if (TarGameObject==null) TarGameObject = GameObject.Find("AudiA8");
 	if (TarGameObject==null) TarGameObject = GameObject.Find("AudiA6");
 	if (TarGameObject==null) TarGameObject = GameObject.Find("Taxi");

	if (TarGameObject!=null) 
		{
		Cars.Add(TarGameObject);	
		Debug.LogWarning("ADD PLAYER TO CARS "+TarGameObject.name+" "+Cars.Count);
		Debug.Log("#######"+TarGameObject.name);
		}
	else
		{
        	Debug.LogError("Cannot find player on scene");
		}

	if (TarGameObject!=null) Debug.LogWarning("PLAYER SET "+TarGameObject.name);

	GameObject[] vehs = GameObject.FindGameObjectsWithTag("GameController");
	int i=0;
        foreach (GameObject s in vehs)
        	{
		Cars.Add(s);
		i++;
		}
	i=0;
	while (i<Cars.Count)
		{
		// VehicleData[i] mirrors Cars[i]; all later code assumes that each car has a
		// VehicleTrigger.
		VehicleData[i]= Cars[i].GetComponent<VehicleTrigger>();	
		i++;
		}
		
	i=0;
	while (i<Cars.Count)
		{
		if (VehicleData[i].Mode==0) 
			{
			GetRandomPosition(i,30f,180f);
			}
		i++;
		}

    }

	/// <summary>
	/// Snaps car c to the nearest PointsFrom node at height 0 and makes that node its target.
	/// </summary>
	void GetNearPosition(int c)
	{
        	float mindist = 1000000f;
        	int mindistid = -1;
        	for (int i1 = 0; i1 < WorldRoadManager.PointsTo.Count; i1++)
        	{
            		float dist = Vector3.Distance(Cars[c].transform.position, WorldRoadManager.PointsFrom[i1]);
            		if (dist < mindist)
            		{
                		mindist = dist;
                		mindistid = i1;
            		}
        	}
        	if (mindistid >= 0)
        	{
            		PosIndex[c] = mindistid;
            		target[c] = WorldRoadManager.PointsFrom[PosIndex[c]];
            		Cars[c].transform.position= new Vector3(target[c].x,0,target[c].z);           
	
        	}
        	else
        	{
            	Debug.LogError("Cannot find nearest road node");
        	}	
		// The neighbour points are placed 1 and 2 units along x around target, which gives
		// FollowSpline four distinct points.
		lasttarget[c] = new Vector3(target[c].x + 1, target[c].y, target[c].z);
            	prevtarget[c] = new Vector3(target[c].x + 2, target[c].y, target[c].z); 
            	nexttarget[c] = new Vector3(target[c].x - 1, target[c].y, target[c].z);

	

	}
	
	
	/// <summary>
	/// Respawns car c between rangefrom and rangeto units from the player in far mode, with physics
	/// removed, collider off and wheels hidden. It picks up to PointsTo.Count random nodes, and a
	/// found spot ends the loop with i set to 1000.
	/// </summary>
	void GetRandomPosition(int c,float rangefrom, float rangeto)
	{
	if (VehicleData[c].IsPlayer==1) return;	
		
	t[c]=0;
	VehicleData[c].Status=1;	
	VehicleData[c].Crashed=0;
	
	Cars[c].collider.enabled=false;
	Cars[c].layer=8;

		if (Cars[c].rigidbody!=null)
		{	
		RigidBodies--;
		Destroy(Cars[c].rigidbody);
		for (int w=0;w<VehicleData[c].Wheels.Count;w++)
		{	
		VehicleData[c].Wheels[w].renderer.enabled=false;	
		}	
		VehicleData[c].WheelsVisible=false;
		}
		
		
		
	//try to find random node around player
		int i;
		for (i=0;i<WorldRoadManager.PointsTo.Count;i++)
		{
		// Integer Random.Range excludes its upper bound, so pp is 1..Count-1; following first
		// successors then gives four consecutive nodes pp, p, p2, p3.
		int pp=Random.Range(1,WorldRoadManager.PointsTo.Count);
		if (pp>=WorldRoadManager.PointsTo.Count) Debug.LogError("P prevelka");
		int p=WorldRoadManager.NextPointIndex[pp*4];
		int p2=WorldRoadManager.NextPointIndex[p*4];
		int p3=WorldRoadManager.NextPointIndex[p2*4];



		float dist2=Vector3.Distance(MissionManager.PlayerPos,WorldRoadManager.PointsFrom[p]);
		if (dist2>rangefrom && dist2<rangeto)
			{
			//check no cross other vehicles
			int allowed=1;
			Vector3 testpos=WorldRoadManager.PointsFrom[p]; 
			// A spot is rejected if another car is closer than both lengths plus 6 units, or if
			// any car, c included, already has p or p2 as its PosIndex.
			for (int v=0;v<Cars.Count ;v++)
				{
				float dist=Vector3.Distance(Cars[v].transform.position,testpos);	
				if ((v<0) ||  (v>=Cars.Count) ||  (VehicleData[v]==null) ) Debug.LogError("Invalid data for vehicle: "+v);
				if (dist<VehicleData[v].VehicleLength+VehicleData[c].VehicleLength+6)
					{
					if (c!=v) allowed=0;	
					}
				if (PosIndex[v]==p2) allowed=0;
				if (PosIndex[v]==p) allowed=0;

				}
			if (allowed==1)
			{	
			PosIndex[c]=p2;
			t[c]=0;
			VehicleData[c].Drive=1;
			VehicleData[c].Speed=VehicleData[c].MaxSpeed;
			VehicleData[c].Action=1;
			// The new segment runs from p to p2; calling FollowSpline at t = 0 places and orients
			// the car at p at once.
			target[c] = WorldRoadManager.PointsFrom[p2];
            		Cars[c].transform.position=new Vector3(lasttarget[c].x,0,lasttarget[c].z);           
            		lasttarget[c]= WorldRoadManager.PointsFrom[p];
            		prevtarget[c] = WorldRoadManager.PointsFrom[pp];
            		nexttarget[c] = WorldRoadManager.PointsFrom[p3];
            		t[c] = FollowSpline(c,VehicleData[c].Status,1,VehicleData[c].Speed, Cars[c].transform.position,
                            prevtarget[c], lasttarget[c], target[c], nexttarget[c], t[c]);
			i=1000;
			break;
			}
			}
		
		pp=p;
		p=p2;
		p2=p3;
		p3=WorldRoadManager.NextPointIndex[p2*4];
		// Each miss widens the upper bound by 10, so 180 becomes 230 after five misses.
		rangeto+=10;
		}

	// i equals 1000 only after the success break, since break skips the loop increment.
	if (i<1000) 
		{
		Debug.LogError("Cannot find place for car "+c);
		}
	}

	/// <summary>
	/// For each non-player car, in order: respawn check, hazard probes, action state machine, wheel
	/// spin, physics switch, node advance, spline move.
	/// </summary>
	void Update()
	{
		Frames++;
		float dist,dist2;
		Vector3 ap,pp;
		float now=Time.timeSinceLevelLoad;
	// Below a timescale of 0.5 nothing moves, although Frames still counts.
	if (Time.timeScale<0.5f) return;

		// For example, 25.3 s since load is second 9 of the cycle, which is phase 2; the phases
		// last 2, 6, 2 and 6 seconds.
		int LightCycleSecond=((int)now)%16;
		if ((LightCycleSecond>=0)&&(LightCycleSecond<2)) {TrafficLightsSequence=0;} else
		if ((LightCycleSecond>=2)&&(LightCycleSecond<8)) {TrafficLightsSequence=1;} else
		if ((LightCycleSecond>=8)&&(LightCycleSecond<10)) {TrafficLightsSequence=2;} else
		if ((LightCycleSecond>=10)&&(LightCycleSecond<16)) {TrafficLightsSequence=3;} 
		
		int DangerEvent;
		for (int i=0;i<Cars.Count;i++)
		{
		if (VehicleData[i].IsPlayer==0)
			{
			dist=Vector3.Distance(MissionManager.PlayerPos,Cars[i].transform.position);
			if (VehicleData[i].Mode==0)	
				{
				// Far cars are checked only on their own frame slot. Crashed cars (Drive 2)
				// respawn as soon as they are beyond 100 units.
				if ((((Frames%Cars.Count)==i) && (dist>260f)))
					{
					GetRandomPosition(i,120,230);	
					}
				else
				if ((dist>100f) &&( VehicleData[i].Drive==2))//repos after crash
					{
					GetRandomPosition(i,120,230);	
					}		
				}
			DangerEvent=0;
			// Probes points ahead of car i in the local space of car j. The strongest match over
			// all cars sets DangerEvent: 10 units ahead gives 1, 5 ahead gives 2, and the left or
			// right corners 2 ahead give 3, which is a hard stop.
			for (int j=0;j<Cars.Count;j++)
				{
				if (i!=j)
				{
				float LL_Vehicle1=VehicleData[i].HalfLength;
				float LL_Vehicle2=VehicleData[j].HalfLength;

				dist2=Vector3.Distance(Cars[i].transform.position,Cars[j].transform.position);
			
			if (dist2<20)
				{
				// A probe hits if, in car j's frame, it lies within 1 unit sideways, j's
				// half-length lengthwise and 4 units vertically of j's centre.
				ap=Cars[i].transform.TransformPoint(0,0,LL_Vehicle1+10);
				pp=Cars[j].transform.InverseTransformPoint(ap);					
				if (pp.x>-1 && pp.x<1 && pp.z>-LL_Vehicle2 && pp.z<LL_Vehicle2 && pp.y>-4 && pp.y<4) 
					{
					if (DangerEvent<1) DangerEvent=1;
					}
				ap=Cars[i].transform.TransformPoint(0,0,LL_Vehicle1+5);
				pp=Cars[j].transform.InverseTransformPoint(ap);					
				if (pp.x>-1 && pp.x<1 && pp.z>-LL_Vehicle2 && pp.z<LL_Vehicle2 && pp.y>-4 && pp.y<4) 
					{
					if (DangerEvent<2) DangerEvent=2;
					}
				ap=Cars[i].transform.TransformPoint(-1,0,LL_Vehicle1+2);
				pp=Cars[j].transform.InverseTransformPoint(ap);					
				if (pp.x>-1 && pp.x<1 && pp.z>-LL_Vehicle2 && pp.z<LL_Vehicle2 && pp.y>-4 && pp.y<4) 
					{
					DangerEvent=3;
					}
				ap=Cars[i].transform.TransformPoint(1,0,LL_Vehicle1+2);
				pp=Cars[j].transform.InverseTransformPoint(ap);					
				if (pp.x>-1 && pp.x<1 && pp.z>-LL_Vehicle2 && pp.z<LL_Vehicle2 && pp.y>-4 && pp.y<4) 
					{
					DangerEvent=3;
					}
			
		
				}
				}
				}
			// Probe braking leaves the traffic-light actions 10, 11, 12, 20, 21 and 22 alone; a
			// hard stop still zeroes their speed but keeps the action.
			if ((VehicleData[i].Action!=11 )&& (VehicleData[i].Action!=12 ) 
				&& (VehicleData[i].Action!=21) && (VehicleData[i].Action!=22) 
				    && (VehicleData[i].Action!=10) && (VehicleData[i].Action!=20))
				{
				if (DangerEvent==1) {VehicleData[i].Action=3; //slow, brake 2
				} 
				else
				if (DangerEvent==2) {VehicleData[i].Action=4;	//slow, brake 1
				}
				}		
			if (DangerEvent==3) 
				{
				VehicleData[i].Speed=0;
				if ((VehicleData[i].Action!=11 )&& (VehicleData[i].Action!=12 ) 
				&& (VehicleData[i].Action!=21) && (VehicleData[i].Action!=22) 
				    && (VehicleData[i].Action!=10) && (VehicleData[i].Action!=20))
					{
					VehicleData[i].Action=0;
					}
				}
			// The action blocks below are tested in order, so a switch to a later-tested action
			// also runs that action's step in the same frame.
			if ((VehicleData[i].Drive<=1) && (DangerEvent==0) && (VehicleData[i].Action==0)) 
				{
				VehicleData[i].Action=2;
				VehicleData[i].Drive=1;
				}

			if (VehicleData[i].Action==2) 
				{
				// Accelerates at 20 per second until MaxSpeed, then switches to cruise, Action 1.
				if (VehicleData[i].Speed<VehicleData[i].MaxSpeed)VehicleData[i].Speed+=20*Time.deltaTime;
				if (VehicleData[i].Speed>=VehicleData[i].MaxSpeed) VehicleData[i].Action=1;
				}
			if (VehicleData[i].Action==3) 
				{
				// For example, speed 10 braking at 80/s with dt 0.02 loses 1.6 per frame and stops
				// in 7 frames; a clear probe resumes acceleration at once.
				if (VehicleData[i].Speed>0) VehicleData[i].Speed-=80*Time.deltaTime;
				if (VehicleData[i].Speed<=0) {VehicleData[i].Action=0;VehicleData[i].Speed=0;}
				if (DangerEvent==0) VehicleData[i].Action=2; //nothing ahead now, try to drive
				}
			if (VehicleData[i].Action==4)
				{
				if (VehicleData[i].Speed>0) VehicleData[i].Speed-=160*Time.deltaTime;
				if (VehicleData[i].Speed<=0) {VehicleData[i].Action=0;VehicleData[i].Speed=0;}
				}

			// Action 5 brakes to a full stop, then Action 6 restarts slowly at 10/s.
			if (VehicleData[i].Action==5)
				{
				if (VehicleData[i].Speed>0) VehicleData[i].Speed-=80*Time.deltaTime;
				if (VehicleData[i].Speed<=0)  {VehicleData[i].Action=6;VehicleData[i].Speed=0;}
				}

			if (VehicleData[i].Action==6) 
				{
				if (VehicleData[i].Speed<VehicleData[i].MaxSpeed)VehicleData[i].Speed+=10*Time.deltaTime;
				if (VehicleData[i].Speed>=VehicleData[i].MaxSpeed){VehicleData[i].Action=1;}
				}		
		
			// Actions 10 and 20 brake until phase 1 or 3 arrives, then accelerate normally; 11 and
			// 21 switch instead to 12 and 22, which accelerate at 10/s.
			if ((VehicleData[i].Action==10 ))
				{
				if ((VehicleData[i].Speed>0) && (TrafficLightsSequence!=1)) 
					{
					VehicleData[i].Speed-=80*Time.deltaTime;
					if (VehicleData[i].Speed<=0) VehicleData[i].Speed=0;
					}
				
				if (TrafficLightsSequence==1)
					{
					VehicleData[i].Action=2;
					}
				}
			if ((VehicleData[i].Action==11 ))
				{
				if ((VehicleData[i].Speed>0) && (TrafficLightsSequence!=1)) 
					{
					VehicleData[i].Speed-=80*Time.deltaTime;
					if (VehicleData[i].Speed<=0) VehicleData[i].Speed=0;
					}
					
				if ((TrafficLightsSequence==1))
					{
					VehicleData[i].Action=12;
					}
				}
			if (VehicleData[i].Action==12) 
				{
				if (VehicleData[i].Speed<VehicleData[i].MaxSpeed)VehicleData[i].Speed+=10*Time.deltaTime;
				if (VehicleData[i].Speed>=VehicleData[i].MaxSpeed){VehicleData[i].Action=1;}
				}
		
		
			if ((VehicleData[i].Action==20 ))
				{
				if ((VehicleData[i].Speed>0) && (TrafficLightsSequence!=3)) 
					{
					VehicleData[i].Speed-=80*Time.deltaTime;
					if (VehicleData[i].Speed<=0) VehicleData[i].Speed=0;
					}
					
				if ((TrafficLightsSequence==3) )
					{
					VehicleData[i].Action=2;
					}
				}
			if ((VehicleData[i].Action==21 ))
				{
				if ((VehicleData[i].Speed>0) && (TrafficLightsSequence!=3)) 
					{
					VehicleData[i].Speed-=80*Time.deltaTime;
					if (VehicleData[i].Speed<=0) VehicleData[i].Speed=0;
					}
				if ((TrafficLightsSequence==3))
					{
					VehicleData[i].Action=22;
					}
				}
			if (VehicleData[i].Action==22) 
				{
				if (VehicleData[i].Speed<VehicleData[i].MaxSpeed)VehicleData[i].Speed+=10*Time.deltaTime;
				if (VehicleData[i].Speed>=VehicleData[i].MaxSpeed){VehicleData[i].Action=1;}
				}	
	
				
			if (VehicleData[i].WheelsVisible)
			{	
			if (VehicleData[i].Drive>0)
			for (int w=0;w<VehicleData[i].Wheels.Count;w++)
				{
				// Spins each wheel about local x by 0.8 degrees per unit of speed per second.
				VehicleData[i].Wheels[w].transform.RotateAroundLocal(new Vector3(1,0,0),0.8f*VehicleData[i].Speed*Time.deltaTime);
				}
			}
			
		if (VehicleData[i].Status==1)
			{
			// Physics is switched on within 45 units and off beyond 50; the 5-unit gap keeps a car
			// near the edge from toggling every frame.
			if (dist<45)
				{
				VehicleData[i].Status=2;

				RigidBodies++;
				Cars[i].collider.isTrigger=false;
				// Gravity and drag are off; FollowSpline sets this body's position, rotation and
				// velocity each frame.
				Rigidbody nr= Cars[i].AddComponent<Rigidbody>();
				nr.mass=VehicleData[i].Mass;
				nr.isKinematic=false;
				nr.drag=0;
				nr.useGravity=false;
				Cars[i].layer=8;
				
				Cars[i].collider.enabled=true;
				for (int w=0;w<VehicleData[i].Wheels.Count;w++)
				{	
				VehicleData[i].Wheels[w].renderer.enabled=true;	
				}
				VehicleData[i].WheelsVisible=true;
				}
			}
		
			if (VehicleData[i].Status==2)
			{	
			if (dist>50)
			{
			VehicleData[i].Status=1;

			RigidBodies--;
	
			Destroy(Cars[i].rigidbody);
			Cars[i].collider.enabled=false;
			Cars[i].layer=8;
			for (int w=0;w<VehicleData[i].Wheels.Count;w++)
				{	
				VehicleData[i].Wheels[w].renderer.enabled=false;	
				}
			VehicleData[i].WheelsVisible=false;
			}
			}
			
		if (VehicleData[i].Mode==0)
		{
		// Subtracting 1 keeps the overshoot (1.04 becomes 0.04) and shifts the four-point window
		// one node along a randomly chosen successor.
		if (t[i]>1)
			{
			t[i]=t[i]-1;
				if ((PosIndex[i]>=0)&& (PosIndex[i]<WorldRoadManager.NextPointCount.Length))
				{
				int zCount=0;
        			if (WorldRoadManager.NextPointCount[PosIndex[i]] >= 2)
        			{
            				// With a single successor, zCount stays 0.
            				zCount = Random.Range(0, WorldRoadManager.NextPointCount[PosIndex[i]]);
        			}
        			PosIndex[i] = WorldRoadManager.NextPointIndex[PosIndex[i] * 4 + zCount];
					
        			prevtarget[i] = lasttarget[i];
        			lasttarget[i] = target[i];
        			target[i] = WorldRoadManager.PointsFrom[PosIndex[i]];

					int NextPos= WorldRoadManager.NextPointIndex[PosIndex[i]*4];
        			nexttarget[i] = WorldRoadManager.PointsFrom[NextPos];

					// Node types 1001 to 1005 start Actions 5, 10, 20, 11 and 21, and the state
					// machine above handles them on later frames.
					if (WorldRoadManager.PointsType[PosIndex [i]]==1001)
						{
						VehicleData[i].Action=5;
						}
					if (WorldRoadManager.PointsType[PosIndex [i]]==1002)
						{
						VehicleData[i].Action=10;
						}
					if (WorldRoadManager.PointsType[PosIndex [i]]==1003)
						{
						VehicleData[i].Action=20;
						}
					if (WorldRoadManager.PointsType[PosIndex [i]]==1004)
						{
						VehicleData[i].Action=11;
						}
					if (WorldRoadManager.PointsType[PosIndex [i]]==1005)
						{
						VehicleData[i].Action=21;
						}
					}
					else
					{Debug.LogError("TOO BIG POINT INDEX on CAR "+i+" PI "+PosIndex[i]);}
			}
		}
			
			int Steps=1;
			if (dist>60) Steps=2;
			if (dist>120) Steps=4;
			Steps=1;
		if (VehicleData[i].Mode==0)
		{
			if (((Frames%Steps)==0) || (Steps==1))
				{
				if ( VehicleData[i].Drive==1)
					{
					t[i] = FollowSpline(i,VehicleData[i].Status,Steps,VehicleData[i].Speed, Cars[i].transform.position,
                   		 prevtarget[i], lasttarget[i], target[i], nexttarget[i], t[i]);
					} else if ((VehicleData[i].Drive==2) && (now>VehicleData[i].CrashTime+15))
					{
					// crashed vehicles stay where they are
					}
				}
		}
		}//isplayer
		}//i
	}	//update
}
