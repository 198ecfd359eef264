/*
 * Runs the game from its menu, loads GameScene, and checks that no script threw.
 */
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void BothScenesStartAndRunFramesWithoutScriptErrors()
    {
        Do("run 1", "load GameScene", "run 2");
        Assert.Equal("GameScene", Engine.ActiveScene);
        NoScriptErrors();
    }
}
