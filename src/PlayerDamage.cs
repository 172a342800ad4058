/*
 * Turns collisions on a Player-tagged object into damage: contact tags decide whether it counts as
 * a player impact (health loss, optional vibration) or an enemy hit. The vibration option is read
 * from PlayerPrefs once at Start.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour 
{
	public AudioClip Sound;
    private bool OptionVibrate;
    /// <summary>
    /// Only a stored value of exactly 1 reads as true; any other int reads as false.
    /// </summary>
    private static bool GetBool(string name)
    {
        int value = PlayerPrefs.GetInt(name);
        if (value == 1)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Falls back to defaultValue when the key was never saved, since GetInt alone cannot tell a
    /// missing key from a stored 0.
    /// </summary>
    private static bool GetBool(string name, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(name))
        {
            return GetBool(name);
        }
        else
        {
            return defaultValue;
        }
    }

	// Use this for initialization
	void Start () 
	{
        OptionVibrate = GetBool("OptionVibrate", false);
        Debug.Log("Player damage - Option vibrate: " + OptionVibrate);
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if (gameObject.tag == "Player")
		{
			GameObject g = GameObject.Find("_Main");
			MissionControl mcontrol = g.GetComponent<MissionControl>();
			
			int IsPlayer = 0;
			// Checks run in order per contact and later contacts overwrite earlier ones, so the
			// last matching tag wins; for contacts [Enemy, Player] the result is 1.
			for (int i = 0; i< collision.contacts.Length; i++)
			{
				if (collision.contacts[i].thisCollider.tag == "Player" || collision.contacts[i].otherCollider.tag == "Player")
				{
					IsPlayer = 1;
				}
				if (collision.contacts[i].thisCollider.tag == "Enemy" || collision.contacts[i].otherCollider.tag == "Enemy")
				{
					IsPlayer = 2;
				}
				if (collision.contacts[i].thisCollider.tag == "Respawn" || collision.contacts[i].otherCollider.tag == "Respawn")
				{
					IsPlayer = 0;
				}
			}
			if (IsPlayer == 1)
			{
				// Damage equals impact speed: a relative speed of 5 gives AddHealth(-5), while an
				// enemy hit gives HitEnemy(-30).
				mcontrol.AddHealth(-collision.relativeVelocity.magnitude);
                if (OptionVibrate)
                    Handheld.Vibrate();
			}
			else if (IsPlayer == 2)
			{
				mcontrol.HitEnemy(-collision.relativeVelocity.magnitude*6f);
			}
		}
	}
}
