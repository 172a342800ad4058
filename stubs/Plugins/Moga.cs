// Stand-in for the game controller device's Unity plug-in (not the vendor's code): there is no
// device. The manager component holds the button bindings; registration is only counted.
using UnityEngine;

public class Moga_ControllerManager : MonoBehaviour
{
    public KeyCode p1ButtonA, p1ButtonB, p1ButtonX, p1ButtonY;
}

public static class Moga_Input
{
    public static int Registrations;
    public static void RegisterMogaController() { Registrations++; }
}
