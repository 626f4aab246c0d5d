/*
 * Checks that saved progress outlives a restart. It confirms the defaults on a fresh menu load,
 * then changes levels, keys, carrots and sound, and saves. After Restart and a reload, the new
 * SavingScript instance must hold those values.
 */
using UnityEngine;
using Xunit;

public class SavingTests : GameTest
{
    [Fact]
    public void ProgressSurvivesARestartOfTheProgram()
    {
        Load(Scenes.Menu);
        SavingScript first = SavingScript.instance;
        Assert.Equal(55, first.levelsState.Count);
        Assert.All(first.levelsState, state => Assert.Equal(0, state));
        Assert.Equal((1, 1), (first.soundON, first.musicON));

        first.levelsState[3] = 1;
        first.keys[3] = 2;
        first.keys[7] = 3;
        first.carrots = 42;
        first.soundON = 0;
        first.Save();
        Restart();
        Load(Scenes.Menu);

        SavingScript loaded = SavingScript.instance;
        Assert.NotSame(first, loaded);
        Assert.Equal(1, loaded.levelsState[3]);
        // sumOfKeys is expected to be 2 + 3 = 5 after loading.
        Assert.Equal((2, 3, 5), (loaded.keys[3], loaded.keys[7], loaded.sumOfKeys));
        Assert.Equal(42, loaded.carrots);
        Assert.Equal((0, 1), (loaded.soundON, loaded.musicON));
    }
}
