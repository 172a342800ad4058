using UnityEngine;

/// <summary>
/// Holds only GameIdentification; no behaviour runs here.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public string GameIdentification = "Game";
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
