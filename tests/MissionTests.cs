using UnityEngine;
using UnityStandIn;
using Xunit;

public class MissionTests
{
    static MissionControl Mission()
    {
        Stage.Reset();
        MissionControl mc = Stage.Main();
        // Three fonts let the text style pick one by screen width: index 0 for a 600-wide screen
        // and index 2 for 1200 in the tests below.
        mc.GuiFontSize = new[] { new Font(), new Font(), new Font() };
        return mc;
    }

    static T Zone<T>(float z) where T : Component
    {
        // The zone is named after its script and placed at z on the axis the cars drive along; its
        // renderer shows whether the zone is currently shown.
        return Stage.Make(typeof(T).Name, new Vector3(0, 0, z), typeof(MeshRenderer), typeof(BoxCollider), typeof(T)).GetComponent<T>();
    }

    static TriggerEnter Park(float z)
    {
        TriggerEnter park = Zone<TriggerEnter>(z);
        Material m = (Material)Resources.Load("Skyboxes/skybox1");
        // Two separate copies of one material let Assert.Same tell which one the zone shows.
        // FramesInCorrectPosition is static and is cleared, so a count from an earlier test
        // doesn't carry in.
        park.RedMaterial = new Material(m);
        park.GreenMaterial = new Material(m);
        TriggerEnter.FramesInCorrectPosition = 0;
        return park;
    }

    static GameObject Car(string name)
    {
        return Stage.Make(name, new Vector3(0, 0, 0), typeof(BoxCollider), typeof(ObjectToMissionControl));
    }

    static void Drive(GameObject car, float step, int frames)
    {
        // Moves the car by step along z before each frame, so n frames move it n·step; for
        // example, 300 frames of 1 take it from 0 to the gate at 300.
        for (int i = 0; i < frames; i++)
        {
            car.transform.position += new Vector3(0, 0, step);
            Host.RunFrames(1);
        }
    }

    [Fact]
    public void MissionStartAppliesPrefsSkyAndFonts()
    {
        MissionControl mc = Mission();
        Light sun = Stage.Make("_Directional light", new Vector3(0, 0, 0), typeof(Light)).light;
        // Set before the first frame so that MissionControl reads them on start.
        PlayerPrefs.SetInt("LastMission", 3);
        PlayerPrefs.SetInt("LastLevel", 2);
        PlayerPrefs.SetInt("VersionType", 3);
        PlayerPrefs.SetInt("SoundActive", 0);
        PlayerPrefs.SetInt("SkyCounter", 4);
        Heyzap.HZInterstitialAd.Ready.Clear();
        Host.RunFrames(1);

        Assert.Equal(3, MissionControl.LastMission);
        Assert.Equal(2, MissionControl.LastLevel);
        Assert.Contains("post-level", Heyzap.HZInterstitialAd.Ready);
        Assert.Equal(0f, AudioListener.volume);
        // A SkyCounter of 4 is stepped to 5 and selects skybox3 with the fog, ambient and sun
        // values below; SoundActive 0 mutes the listener.
        Assert.Equal(5, PlayerPrefs.GetInt("SkyCounter"));
        Assert.Equal("skybox3", RenderSettings.skybox.name);
        Assert.Equal(0.0037f, RenderSettings.fogDensity);
        Assert.Equal(new Color(0.18039216f, 0.12941177f, 0.101960786f), RenderSettings.ambientLight);
        Assert.Equal(new Color(1f, 0.5411765f, 0.33333334f), sun.color);
        Assert.Equal(0.5f, sun.intensity);
        Assert.Same(mc.GuiFontSize[1], mc.BigTextStyle.font);
    }

    [Fact]
    public void DifficultyScalesDamageAndTimeAndVersionTypeFetchesTheAd()
    {
        // Expected damage factor and time limit for each difficulty d from 0 to 4; for example,
        // d=1 turns the time limit of 100 into 200 and the damage factor into 0.01. The same d is
        // used as VersionType, and only 0 and 2 leave the post-level ad unfetched.
        float[] damage = { 0.1f, 0.01f, 0.05f, 0.1f, 0.1f }, time = { 100, 200, 120, 100, 100 };
        for (int d = 0; d < 5; d++)
        {
            MissionControl mc = Mission();
            mc.TimeLimit = 100;
            PlayerPrefs.SetInt("Difficulity", d);
            PlayerPrefs.SetInt("VersionType", d);
            Heyzap.HZInterstitialAd.Ready.Clear();
            Host.RunFrames(1);

            Assert.Equal(damage[d], mc.DamageFactor, 4);
            Assert.Equal(time[d], mc.TimeLimit, 3);
            Assert.Equal(d != 0 && d != 2, Heyzap.HZInterstitialAd.Ready.Contains("post-level"));
        }
    }

    [Fact]
    public void SimulationModeAndFreeModes()
    {
        // Mode 2 is simulation: the description gets a prefix, damage is 10 and the checkpoint
        // stays shown in place. Modes 3 and 4 give Freedom mode, damage 0.05 and a hidden
        // checkpoint moved to (-1000,-1000,-1000).
        foreach (int mode in new[] { 2, 3, 4 })
        {
            MissionControl mc = Mission();
            AreaEnter cp = Zone<AreaEnter>(50);
            mc.Checkpoints = new[] { cp.gameObject };
            mc.MissionDescription = "Brief";
            mc.TimeLimit = 1;
            PlayerPrefs.SetInt("MissionMode", mode);
            Host.RunFrames(100);

            Assert.Equal(mode == 2 ? "Simulation mode:\nBrief" : "Freedom mode", mc.MissionDescription);
            Assert.Equal(mode == 2 ? 10f : 0.05f, mc.DamageFactor);
            Assert.Equal(mode == 2, cp.renderer.enabled);
            Assert.Equal(mode == 2 ? new Vector3(0, 0, 50) : new Vector3(-1000, -1000, -1000), cp.transform.position);
        }
    }

    [Fact]
    public void ForcedSkyTwentyClearsToFogAndFontsFollowScreenWidth()
    {
        MissionControl mc = Mission();
        // ForceSky 20 selects no skybox: the camera clears to the fog colour, fog density is 0.05
        // and SkyCounter is left unwritten.
        mc.ForceSky = 20;
        Host.SetScreen(600, 400);
        Host.RunFrames(1);

        Camera cam = GameObject.Find("_MainCamera").camera;
        Assert.Null(RenderSettings.skybox);
        Assert.Equal(CameraClearFlags.Color, cam.clearFlags);
        Assert.Equal(RenderSettings.fogColor, cam.backgroundColor);
        Assert.Equal(0.05f, RenderSettings.fogDensity);
        Assert.False(PlayerPrefs.HasKey("SkyCounter"));
        Assert.Same(mc.GuiFontSize[0], mc.BigTextStyle.font);

        mc = Mission();
        // A counter of 1001 is expected to wrap to 1, and the 1200-wide screen picks the largest
        // font.
        PlayerPrefs.SetInt("SkyCounter", 1001);
        Host.SetScreen(1200, 700);
        Host.RunFrames(1);

        Assert.Equal(1, PlayerPrefs.GetInt("SkyCounter"));
        Assert.Same(mc.GuiFontSize[2], mc.BigTextStyle.font);
    }

    [Fact]
    public void CheckpointRouteThroughGateAndParkingZone()
    {
        MissionControl mc = Mission();
        AreaEnter gate = Zone<AreaEnter>(300);
        // The gate is step 1 and needs no stop; the parking zone is step 2 and plays one sound
        // when it completes.
        gate.Step = 1;
        gate.Function = 1;
        gate.RequiresStop = false;
        gate.Text = "Park ahead";
        TriggerEnter park = Park(400);
        park.Step = 2;
        park.Text = "Done";
        park.Sound = new AudioClip();
        mc.Checkpoints = new[] { gate.gameObject, park.gameObject };
        GameObject hud = Stage.Make("_Target", new Vector3(0, 0, 0));
        GameObject car = Car("Collider Base");
        // After 13 frames the HUD object _Target is expected to be renamed 0;300, the x and z of
        // the gate, the first checkpoint; only the gate is shown, and the parking zone is red.
        Host.RunFrames(13);

        Assert.Equal("0;300", hud.name);
        Assert.True(gate.renderer.enabled);
        Assert.False(park.renderer.enabled);
        Assert.Same(park.RedMaterial, park.renderer.sharedMaterial);
        // The car reaches z=300 without a trigger event, so only the approach message appears.
        Drive(car, 1, 300);
        Assert.Equal("Approaching target", mc.MissionDescription);

        Host.TriggerEnter(gate.gameObject, car);
        // The description takes the form step/total, newline, then the zone's text; entering the
        // gate hides it and shows the next zone.
        Assert.Equal("1/2\nPark ahead", mc.MissionDescription);
        Assert.False(gate.renderer.enabled);
        Assert.True(park.renderer.enabled);
        // Takes the car to z=398, enters the parking zone, then moves it to z=400, the zone's
        // centre. Three still frames turn the zone green, but the status stays 0 until ten more
        // frames pass.
        Drive(car, 1, 98);
        Host.TriggerEnter(park.gameObject, car);
        Drive(car, 1, 2);
        Host.RunFrames(3);
        Assert.Same(park.GreenMaterial, park.renderer.sharedMaterial);
        Assert.Equal(0, mc.MissionStatus);

        Host.RunFrames(10);
        Assert.Equal("2/2\nDone", mc.MissionDescription);
        Assert.Equal(1, mc.MissionStatus);
        Assert.Single(Host.ClipsPlayed);
        Assert.False(park.renderer.enabled);
    }

    [Fact]
    public void OnCheckpointTakesOnlyTheNextOneStoppedWithPoints()
    {
        MissionControl mc = Mission();
        mc.MissionRequiredValue = 1;
        AreaEnter stop = Zone<AreaEnter>(100);
        stop.Step = 1;
        stop.Function = 1;
        stop.Text = "Stopped";
        AreaEnter finish = Zone<AreaEnter>(200);
        finish.Step = 2;
        finish.RequiresStop = false;
        AreaEnter wrong = Zone<AreaEnter>(200);
        wrong.Step = 2;
        wrong.Function = 3;
        wrong.RequiresStop = false;
        mc.Checkpoints = new[] { stop.gameObject, finish.gameObject };
        GameObject car = Car("Collider Base");
        Host.RunFrames(1);

        // Entering the step-2 finish before step 1 is ignored, so the description stays empty.
        Host.TriggerEnter(finish.gameObject, car);
        Assert.Equal("", mc.MissionDescription);
        // At z=95 the car enters the stop zone while moving and is told to stop. Standing after
        // driving on to z=115 is not accepted, while backing to z=105 and standing two frames
        // takes the checkpoint.
        Drive(car, 1, 95);
        Host.TriggerEnter(stop.gameObject, car);
        Assert.Equal("Stop", mc.MissionDescription);
        Assert.True(stop.renderer.enabled);
        Drive(car, 1, 20);
        Host.RunFrames(2);
        Assert.Equal("Stop", mc.MissionDescription);
        Drive(car, -1, 10);
        Host.RunFrames(2);
        Assert.Equal("1/2\nStopped", mc.MissionDescription);
        Assert.True(finish.renderer.enabled);

        // The finish needs MissionRequiredValue 1 and the car picked up nothing, so it reports
        // 0/1. A zone with Function 3 at the same step reports the wrong way, and 101 frames later
        // the status is 2.
        Host.TriggerEnter(finish.gameObject, car);
        Assert.Equal("You didn't pickup what is required: 0/1!", mc.MissionDescription);
        Host.TriggerEnter(wrong.gameObject, car);
        Assert.Equal("Wrong way", mc.MissionDescription);
        Host.RunFrames(101);
        Assert.Equal(2, mc.MissionStatus);
    }

    [Fact]
    public void ParkingZoneAsksToTurnAroundAndTurnsRedOnExit()
    {
        MissionControl mc = Mission();
        TriggerEnter park = Park(0);
        GameObject car = Stage.Make("MainBody", new Vector3(0, 0, 0), typeof(BoxCollider));
        // The car named MainBody faces 180°, which yields Turn around and red; turned to 10°, it
        // makes the zone green within two frames.
        car.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.RunFrames(1);

        Host.TriggerEnter(park.gameObject, car);
        Host.RunFrames(3);
        Assert.Equal("Turn around", mc.MissionDescription);
        Assert.Same(park.RedMaterial, park.renderer.sharedMaterial);
        car.transform.rotation = Quaternion.Euler(0, 10, 0);
        Host.RunFrames(2);
        Assert.Same(park.GreenMaterial, park.renderer.sharedMaterial);

        // Moves the car out before TriggerExit; leaving turns the zone red at once, with no frame
        // run.
        car.transform.position = new Vector3(0, 0, 5);
        Host.TriggerExit(park.gameObject, car);
        Assert.Same(park.RedMaterial, park.renderer.sharedMaterial);
    }

    [Fact]
    public void AreaEnterFinishPointAndEnemyOutsideFreeMode()
    {
        MissionControl mc = Mission();
        // With RequiresArrivalAtFinishPoint set, entering a default zone sets status 1 at once.
        mc.RequiresArrivalAtFinishPoint = 1;
        AreaEnter finish = Zone<AreaEnter>(0);
        GameObject car = Car("Collider Base");
        Host.RunFrames(1);
        Host.TriggerEnter(finish.gameObject, car);
        Assert.Equal(1, mc.MissionStatus);

        mc = Mission();
        AreaEnter guarded = Zone<AreaEnter>(0);
        Host.RunFrames(1);
        // FreeMode is set after the guarded zone's first frame and before the free zone's, and
        // each zone is expected to keep the mode that was in force when it started.
        PlayerPrefs.SetInt("FreeMode", 1);
        AreaEnter free = Zone<AreaEnter>(50);
        Host.RunFrames(1);
        GameObject enemy = Stage.Make("Van", new Vector3(0, 0, 0), typeof(BoxCollider));
        enemy.tag = "Enemy";
        // An Enemy-tagged car entering the free-mode zone changes nothing, while entering the
        // guarded zone fails the mission with the criminals message.
        Host.TriggerEnter(free.gameObject, enemy);
        Assert.Equal("", mc.MissionDescription);
        Host.TriggerEnter(guarded.gameObject, enemy);
        Assert.Equal("You didn't catch the criminals!", mc.MissionDescription);
    }
}
