using SA1;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SmokeTests : World
{
    [Fact]
    public void LevelLoads()
    {
        Player player = PlayLevel();
        Assert.Equal("Level_1_1", SceneManager.GetActiveScene().name);
        Assert.NotNull(player);
    }
}
