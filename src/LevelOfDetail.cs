/*
 * Hides the meshes of this object and all its descendants when the player is far away, and
 * restores them when the player is near. Start stores every transform in the hierarchy, including
 * this one, together with its current mesh. Once every 50 frames, Update measures the horizontal
 * distance to MissionControl.PlayerPos on "_Main". It swaps all meshes to null or back only when
 * that state changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelOfDetail : MonoBehaviour {


    /// <summary>
    /// This is compared with the distance in the XZ plane; at exactly this distance nothing
    /// changes.
    /// </summary>
    public float LodDistance = 100;
    private MissionControl MainMissionControl;
    private GameObject MainObject;
    private List<Transform> MeshTransform=new List<Transform>();
    private List<Mesh> MeshList = new List<Mesh>();
    /// <summary>
    /// 1 while the meshes are shown, 0 once they have been cleared.
    /// </summary>
    private int CurrentLod = 1;
    private int Frame = 0;
	// Use this for initialization
	void Start () {
        // A random start between 1 and 49 spreads the 50-frame checks of many objects across
        // different frames.
        Frame = UnityEngine.Random.Range(1, 50);
        CurrentLod = 1;

        MainObject = GameObject.Find("_Main");
        if (MainObject != null)
        {
            MainMissionControl = MainObject.GetComponent<MissionControl>();

        }
        Transform[] subTransforms = GetComponentsInChildren<Transform>();
        if (subTransforms != null)
        {
            foreach (Transform child in subTransforms)
            {
                if (child != null)
                {
                    MeshTransform.Add(child);
                    // Every transform in the hierarchy needs a MeshFilter, or this access throws.
                    // The two lists share one index, so MeshList[i] belongs to MeshTransform[i].
                    MeshList.Add(((MeshFilter)child.GetComponent(typeof(MeshFilter))).mesh);
                }
            }
            }
	}
	
	// Update is called once per frame
	void Update () {
        if (Frame >= 50)
        {
            Frame = 0;
            // This depends on "_Main" and its MissionControl having been found in Start.
            float dist = Vector2.Distance(new Vector2(MainMissionControl.PlayerPos.x, MainMissionControl.PlayerPos.z), new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.z));

            // Example with LodDistance 100: at a distance of 120 the meshes are cleared and
            // CurrentLod becomes 0; a later check at 80 puts the stored meshes back.
            if (dist < LodDistance && CurrentLod != 1)
            {
                for (int i = 0; i < MeshTransform.Count; i++)
                {

                    ((MeshFilter)MeshTransform[i].GetComponent(typeof(MeshFilter))).mesh=MeshList[i];
                }
                CurrentLod = 1;
            }
            else if (dist > LodDistance && CurrentLod != 0)
            {
                for (int i = 0; i < MeshTransform.Count; i++)
                {

                    ((MeshFilter)MeshTransform[i].GetComponent(typeof(MeshFilter))).mesh = null;
                }
                CurrentLod = 0;
            }
        }
        Frame++;
	}
}
