/*
 * On a collision involving an Enemy-tagged object, reports damage to the MissionControl on "_Main"
 * if any contact touches an Enemy-tagged collider.
 */
using UnityEngine;

public class EnemyDamage : MonoBehaviour
{
    public AudioClip Sound;
    void OnCollisionEnter(Collision collision)
    {
        if (this.gameObject.tag == "Enemy")
        {
            GameObject gameMain = GameObject.Find("_Main");
            MissionControl mc = gameMain.GetComponent<MissionControl>();

            int isEnemyHit=0;

            // Tags are read from each contact's own colliders, so a collider on an untagged child
            // does not count.
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                if (collision.contacts[i].thisCollider.tag == "Enemy" ||
                    collision.contacts[i].otherCollider.tag == "Enemy") isEnemyHit = 2;
                
            }

            if (isEnemyHit == 2)
            {
                // The damage is minus twice the relative speed, so a 5 unit/s impact passes -10.
                mc.HitEnemy(-collision.relativeVelocity.magnitude*2);

                Debug.Log("!!--Hit " + collision.impactForceSum + " :::: " + this.gameObject.name + "(" + this.gameObject.tag + ") to " + collision.gameObject.name + " (" + collision.gameObject.tag + ") " + collision.relativeVelocity.magnitude.ToString());
            }
        
        }
    }
}
