using UnityEngine;

/// <summary>
/// Fails the current level when this object collides with a platform or an untagged object, unless
/// free play is saved on or FailLevelOnTouch is cleared.
/// </summary>
public class WorldTouch : MonoBehaviour {

    private bool FreeMode = false;
    public bool FailLevelOnTouch = true;

    private static bool GetBool(string name) {
        // Only a stored 1 counts as true; 0, 2 or any other value reads as false.
        int prefint = (PlayerPrefs.GetInt(name));
        if (prefint == 1) return true;
        return false;
    }

    // The default value will be used if the PlayerPrefs with given name
    // haven't been declared yet.
    private static bool GetBool(string name, bool defaultValue) {
        if (PlayerPrefs.HasKey(name)) return GetBool(name);
        return defaultValue;
    }

    void Start() {
        FreeMode = GetBool("FreeMode", false);
    }

    void OnCollisionEnter(Collision collision) {
        // See if we hit a platform
        if (collision.gameObject.tag == "Platform"|| collision.gameObject.tag == "Untagged") {
            // The box is detached from its parent on every such touch, even when the level is not
            // failed.
            transform.parent = null;
            // Failed!
            GameObject RuntimeData = GameObject.Find("_Main");
            if (!FreeMode && FailLevelOnTouch == true) {
                // With no "_Main" object the touch is ignored; if it exists it must carry
                // MissionControl.
                if (RuntimeData != null) {
                    MissionControl MC = RuntimeData.GetComponent<MissionControl>();
                    MC.FailLevel("Box hit the ground!");
                }
            }
        }
    }
}
