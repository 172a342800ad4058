using System;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// Counts OnMouseDown messages, so a test can tell which object a touch reached.
/// </summary>
public class Clicks : MonoBehaviour
{
    public int Count;
    void OnMouseDown() { Count++; }
}

public class EffectTests
{
    /// <summary>
    /// Builds one touch at a screen position in the given phase, for Host.SetTouches.
    /// </summary>
    static Touch At(float x, float y, TouchPhase phase) { return new Touch { position = new Vector2(x, y), phase = phase }; }

    [Fact]
    public void MyPlatformMovesAlongMinusX()
    {
        Stage.Reset();
        Transform platform = Stage.Make("Platform", new Vector3(5, 1, 2), typeof(MyPlatform)).transform;
        Host.RunFrames(10);

        // Expects a total move of 0.2 along minus x in ten frames, from x=5 to 4.8, with y and z
        // unchanged.
        Assert.Equal(new Vector3(4.8f, 1, 2), platform.position);
    }

    [Fact]
    public void LevelOfDetailHidesFarMeshesEvery50Frames()
    {
        Stage.Reset();
        MissionControl mc = Stage.Make("_Main", new Vector3(0, 0, 0), typeof(MissionControl)).GetComponent<MissionControl>();
        GameObject house = Stage.Make("House", new Vector3(0, 0, 0), typeof(MeshFilter), typeof(LevelOfDetail));
        GameObject roof = Stage.Child(house, "Roof", new Vector3(0, 5, 0), typeof(MeshFilter));
        Mesh mesh = house.GetComponent<MeshFilter>().mesh = new Mesh(), roofMesh = roof.GetComponent<MeshFilter>().mesh = new Mesh();
        // The player is about 106.3 units from the house here (square root of 70² + 80²) and about
        // 99 at (70,0,70) below; the test expects the first distance to hide the meshes and the
        // second to bring them back.
        mc.PlayerPos = new Vector3(70, 0, 80);

        int frames = 0;
        while (house.GetComponent<MeshFilter>().mesh != null && frames++ < 50) Host.RunFrames(1);
        Assert.InRange(frames, 1, 50);
        // Hiding also reaches the child roof's mesh.
        Assert.Null(roof.GetComponent<MeshFilter>().mesh);
        mc.PlayerPos = new Vector3(70, 0, 70);
        // After the hide, 49 more frames must leave the mesh cleared and the 50th must put back
        // the same Mesh objects, so the distance check runs once every 50 frames.
        Host.RunFrames(49);
        Assert.Null(house.GetComponent<MeshFilter>().mesh);
        Host.RunFrames(1);
        Assert.Same(mesh, house.GetComponent<MeshFilter>().mesh);
        Assert.Same(roofMesh, roof.GetComponent<MeshFilter>().mesh);
    }

    [Fact]
    public void RotationLightPulsesWhileVisibleAndHToggles()
    {
        Stage.Reset();
        RotationLight light = Stage.Make("Light", new Vector3(0, 0, 0), typeof(MeshRenderer), typeof(RotationLight)).GetComponent<RotationLight>();
        light.minsize = 0.5f;
        float lo = 9, hi = 0;
        // Samples the x scale each frame for 40 frames; with minsize 0.5 the pulse is expected to
        // span about 0.5 to 1.
        for (int i = 0; i < 40; i++)
        {
            Host.RunFrames(1);
            lo = Math.Min(lo, light.transform.localScale.x);
            hi = Math.Max(hi, light.transform.localScale.x);
        }
        Assert.InRange(lo, 0.45f, 0.5f);
        Assert.InRange(hi, 1f, 1.05f);

        // One H press should hide the renderer and freeze the scale; a second should show it and
        // let the scale change again.
        Host.PressKey(KeyCode.H);
        Host.RunFrames(1);
        Vector3 scale = light.transform.localScale;
        Host.RunFrames(5);
        Assert.False(light.renderer.enabled);
        Assert.Equal(scale, light.transform.localScale);
        Host.PressKey(KeyCode.H);
        Host.RunFrames(1);
        Assert.True(light.renderer.enabled);
        Assert.NotEqual(scale, light.transform.localScale);
    }

    [Fact]
    public void SireneButtonTogglesSirenAndLights()
    {
        Stage.Reset();
        GameObject car = Stage.Make("Car", new Vector3(0, 0, 0), typeof(SireneSound));
        AudioSource siren = car.GetComponent<SireneSound>().sirenesound = car.AddComponent<AudioSource>();
        // The child named RotationLight is the lamp the siren switches, and it starts disabled;
        // Body is a second renderer that must stay on.
        Renderer lamp = Stage.Child(car, "RotationLight", new Vector3(0, 1, 0), typeof(MeshRenderer)).renderer;
        Renderer body = Stage.Child(car, "Body", new Vector3(0, 0, 0), typeof(MeshRenderer)).renderer;
        lamp.enabled = false;
        Host.RunFrames(1);
        // The button is made after the first frame; its zone spans x 700 to 800 and y 0 to 100, so
        // touches at (750,50) fall inside it.
        Stage.Make("_SireneButton", new Vector3(0, 0, 0), typeof(Joystick)).GetComponent<Joystick>().Zone = new Rect(700, 0, 100, 100);
        Host.RunFrames(10);

        Host.SetTouches(At(750, 50, TouchPhase.Began));
        Host.RunFrames(1);
        Assert.True(siren.isPlaying && siren.loop && lamp.enabled);
        // A Stationary touch must not toggle anything; only the next Began touch switches siren
        // and lamp off.
        Host.SetTouches(At(750, 50, TouchPhase.Stationary));
        Host.RunFrames(2);
        Assert.True(siren.isPlaying);
        Host.SetTouches(At(750, 50, TouchPhase.Began));
        Host.RunFrames(1);
        Assert.False(siren.isPlaying || lamp.enabled);
        // H turns the siren back on while the lamp stays off and Body stays enabled.
        Host.PressKey(KeyCode.H);
        Host.RunFrames(1);
        Assert.True(siren.isPlaying && body.enabled);
        Assert.False(lamp.enabled);
    }

    [Fact]
    public void TouchOnObjectTintsItAndSendsMouseDownOncePer50ms()
    {
        Stage.Reset();
        // Clears the static time of the last touch, so a touch from an earlier test can't fall
        // inside the 50 ms window.
        TouchControl.LastTouch = DateTime.MinValue;
        Stage.Make("Camera", new Vector3(0, 0, -10), typeof(Camera)).tag = "MainCamera";
        GameObject box = Stage.Make("Box", new Vector3(0, 0, 0), typeof(BoxCollider), typeof(MeshRenderer), typeof(TouchControl), typeof(Clicks));
        // The material is loaded only so its colour can be set to black here and checked for white
        // after the touch.
        box.renderer.material = (Material)Resources.Load("Skyboxes/skybox1");
        box.renderer.material.color = new Color(0, 0, 0);
        Clicks wall = Stage.Make("Wall", new Vector3(4.8f, 0, 0), typeof(BoxCollider), typeof(Clicks)).GetComponent<Clicks>();

        // A Stationary touch over the box and a Began touch further right must leave both counters
        // at zero.
        Host.SetTouches(At(400, 240, TouchPhase.Stationary), At(600, 240, TouchPhase.Began));
        Host.RunFrames(1);
        Assert.Equal(0, box.GetComponent<Clicks>().Count + wall.Count);
        Host.SetTouches(At(400, 240, TouchPhase.Began));
        Host.RunFrames(1);
        // The second Began touch comes within 50 ms of the first, so the count stays at one; the
        // first one tinted the box white.
        Host.SetTouches(At(400, 240, TouchPhase.Began));
        Host.RunFrames(1);
        Assert.Equal(1, box.GetComponent<Clicks>().Count);
        Assert.Equal(Color.white, box.renderer.material.color);
        // Waits past 50 ms, so the next Began touch counts again.
        Thread.Sleep(60);
        Host.SetTouches(At(400, 240, TouchPhase.Began));
        Host.RunFrames(1);
        Assert.Equal(2, box.GetComponent<Clicks>().Count);
    }

    [Fact]
    public void MogaPelroraRegistersWithTheManager()
    {
        Stage.Reset();
        // Registrations is static and shared across tests, so the test compares against the value
        // read here rather than zero.
        int registrations = Moga_Input.Registrations;
        // Without a MogaControllerManager object a pad must not register; with one, creating a pad
        // adds exactly one registration.
        Stage.Make("Pad", new Vector3(0, 0, 0), typeof(MogaPelrora));
        Host.RunFrames(1);
        Assert.Equal(registrations, Moga_Input.Registrations);

        Stage.Reset();
        Stage.Make("MogaControllerManager", new Vector3(0, 0, 0), typeof(Moga_ControllerManager));
        Stage.Make("Pad", new Vector3(0, 0, 0), typeof(MogaPelrora));
        Host.RunFrames(1);
        Assert.Equal(registrations + 1, Moga_Input.Registrations);
    }

    static Terrain Ground(int width, int height)
    {
        // Terrain origin at (100,10,0), with heightmap samples 10 units apart in x and z and 600
        // units of height.
        Terrain terrain = Stage.Make("Terrain", new Vector3(100, 10, 0), typeof(Terrain)).GetComponent<Terrain>();
        terrain.terrainData = new TerrainData { heightmapWidth = width, heightmapHeight = height, heightmapScale = new Vector3(10, 600, 10) };
        return terrain;
    }

    static float[,] Flatten(Terrain terrain, float y, float corner, float size, int rows, int columns)
    {
        // Every sample starts at 0.5, so Expect can tell written samples (0.1) from untouched
        // ones.
        float[,] heights = new float[rows, columns];
        for (int j = 0; j < rows; j++) for (int i = 0; i < columns; i++) heights[j, i] = 0.5f;
        Vector2 uv = new Vector2(0, 0);
        // The triangle has its right angle at (corner, corner) relative to the terrain and legs of
        // length size along z and x, all at height y; the PolySimple is built from zeros only so
        // Flatten can be called.
        new PolySimple(0, new Vector3(), new Vector3(), new Vector3(), new Vector3(), uv, uv, uv, uv, 0, 0, 0, 0, 0).Flatten(
            new Vector3(100 + corner, y, corner), new Vector3(100 + corner, y, corner + size), new Vector3(100 + corner + size, y, corner), terrain, heights);
        return heights;
    }

    static void Expect(float[,] heights, Func<int, int, bool> raised)
    {
        // Checks every sample to four decimals: 0.1 where raised(column i, row j) holds, else 0.5.
        for (int j = 0; j < heights.GetLength(0); j++)
            for (int i = 0; i < heights.GetLength(1); i++)
                Assert.Equal(raised(i, j) ? 0.1f : 0.5f, heights[j, i], 4);
    }

    [Fact]
    public void FlattenWritesRoadHeightUnderTheTriangle()
    {
        Stage.Reset();
        // Samples sit at local x=10i, z=10j. The hypotenuse runs from (-3,47) to (47,-3), that is
        // x+z=44, so 10(i+j)<=44 gives i+j<=4: (4,0) at 40 is inside, (4,1) at 50 is outside.
        Expect(Flatten(Ground(5, 4), 70.45f, -3, 50, 4, 5), (i, j) => i + j <= 4);
    }

    [Fact]
    public void FlattenSkipsSamplesOutsideTheMapAndLowRoads()
    {
        Stage.Reset();
        // Corner -13 and size 70 give the same hypotenuse x+z=44. Sample (2,2) at 40 lies under
        // the triangle but past the 2x2 heightmap, so only i<2 and j<2 are written. The second
        // call puts the road at 10.47, just above the terrain base at 10, and expects nothing
        // written.
        Expect(Flatten(Ground(2, 2), 70.45f, -13, 70, 3, 3), (i, j) => i < 2 && j < 2);
        Expect(Flatten(Ground(5, 4), 10.47f, -3, 50, 4, 5), (i, j) => false);
    }

    [Fact]
    public void CubicEvaluatesThePolynomial()
    {
        // Coefficients are read as ascending powers: 1 + 2·2 + 3·4 + 4·8 = 49.
        Assert.Equal(49f, new Cubic(1, 2, 3, 4).eval(2));
    }
}
