using UnityEngine;
using UnityStandIn;
using Xunit;

public class MissionTests
{
    [Fact]
    public void Job04_MissionStartLoadsSkyAndPrefs()
    {
        Stage.Reset();
        Stage.Level(new Vector3(0, 0, 0), 0, "Tile (1;a)");
        Host.RunFrames(1);

        Assert.Equal("skybox2", RenderSettings.skybox.name);
        Assert.Equal(1, PlayerPrefs.GetInt("SkyCounter"));
    }
}
