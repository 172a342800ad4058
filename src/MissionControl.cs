/*
 * Runs one driving mission in a Unity scene. Start loads saved settings from PlayerPrefs, picks a
 * sky and lighting preset, scales damage and time by difficulty, and shows the first checkpoint.
 * Other objects report progress through the public methods, which lead to FinalizeLevel or
 * FailLevel; both do nothing once MissionStatus has left 0, so the first outcome wins. Update
 * advances the mission clock, checks the time limit, tracks the target and toggles the pause menu,
 * and it passes values to other GUI objects through object names and this object's scale. OnGUI
 * draws the HUD or the pause, result and loading screens from MissionStatus and MenuIndex.
 */
using UnityEngine;
using System.Collections;
using System;

public class MissionControl : MonoBehaviour {
	
	public int MissionType 	= 1;
	/// <summary>
	/// Start overwrites this from the "MissionMode" preference. Mode 2 sets damage to 10 and skips
	/// the time limit, and modes 3 and 4 turn on FreeMode.
	/// </summary>
	public int MissionMode	= 1;
	
	public bool ShowTargetDistance  = true;
	public float TargetWarningDistance  = 100f;
	
	public float BriefingOffSpeed 	= 10f;
	
	public string MissionDescription = string.Empty;
	
	public AudioClip Sound;
	
	private bool AdShown = false;
	
	//Misc
	public static int LastMission;			
	public static int LastLevel;
	
	/// <summary>
	/// Shared by all instances and reloaded from PlayerPrefs in Start. A value of 1 or 2 scales
	/// DamageFactor and TimeLimit there; any other value leaves them as set.
	/// </summary>
	public static int Difficulity = 2;
	
	//Mission 
	private float OldHealth = 100f;
	public float Health = 100f;
	/// <summary>
	/// Multiplies every value passed to HitEnemy and AddHealth, after Start has scaled it by
	/// difficulty.
	/// </summary>
	public float DamageFactor = 0.1f;
	
	/// <summary>
	/// Static, so it is shared across instances. Start resets it to zero and DoSomething increments
	/// it.
	/// </summary>
	public static int NegativeHits;
	
	public int MissionCurrentValue;
	public int MissionRequiredValue;		
	public int MissionNegativeValue;		
	public int MissionAllowedNegativeValue;	
	
	public int RequiresArrivalAtFinishPoint;
	
	/// <summary>
	/// 0 = running, 1 = completed, 2 = failed, 3 = loading a scene after Replay or Menu, 4 =
	/// quitting. OnGUI and the once-only guards all branch on it.
	/// </summary>
	public int MissionStatus;
	
	/// <summary>
	/// Whole seconds of GameTime until which OnGUI shows MissionDescription instead of the HUD. The
	/// start value of 1000 keeps the briefing up until UpdatePlayerPos hides it.
	/// </summary>
	private int MessageTime = 1000;
	
	/// <summary>
	/// Increases or decreases by Value times DamageFactor in HitEnemy. The HUD line for it appears
	/// only while it is above zero.
	/// </summary>
	public float EnemyHealthX;
	public bool IsHealthUsed;
	public bool FreeMode = false;
	
	public int VersionType = 0;
	
	//Physic
	public Vector3 PlayerPos = new Vector3(0f,0f,0f);
	public Vector3 OldPlayerPos = new Vector3(0f,0f,0f);
		
	public float SeaLevel;
	public string TextBelowSeaLevel = "Sleeping with the fishes";
	
	//Timer
	public float TimeLimit = 0f;	
	/// <summary>
	/// Set to 1 in Start when TimeLimit is positive. Difficulty scaling multiplies by a positive
	/// factor, so it cannot change this sign.
	/// </summary>
	private int IsTimeLimited = 0;	
	
	/// <summary>
	/// Whole seconds of unpaused play, the integer part of GameTimeFloat; all message timing
	/// compares against it.
	/// </summary>
	private int GameTime  = 0;
	private float GameTimeFloat = 0f;
	
	private int TimeRemain = 0;
	
	private bool IsBriefingVisible = true;
	
	/// <summary>
	/// Index of the checkpoint that UpdateCheckpoints shows. OnCheckpoint accepts next only
	/// CurrentCheckpoint + 1, or -1.
	/// </summary>
	private int CurrentCheckpoint = 0;
	
	//Menu
	public int MenuIndex = 0;
	
	public GameObject[] Checkpoints;
	
	private bool paused;
	
	private	Camera	MainCamera;	
	private GameObject MainCameraObject;
	
	private Vector3	TargetPos = new Vector3(0f,0f,0f);	
	/// <summary>
	/// Radius in world units within which a stopped player re-triggers a stop-required checkpoint
	/// from Update.
	/// </summary>
	float TargetSize = 10f;
	
	public Texture2D texture;
	
	public GUIStyle BigTextStyle;
	public GUIStyle MenuButtonStyle;
	public GUIStyle CenteredLabelStyle;
	
	public Font[] GuiFontSize;
	
	/// <summary>
	/// Vertical step in pixels between HUD lines, matched to the chosen font in Start.
	/// </summary>
	private int FontOffset = 30;
	
	private DateTime StartTime;
	
	public float PlayerSpeed;
	private float TargetDistance;
	private float TargetAngle;
	
	private float OldTargetDistance;
	
	string LastText = string.Empty;
	/// <summary>
	/// The Last fields hold the arguments of the latest OnCheckpoint call, even a rejected one, so
	/// that Update can replay a stop-required checkpoint.
	/// </summary>
	int LastCheckpoint;
	int LastFunction;
	bool LastRequiresStop;
	
	bool SoundActive = true;
	
	public GameObject guiTime;
	public GameObject guiHealth;
	public GameObject guiTarget;
	
	/// <summary>
	/// Static copy of SoundActive. Update uses it to restore the volume when the pause menu closes.
	/// </summary>
	static int SoundStatus = 1;
	
	public int ForceSky = -1;
	
	int LoadingTime;
	
	/// <summary>
	/// Treats only a stored 1 as true. A missing key reads as 0 and so as false.
	/// </summary>
	static bool GetBool(String name) {
		int aVal = PlayerPrefs.GetInt(name);
		if (aVal == 1) return true;
		return false;
	}
	
	static bool GetBool(String name, bool defaultValue) {
		if (PlayerPrefs.HasKey(name)) {
			return GetBool(name);
		}
		return defaultValue;
	}
	
	
	void UpdateSoundLevel() {
		

		// Defaults to sound on when the preference has never been saved.
		SoundActive = GetBool("SoundActive", true);
		
		Debug.Log("Sound active: " + SoundActive.ToString());
		
		if (!SoundActive) {
			AudioListener.volume = 0f;
		}
		
		if (SoundActive) {
			AudioListener.volume = 1f;
		}
		
		Debug.Log("!!!!!!!! SOUND SET " + SoundActive);
	}
	
	IEnumerator FindRequiredGuiElements() {
		
		Debug.Log("Find Gui Elements Wait.......");
		// Waits before searching so that the named GUI objects have a chance to exist first. Until
		// this runs, Update sees null references and skips the label writes.
		yield return new WaitForSeconds(0.2f);
		
		Debug.Log("Find Gui Elements Begin");
		
		MainCameraObject = GameObject.Find("_MainCamera");
		if (MainCameraObject == null) {
			Debug.LogError("Cannot find MainCameraObject!!!!!!");
		}
		
		guiTime = GameObject.Find("_Time");
		if (guiTime == null) {
			Debug.Log("Cannot find guiTime!!!!!!");
		}
		
		guiHealth = GameObject.Find("_Health");
		if (guiHealth == null) {
			Debug.Log("Cannot find guiHealth!!!!!!");
		}
		
		guiTarget = GameObject.Find("_Target");
		if (guiTarget == null) {
			Debug.Log("Cannot find guiTarget!!!!!!");
		}
		Debug.Log("Find Gui Elements End");
	}
	

	//Starting sequence
	void	Start () {
		
		AdShown = false;
		
		// PlayerIsAlive is static and survives scene loads. Resetting it here re-enables the
		// sea-level check for the new attempt.
		PlayerIsAlive = 1;
		
		// Undoes the near-zero time scale the pause menu sets. Otherwise a scene reloaded from the
		// menu would start frozen.
		Time.timeScale = 1f;

		NegativeHits = 0;
		MissionStatus = 0;
		MenuIndex = 0;
		
		GameTime = 0;
		GameTimeFloat = 0f;
		
		CurrentCheckpoint = 0;
		
		StartTime = System.DateTime.Now;
		
		if (TimeLimit > 0f) {
			IsTimeLimited = 1;
		}

		LastMission = PlayerPrefs.GetInt("LastMission", 0);
		LastLevel   = PlayerPrefs.GetInt("LastLevel", 0);

		Difficulity   = PlayerPrefs.GetInt("Difficulity", 2);
		
		FreeMode = GetBool("FreeMode", false);
		
		VersionType   = PlayerPrefs.GetInt("VersionType", 0);
		
		MissionMode   = PlayerPrefs.GetInt("MissionMode", 1);
		
		FreeMode = false;
		// The mode alone decides FreeMode here, so the value read from "FreeMode" two lines up
		// does not carry forward.
		if (MissionMode == 3 || MissionMode == 4) FreeMode = true;
		
		if ((Checkpoints != null) && (FreeMode)) {
			// In free mode every checkpoint is hidden and moved far below the world so that
			// nothing can trigger it.
			for(int i = 0; i < Checkpoints.Length; i++) {
				Checkpoints[i].renderer.enabled= false;
				Checkpoints[i].transform.position = new Vector3(-1000f, -1000f, -1000f);
			}
		}
		
		UpdateCheckpoints();
		UpdateSoundLevel();	
		// UpdateSoundLevel must run first, since this line copies its result.
		if (SoundActive) SoundStatus = 1; else SoundStatus = 0;
		
		GameObject obj = GameObject.Find("_MainCamera");
		
		int mySky = ForceSky;
		
		if (mySky == -1) {
			// Without ForceSky, a counter stored in PlayerPrefs rotates the sky each start. It is
			// reset when outside 0..1000, then incremented and saved. For example, a stored 17
			// becomes 18, and 18 % 9 gives preset 0. This path yields only 0 to 8, so presets 9
			// and 20 need ForceSky; any other number leaves RenderSettings untouched and keeps the
			// default sun.
			int k = PlayerPrefs.GetInt("SkyCounter", 0);
			
			if ((k < 0) || (k> 1000)) k = 0;
			
			k = k + 1;
			PlayerPrefs.SetInt("SkyCounter", k);

			mySky = k%9;
		}

		Debug.Log("! - ! - ! - ! SKY :: " + mySky.ToString());
		
		Color SunLight = new Color(1f, 1f, 1f);
		float SunIntensity = 0.4f;
		
		
		if (mySky == 0) {
			
			SunLight = new Color(1f, 1f, 1f);	
			SunIntensity = 0.4f;
			
			RenderSettings.fogColor = new Color(0.78431374f, 0.88235295f, 1.0000000f);
			RenderSettings.fogDensity = 0.0013f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox2")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.2901961f, 0.2901961f, 0.2901961f);
		}
		
		if (mySky == 1) {
			SunLight = new Color(1.0000000f, 0.96862745f, 0.9254902f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
			RenderSettings.fogDensity = 0.0013f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox2")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.2901961f, 0.2901961f, 0.2901961f);
		}
		
		
		if (mySky == 2) {
			SunLight = new Color(1f, 1f, 1f);	
			SunIntensity = 0.6f;
			
			RenderSettings.fogColor = new Color(0.78431374f, 0.88235295f, 1f);
			RenderSettings.fogDensity = 0.0017f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox2")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.21176471f, 0.17254902f, 0.17254902f);
		}
		
		if (mySky == 3) {
			SunLight = new Color(1f, 1f, 1f);	
			SunIntensity = 0.4f;
			
			RenderSettings.fogColor = new Color(1f, 1f, 1f);
			RenderSettings.fogDensity = 0.0013f;
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox2")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.2901961f, 0.2901961f, 0.2901961f);
		}
		
		if (mySky == 4) {
			
			SunLight = new Color(0.9137255f, 0.5764706f, 0.38431373f);
			SunIntensity = 0.4f;
			
			RenderSettings.fogColor = new Color(0.99607843f, 0.5137255f, 0.3372549f);
			RenderSettings.fogDensity = 0.0029f;
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox3")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.21568628f, 0.15294118f, 0.12156863f);
		}
		
		
		if (mySky == 5) {
			SunLight = new Color(1.0000000f, 0.5411765f, 0.33333334f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(1.0039216f, 0.56078434f, 0.32156864f);
			RenderSettings.fogDensity = 0.0037f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox3")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.18039216f, 0.12941177f, 0.101960786f);
		}
		
		if (mySky == 6) {
			SunLight = new Color(1.0000000f, 0.96862745f, 0.9254902f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
			RenderSettings.fogDensity = 0.0013f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox2")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.2901961f, 0.2901961f, 0.2901961f);
		}
		
		
		if (mySky == 7) {
			SunLight = new Color(1.0000000f, 0.96862745f, 0.9254902f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
			RenderSettings.fogDensity = 0.0018f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox1")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.44313726f, 0.47843137f, 0.5058824f);
		}
		
		if (mySky == 8) {
			SunLight = new Color(1.0000000f, 0.96862745f, 0.9254902f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
			RenderSettings.fogDensity = 0.0037f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox1")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.30980393f, 0.33333334f, 0.3529412f);
		}
		
		if (mySky == 9) {
			SunLight = new Color(1f, 1f, 1f);	
			SunIntensity = 0.4f;
			
			RenderSettings.fogColor = new Color(0.78431374f, 0.88235295f, 1f);
			RenderSettings.fogDensity = 0.0013f;
			
			RenderSettings.skybox = new Material(Resources.Load("Skyboxes/skybox1")  as Material); 
			
			RenderSettings.ambientLight = new Color(0.2901961f, 0.2901961f, 0.2901961f);
		}
		
		if (mySky == 20) {
			SunLight = new Color(1.0000000f, 0.96862745f, 0.9254902f);	
			SunIntensity = 0.5f;
			
			RenderSettings.fogColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
			RenderSettings.fogDensity = 0.05f;
			
			// Preset 20 uses no skybox and clears the camera to the fog colour, so the background
			// matches the dense fog.
			RenderSettings.skybox = null; 
			
			RenderSettings.ambientLight = new Color(0.30980393f, 0.33333334f, 0.3529412f);
			
			if (obj != null) {
				obj.camera.backgroundColor = new Color(0.57254905f, 0.6509804f, 0.6784314f);
				obj.camera.clearFlags = CameraClearFlags.Color;
			}
		}
		
		GameObject objL = GameObject.Find("_Directional light");
		if (objL != null) {
			objL.light.color = SunLight;
			objL.light.intensity = SunIntensity;
		}
		
		StartCoroutine(FindRequiredGuiElements());
		
		
		// Font scaling runs only when exactly three fonts are assigned. Screens under 640 pixels
		// wide use font 0 and an 18-pixel step, screens over 1000 use font 2 and 37, and all
		// others use font 1 and 28.
		if (GuiFontSize.Length == 3) {
			
			if (Screen.width < 640) {
				BigTextStyle.font 			= GuiFontSize[0];
				CenteredLabelStyle.font 	= GuiFontSize[0];
				MenuButtonStyle.font 		= GuiFontSize[0];
				FontOffset 					= 18;
			} else
			if (Screen.width > 1000) {
				BigTextStyle.font 			= GuiFontSize[2];
				CenteredLabelStyle.font 	= GuiFontSize[2];
				MenuButtonStyle.font 		= GuiFontSize[2];
				FontOffset 					= 37;
			} else {
				BigTextStyle.font 			= GuiFontSize[1];
				CenteredLabelStyle.font 	= GuiFontSize[1];
				MenuButtonStyle.font 		= GuiFontSize[1];
				FontOffset 					= 28;
			}			
		}
		
		Debug.Log("Difficulity level: " + MissionControl.Difficulity.ToString());
		
		Debug.Log("Original damage factor: " + DamageFactor.ToString());
		Debug.Log("Original time limit: " + TimeLimit.ToString());
		
		// Example: a DamageFactor of 0.1 and a TimeLimit of 120 become 0.05 and 144 at difficulty
		// 2, or 0.01 and 240 at difficulty 1.
		if (MissionControl.Difficulity == 1) {
			DamageFactor = DamageFactor * 0.1f;
			Debug.Log("New damage factor: " + DamageFactor.ToString());
			TimeLimit = TimeLimit * 2f;
			Debug.Log("New time limit: " + TimeLimit.ToString());
		}
		
		if (MissionControl.Difficulity == 2) {
			DamageFactor = DamageFactor * 0.5f;
			Debug.Log("New damage factor: " + DamageFactor.ToString());
			TimeLimit = TimeLimit * 1.2f;
			Debug.Log("New time limit: " + TimeLimit.ToString());
		}
		
		if (MissionMode == 2) {
			// Runs after difficulty scaling, so simulation mode always uses factor 10 whatever the
			// difficulty.
			DamageFactor = 10f;
			MissionDescription = "Simulation mode:\n" + MissionDescription;
		}
		
		if (FreeMode) MissionDescription = "Freedom mode";
		
		if ((VersionType == 1) || (VersionType == 3) || (VersionType == 4)) {
			Heyzap.HZInterstitialAd.fetch("post-level");
		}
		
		Debug.Log("Start level Again--- M: " + LastMission.ToString() + " L: " + LastLevel.ToString() + "----------------------");
	}
	
	//On game finish!
	public void ArrivedAtFinishPoint() {

		// Used when points alone do not finish the mission. Reaching the finish counts only if
		// enough points were already collected.
		if ((RequiresArrivalAtFinishPoint == 1) && (!FreeMode)) {
			if (MissionCurrentValue >= MissionRequiredValue) {
				FinalizeLevel();
			}
		}
	}
	
	public void OnCheckpoint(int i, string Text, int Function, bool RequiresStop) {
		Debug.Log("On Checkpoint - Speed1: " + PlayerSpeed.ToString("0.000") );
		
		LastCheckpoint		= i;
		LastText 			= Text;
		LastFunction 		= Function;
		LastRequiresStop 	= RequiresStop;
		
		// Enforces order: only the next number, or -1, is accepted. Accepting -1 sets
		// CurrentCheckpoint to -1, so no array element is shown and the next accepted number is 0.
		if ((i != (CurrentCheckpoint + 1)) && (i != -1)) {
			Debug.Log("Not a correct checkpoint:");
			Debug.Log("This is checkpoint = " + i.ToString());
			Debug.Log("Needed checkpoint = " + (CurrentCheckpoint + 1).ToString());
			return;
		}		
		
		// Rejects the pass while faster than 3 units per second. Update replays it once the player
		// is nearly stopped inside TargetSize.
		if (RequiresStop && (PlayerSpeed > 3f) ) {
			MessageTime = GameTime + 1;
			MissionDescription = "Stop";
			Debug.Log("Need to stop");
			return;
		} 
		
		if ((Function == 0) && (MissionCurrentValue < MissionRequiredValue) ) {
			MessageTime = GameTime + 1;
			MissionDescription = "You didn't pickup what is required: " + MissionCurrentValue.ToString() + "/" + MissionRequiredValue.ToString() + "!";
			Debug.Log("Not enoungt points");
			return;			
		}
		
		Debug.Log("DISPLAY TEXT Checkpoint " + i.ToString() + "/" + Checkpoints.Length);
		// Display time grows with text length. A 60-character text gives GameTime + 4, shown for 3
		// to 4 seconds because GameTime counts whole seconds.
		MessageTime = GameTime + 2 + Text.Length/25;
		MissionDescription = string.Empty;
		
		if (i > 0) MissionDescription = i.ToString() + "/" + Checkpoints.Length  + "\n";
		MissionDescription = MissionDescription + Text;
		
		// After acceptance, array element i becomes the visible target, so UpdateCheckpoints must
		// run after this assignment.
		CurrentCheckpoint = i;
		Debug.Log("Set CURR Checkpoint to " + i.ToString() + "/" + Checkpoints.Length );
		
		if (Function == 0) {//Finish
			if (!FreeMode) FinalizeLevel();
		} else
		if (Function == 3) {//Wrong way
			FailLevel("Wrong way");
		}
		
		UpdateCheckpoints();
	}
	
	/// <summary>
	/// Hides every checkpoint and then, outside free mode, shows the one at index CurrentCheckpoint
	/// and aims the target tracking at it. An index outside the array leaves TargetPos unchanged.
	/// </summary>
	public void UpdateCheckpoints() {
		Debug.Log("Update checkpoints");
		if (Checkpoints == null) return;
		
		for(int i = 0; i < Checkpoints.Length; i++) {
			
			Checkpoints[i].renderer.enabled= false;
			Debug.Log("Checkpoint " + i.ToString() + ") " + Checkpoints[i].transform.position.ToString());
			
			if (i == CurrentCheckpoint) {
				
				if (!FreeMode) {
					Checkpoints[i].renderer.enabled= true;
					TargetPos = Checkpoints[i].transform.position;
				}
			}
		}
	}

	//On game finish!
	public void FinalizeLevel() {
		
		//Finalize only once
		if (MissionStatus != 0) return;
		
		// Opens the result screen. OnGUI shows "completed" because MissionStatus becomes 1.
		MenuIndex = 1;
		MissionStatus = 1;
		
		Debug.Log("Finalizelevel - M: " + LastMission.ToString());

		//Save level status
		string MissionDef = "Mission" + LastMission.ToString("00");		
		
		// Progress is kept per mission under a two-digit key, e.g. LastMission 3 gives
		// "Mission03". It defaults to 1 and is only ever raised: with LastLevel 4 and a stored 3
		// it becomes 5, while a stored 7 stays.
		int ReachedLevel = PlayerPrefs.GetInt(MissionDef, 1);
		
		Debug.Log("LastLevel: " + LastLevel.ToString());
		Debug.Log("ReachedLevel: " + ReachedLevel.ToString());
		Debug.Log("MissionDef: " + MissionDef.ToString());
				
		//Save Mission Progress
		if ((LastLevel + 1) >  ReachedLevel) {
			PlayerPrefs.SetInt(MissionDef, LastLevel + 1);
			Debug.Log("SetTo: " + (LastLevel + 1).ToString());
		}
		
	}
	
	IEnumerator FailLevelDelay(float delay) {

		Debug.Log("Fail Wait");
		yield return new WaitForSeconds(delay);
		// Re-checks after the delay, so a finish during the wait, or an earlier delayed failure,
		// cancels this one. WaitForSeconds uses scaled time, so pausing stretches the wait.
		if (MissionStatus != 0) yield break;
		
		if ((VersionType == 1) || (VersionType == 3) || (VersionType == 4)) {
			if(!AdShown) {
					AdShown = true;
					Heyzap.HZInterstitialAd.show("post-level");
			}
		}			
		
		Debug.Log("Fail Now");
		MenuIndex = 1;
		MissionStatus = 2;
		
		Debug.Log("Faillevel - M: " + LastMission.ToString());
	}
	
	//On game finish!
	public void FailLevel(string Description) {
		//PErmit only once
		if (MissionStatus != 0) return;
		
		// The delay lets the failure message below show before the result screen replaces the HUD.
		StartCoroutine(FailLevelDelay(2f));
		
		//Used to display why it was failed
		MissionDescription = Description;
		// Ten seconds, longer than the 2-second delay, so the reason stays visible until the menu
		// opens.
		MessageTime = GameTime + 10;

	}
	
	public void AddValue(int Value) {
		MissionCurrentValue = MissionCurrentValue + Value;
		
		Debug.Log("MissionValue: " + MissionCurrentValue.ToString());
		
		//Finish immediately
		if ((!FreeMode) && (RequiresArrivalAtFinishPoint == 0) ) {
			// Without a finish point, collecting the required points ends the mission at once.
			if (MissionCurrentValue >= MissionRequiredValue) {
				FinalizeLevel();
			}
		}
	}
	
	void OnPauseGame ()
    {
		paused = true;
    }
	
	//used to unpause game after pause
    void OnResumeGame ()
    {
		paused = false;
    }
	
	public void AddHit(int Value) {
		if (FreeMode) return;
		
		MissionNegativeValue = MissionNegativeValue + Value;
		
		Debug.Log("MissionNegativeValue: " + MissionNegativeValue.ToString());
		
		//Fail immediately
		if (MissionNegativeValue >= MissionAllowedNegativeValue) {
			FailLevel("Too many negative hits");
		}
	}


	public void SetLoadingTime(int Value) {
		LoadingTime = Value;
	}
	
	
	public void HitEnemy(float Value) {
		
		// Damage arrives as a negative Value. For example, 100 plus -50 times 0.05 gives 97.5.
		EnemyHealthX = EnemyHealthX + Value * this.DamageFactor;
		Debug.Log("EnemyHealth: " + EnemyHealthX.ToString());
		
		if (EnemyHealthX <= 0f) {
			EnemyHealthX = 0f;
			if (!FreeMode) FinalizeLevel();
		}
	}
	
	public void AddHealth(float Value) {
		if (!IsHealthUsed) return;
		if (FreeMode) return;
		
		OldHealth = Health;
		
		Health = Health + Value * this.DamageFactor;
		
		//Display messages
		if ((OldHealth > 25f) && (Health <= 25f)) {
			MessageTime = GameTime + 2;
			MissionDescription = "Heavy damage\nHealth: " + Health.ToString("0") + "%";
		} else
		if ((OldHealth > 50f) && (Health <= 50f)) {
			MessageTime = GameTime + 2;
			MissionDescription = "Medium damage\nHealth: " + Health.ToString("0") + "%";
		}
		
		if ((Health <= 0f) && (IsHealthUsed)) {
			Health = 0f;
			FailLevel("Total damage");
		}
	}
	
	//Called when player position is changed
	public void UpdatePlayerPos(float x, float y, float z) {
		OldPlayerPos 	= PlayerPos;
		PlayerPos 		= new Vector3(x,y,z);
		
		// Speed is the distance since the previous call divided by this frame's time, so it is
		// correct only with one call per frame.
		PlayerSpeed = Vector3.Magnitude(OldPlayerPos - PlayerPos)/Time.deltaTime;
		
		// The briefing stays up until the player drives off, at least the set speed after the
		// first two seconds. Setting MessageTime to GameTime ends the message at once.
		if (IsBriefingVisible && (GameTime > 1) && (PlayerSpeed >= BriefingOffSpeed) ) {
				Debug.Log("HIDE BRIEFING");
				IsBriefingVisible 	= false;
				MessageTime 		= GameTime;
		}
		
		//Camera down under!
		if (y < SeaLevel) {
			
			// The PlayerIsAlive flag makes falling below sea level fail the mission only once,
			// though this runs every frame while below.
			if (PlayerIsAlive == 1) {
				PlayerIsAlive = 0;
				
				Debug.Log("You sleep with fishes");
				
				if (Sound != null) {
					AudioSource.PlayClipAtPoint(Sound, Camera.main.transform.position);
				}
				
				FailLevel(TextBelowSeaLevel);
			}
		}
	}
	
	public int GetMenuIndex () {
		return MenuIndex;
	}
	
	
	IEnumerator MyLoadLevel(float delay, string level) {
		
		Debug.Log("Wait");
		yield return new WaitForSeconds(delay);
		
		Debug.Log("Loadlevel");
		PlayerIsAlive = 1;
		Application.LoadLevel(level);
	}
	
	IEnumerator MyShowMenu(float delay, string level) {

		yield return new WaitForSeconds(delay);
		// A time scale of 0.0001 rather than 0 slows scaled timers to nearly a stop without
		// halting the frame loop.
		Time.timeScale = 0.0001f;
		
	}
	
	IEnumerator MyReload(float delay, string level) {
				
		yield return new WaitForSeconds(delay);

		PlayerIsAlive = 2;
		Application.LoadLevel(Application.loadedLevel);
		PlayerIsAlive = 1;				
		Time.timeScale = 1f;
		
	}
	
    public static int PlayerIsAlive = 1;
	
	public void DoSomething()
    {
		NegativeHits++;
	}
	
	//Update is called once per frame
	void Update () {
		
		
		// The clock stops while the menu is open, so pausing does not use up the time limit.
		if (MenuIndex != 1) {
			GameTimeFloat += Time.deltaTime;
		}
		GameTime = (int) GameTimeFloat;

		
		TimeRemain 	= (int) TimeLimit - GameTime;
		
		// Values reach the GUI objects through their names, e.g. "37;144" is time remaining and
		// the limit.
		if (guiTime != null) guiTime.name = TimeRemain.ToString("0") + ";" + TimeLimit.ToString("0");
		if (guiHealth != null) guiHealth.name = Health.ToString("0");
		
		if (guiTarget != null) {
			if (Checkpoints.Length > 0) {
				guiTarget.name = TargetAngle.ToString("0") + ";" + TargetDistance.ToString("0");
			} else {
				guiTarget.name = "No target";
			}
		}
		
		//Detect time limit
		if ((MissionStatus == 0) && (IsTimeLimited == 1) && (TimeRemain<=0) && (!FreeMode) && (MissionMode != 2)) {
			FailLevel("Time's up!");
		}
		
		if ((Checkpoints.Length > 0) && (!FreeMode)) {
			OldTargetDistance 	= TargetDistance;
			// Distance is measured on the ground plane, ignoring height.
			TargetDistance 		= Vector3.Distance(new Vector3(PlayerPos.x, 0f, PlayerPos.z), new Vector3(TargetPos.x, 0f, TargetPos.z));

			if (MainCameraObject == null) {
				Debug.Log("Cannot Find Camera in this loop");
				// Returning here also skips the escape key, the name message and the scale write
				// for this frame.
				return;
			}
						
			// Bearing from the player to the target relative to the camera's yaw, wrapped once
			// into 0..360 and shifted to about -180..180. Example: the player due east of the
			// target with a camera yaw of 90 gives 0 + 90 - 90 = 0, then -180.
			TargetAngle 		= Mathf.Atan2(PlayerPos.z - TargetPos.z, PlayerPos.x - TargetPos.x) * 180 / Mathf.PI +  MainCameraObject.transform.eulerAngles.y - 90f;
			
			if (TargetAngle > 360f) TargetAngle -= 360f;
			if (TargetAngle < 0f) TargetAngle += 360f;
			
			TargetAngle 		-= 180f;
			
			// Checkpoint numbers 0 and below are never replayed. Once the replay is accepted,
			// later replays fail the order check, because CurrentCheckpoint already equals the
			// number.
			if (LastCheckpoint > 0) {
				if ((LastRequiresStop) && (PlayerSpeed < 1.0f) && (TargetDistance < TargetSize) ) {
					OnCheckpoint(LastCheckpoint, LastText, LastFunction, LastRequiresStop);
				}
			}
			
			
			
			//Warning
			if ((GameTime > MessageTime) && (OldTargetDistance > TargetWarningDistance) && (TargetDistance <= TargetWarningDistance)) {
				MessageTime 		= GameTime + 2;
				MissionDescription  = "Approaching target";
			}
		}
		
		//Menu
		if ((MissionStatus == 0) && (Input.GetKeyDown(KeyCode.Escape))) {
				
			// Pausing slows time to nearly zero instead of stopping it, which keeps coroutine
			// timers barely running. Sound is muted while paused. On resume the volume comes from
			// SoundStatus, the saved SoundActive preference that Start reads.
			if (MenuIndex == 0) MenuIndex = 1;  else MenuIndex = 0;
			
			if (MenuIndex == 1) {
				Time.timeScale 		= 0.0001f;
					
					//Sound turning off
					AudioListener.volume = 0f;
				} else {
					Time.timeScale 		= 1f;
					
					if (SoundStatus == 0) {
						AudioListener.volume = 0f;
					}
					
					if (SoundStatus == 1) {
						AudioListener.volume = 1f;
					}
				}
		}
		
		// Other code can post a message by renaming this object. It is shown for 2 + length/20
		// seconds, e.g. 40 characters gives GameTime + 4, and the name is then restored so it
		// shows only once.
		if (gameObject.name != "_Main") {
			MissionDescription 	= gameObject.name;
			MessageTime 		= GameTime + 2 + MissionDescription.Length / 20;
			gameObject.name 	= "_Main";
		}
			
			
		//Very lame thing to communicate with GameGUI:
		gameObject.transform.localScale = new Vector3(MissionStatus, MenuIndex, MissionCurrentValue);
	}
	
	/// <summary>
	/// Converts screen fractions to pixels. For example, (0.5, 0.5, 0.25, 0.1) on 800 x 600 gives
	/// (400, 300, 200, 60).
	/// </summary>
	Rect ScrRect(float x, float y, float wd, float ht) {
		return new Rect(x * Screen.width, y * Screen.height, wd * Screen.width, ht * Screen.height);
	}
	
	IEnumerator ReplayNow() {
		
		MissionStatus = 3;
		Debug.Log("Replay Wait");
		
		// Scaled time is restored first, since the 0.1-second wait would last about 1000 seconds
		// at the pause time scale.
		Time.timeScale = 1f;
		
		yield return new WaitForSeconds(0.1f);
		
		PlayerIsAlive = 2;
		Debug.Log("Replay Now");
		Application.LoadLevel(Application.loadedLevel);
		PlayerIsAlive = 1;
		
	}
	
	IEnumerator MainMenuNow() {
		
		MissionStatus = 3;
		Debug.Log("Menu Wait");
				
		Time.timeScale = 1f;
		
		yield return new WaitForSeconds(0.1f);
		
		PlayerIsAlive = 2;
		Debug.Log("Menu Now: " + Application.loadedLevelName.Substring(0, 5));
		
		string Prefix = string.Empty;
		
		// The first six characters of the scene name choose the menu scene, e.g. "Game02_Level5"
		// loads "Game02_MainMenu". Any other prefix loads "_MainMenu".
		if (Application.loadedLevelName.Substring(0, 6) == "Game01") Prefix = "Game01";
		if (Application.loadedLevelName.Substring(0, 6) == "Game02") Prefix = "Game02";
		if (Application.loadedLevelName.Substring(0, 6) == "Game03") Prefix = "Game03";
		if (Application.loadedLevelName.Substring(0, 6) == "Game04") Prefix = "Game04";
		
		Debug.Log("LoadLevel:" + Prefix + "_MainMenu");
		Application.LoadLevel(Prefix + "_MainMenu");
		
		PlayerIsAlive = 1;
		
	}
	
	IEnumerator QuitNow() {
		
		MissionStatus = 4;
		Debug.Log("Quit Wait");
		
		Time.timeScale = 1f;
		
		yield return new WaitForSeconds(0.1f);
		
		Application.Quit();
		
	}
	
	void OnGUI () {
        
		 
		// Loading and quit screens come first, so they cover the HUD and menus once a button has
		// been pressed.
		if (MissionStatus == 3) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture,  ScaleMode.StretchToFill, true);
			GUI.Label(new Rect(0, Screen.height * 0.35f, Screen.width, 80), "Please wait...", CenteredLabelStyle);
        
		} else
		if (MissionStatus == 4) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture,  ScaleMode.StretchToFill, true);
			GUI.Label(new Rect(0, Screen.height * 0.35f, Screen.width, 80), "Thank you for playing DutyDriver!", CenteredLabelStyle);
        
		} else
		if (MenuIndex == 0) {	//In Game
			
			// A pending message replaces the HUD lines. Each HUD line appears only when its value
			// is in use, and each moves the next line down by FontOffset.
			if (GameTime < MessageTime) {
				GUI.Label(new Rect(Screen.width * 0.1f, 0, Screen.width * 0.8f, Screen.height), MissionDescription, CenteredLabelStyle);
			} else {
				
				int z = 90;
				
				if (MissionRequiredValue > 0) {
					GUI.Label(new Rect(3, z, 300, 300), "Points: " + MissionCurrentValue.ToString() + "/" + MissionRequiredValue.ToString(), BigTextStyle);
					z = z + FontOffset;
				}
				
				if (MissionAllowedNegativeValue > 0) {
					GUI.Label(new Rect(3, z, 300, 300), "Hits: " + MissionNegativeValue.ToString() + "/" + MissionAllowedNegativeValue.ToString(), BigTextStyle);
					z = z + FontOffset;
				}
				
				if (EnemyHealthX > 0) {
					GUI.Label(new Rect(3, z, 300, 300), "Enemy: " + EnemyHealthX.ToString("0") + "%", BigTextStyle);
					z = z + FontOffset;
				}
			}
			
        } else
		if ((MenuIndex == 1)  || (MissionStatus == 1) || (MissionStatus == 2) ) {	//Pause\Mission finished\Mission failed
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture,  ScaleMode.StretchToFill, true);
			float z = 0.125f;
			
			if ((MissionStatus == 0)|| (MissionStatus == 2) || (MissionStatus == 1)) {
				
				if (MissionStatus == 1) {
					GUI.Label(new Rect(0, Screen.height * 0.12f, Screen.width, 50), "Mission " + LastMission  + " Level  " + LastLevel + " completed!", CenteredLabelStyle);
				}
				
				if (MissionStatus == 2) {
					GUI.Label(new Rect(0, Screen.height * 0.12f, Screen.width, 50), "Mission " + LastMission  + " Level  " + LastLevel + " failed!", CenteredLabelStyle);
				}
			
				// The three buttons are squares a quarter of the screen width wide, centred at 25,
				// 50 and 75 percent of the width. On an 800-pixel-wide screen their left edges are
				// at 100, 300 and 500.
				if (GUI.Button(new Rect(Screen.width * (0.25f - z), Screen.height * (0.38f - z), Screen.width * 2f * z, Screen.width * 2f  * z), "Replay", MenuButtonStyle)) {
					PlayerIsAlive = 2;
					
					StartCoroutine(ReplayNow());
				}
				
				string Myname = "Menu";
				// After a completed mission this button is labelled "Next", but it still runs
				// MainMenuNow like "Menu".
				if (MissionStatus == 1) {
					Myname = "Next";
				}
				
				if (GUI.Button(new Rect(Screen.width * (0.50f - z), Screen.height * (0.38f - z), Screen.width * 2f * z, Screen.width * 2f  * z), Myname, MenuButtonStyle)) {
					PlayerIsAlive = 2;
					
					AudioListener.volume = 0f;
					
					StartCoroutine(MainMenuNow());
				}
				
				if (GUI.Button(new Rect(Screen.width * (0.75f - z), Screen.height * (0.38f - z), Screen.width * 2f * z, Screen.width * 2f  * z), "Quit", MenuButtonStyle)) {
					Time.timeScale = 1f;
					AudioListener.volume = 0f;
					StartCoroutine(QuitNow());
				}
				
				
				GUI.Label(new Rect(0, Screen.height * 0.65f, Screen.width, 50), "On GooglePlay find other Duty Driver games:", CenteredLabelStyle);
				GUI.Label(new Rect(0, Screen.height * 0.74f, Screen.width, 50), "Duty Driver, Duty Driver Bus, Duty Driver Taxi", CenteredLabelStyle);
				GUI.Label(new Rect(0, Screen.height * 0.83f, Screen.width, 50), "Firetruck, Police, Duty Driver 2...", CenteredLabelStyle);
			}
		}
	}
}
