// Issue 25: the pointer on a canvas that lies straight under the root canvas.
using Xunit;

public class Issue25Tests : GameTest
{
    public Issue25Tests() : base("GameScene") => Do("run 0.5");

    [Fact]
    public void ThePointerOnACanvasUnderTheRootCanvasThrowsNothing()
    {
        // The HUD canvas's parent is the root canvas, which has no parent.
        Do("hover PlayerHud", "leave PlayerHud", "hover MaxHp");
        // The hover set the HUD cursor.
        Assert.True(Printed("Cursor: CursorHud"));
        NoScriptErrors();
    }
}
