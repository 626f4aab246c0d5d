/*
 * Walks from the launch scene to the menu, through the map, and into level 1. It checks the marker
 * and stage number on the way. Once the level is running, it checks that the player has moved,
 * that the HUD is shown and that the start prompt is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FromLaunchThroughTheMapIntoARunningLevel()
    {
        Load(Scenes.Launch);
        Host.Wait(1);
        Assert.Equal(Scenes.Menu, SceneManager.GetActiveScene().buildIndex);

        Click("PlayButton");
        Host.Wait(1);
        // Only x and y are compared, so the marker may differ from the level icon in depth.
        Assert.Equal((Vector2)Named("Level1").transform.position, (Vector2)Named("Marker").transform.position);
        Assert.Equal("Number1", Named("StageNumber").GetComponent<SpriteRenderer>().sprite.name);

        Click("StartLevelButton");
        Assert.Equal(Scenes.Level1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, SavingScript.instance.lastCompletedStage);
        float startX = Named("Player").transform.position.x;

        Tap();
        Host.Wait(2);
        Vector3 player = Named("Player").transform.position;
        // Two seconds after the tap the player should have run between 100 and 140 units along x
        // while staying at height 8.
        Assert.InRange(player.x - startX, 100, 140);
        Assert.Equal(8, player.y, 1);
        Assert.True(Shown("PauseButton") && Shown("CarrotCounter") && Shown("KeysCounter"));
        Assert.False(Shown("TapToStartText"));
    }
}
