/*
 * Trigger zone that reports arrivals to the MissionControl on the "_Main" object. A player
 * entering (tagged Player, or with a collider named "Collider Base") ends the mission when Step is
 * 0. Otherwise it reports a checkpoint with this zone's Step, Text, Function and RequiresStop. An
 * Enemy entering fails the level unless FreeMode was stored as 1 in PlayerPrefs.
 */
using UnityEngine;

public class AreaEnter : MonoBehaviour
{
    public bool RequiresStop = true;
    public int Step=0;
    public string Text = string.Empty;
    public int Function= 0;
    private bool FreeMode = false;

    void Start()
    {
        FreeMode = GetBool("FreeMode", false);
    }
    /// <summary>
    /// Any stored value other than 1, including a missing key read as 0, counts as false.
    /// </summary>
    private static bool GetBool(string name)
    {
        int v = PlayerPrefs.GetInt(name);
        if (v == 1) return true;
        return false;
    }
    /// <summary>
    /// Only a missing key falls back to defaultValue; a stored 0 still yields false.
    /// </summary>
    private static bool GetBool(string name, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return GetBool(name);
        }
        return defaultValue;
    }


    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Hit at "+other.tag+" "+other.name);
        if (other.name == "Collider Base" || other.tag=="Player")
        {
            if (Step == 0)
            {
                GameObject gameMain = GameObject.Find("_Main");
                MissionControl mc = gameMain.GetComponent<MissionControl>();
                
                Debug.Log(mc.name);
                mc.ArrivedAtFinishPoint();
            }
            else
            {
                GameObject gameMain = GameObject.Find("_Main");
                MissionControl mc = gameMain.GetComponent<MissionControl>();
                mc.OnCheckpoint(Step,Text,Function,RequiresStop);
            }
        }


        // This is tested separately from the player check, so a collider named "Collider Base" and
        // tagged Enemy would trigger both.
        if (other.tag == "Enemy")
        {
            if (FreeMode == false)
            {
                GameObject gameMain = GameObject.Find("_Main");
                MissionControl mc = gameMain.GetComponent<MissionControl>();
                Debug.Log("Enemy reached destination");
                mc.FailLevel("You didn't catch the criminals!");
            }
        }

    }

}
