// Small working replacement for the standard touch joystick (not its code): the finger is down
// while a current touch lies in the joystick's screen zone (pixels, origin bottom left).
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Rect Zone;

    public bool IsFingerDown()
    {
        foreach (Touch t in Input.touches)
            if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled && Zone.Contains(t.position)) return true;
        return false;
    }
}
