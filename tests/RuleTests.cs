// The rules and edge cases under play, grouped by script.
using System.Linq;
using UnityEngine;
using Xunit;

public class BeerRuleTests : Bar
{
    [Fact]
    public void AWrongDrinkShowsTheWrongSpriteAndAHeldDrinkBlocksAnotherPull()
    {
        var ordered = OrderedTap(P1);
        var wrong = Scenes.Taps.First(t => t != ordered);
        Pull(P1, wrong);
        Assert.Null(P1.GetComponent<PlayerBeerManager>().CurrentBeer);
        // A wrong pull leaves the hands empty and shows index 1, the wrong sign, which must be
        // gone 65 frames later.
        Assert.True(Scenes.Shown[wrong][1].gameObject.activeSelf);
        Hold(65);
        Assert.False(Scenes.Shown[wrong][1].gameObject.activeSelf);
        Pull(P1, ordered);
        // While the ordered drink is held, a second pull neither swaps the drink nor shows the
        // wrong sign.
        Pull(P1, wrong);
        Assert.Same(ordered.GetComponent<BeerData>(), P1.GetComponent<PlayerBeerManager>().CurrentBeer);
        Assert.False(Scenes.Shown[wrong][1].gameObject.activeSelf);
    }

    [Fact]
    public void ArrivingAtTheGoalWithNoDrinkTurnsItRedForOneSecond()
    {
        WalkTo(P1, -20);
        Press(KeyCode.S);
        Assert.Equal(Color.red, Scenes.GoalZone.GetComponent<SpriteRenderer>().color);
        Assert.Contains("wrong", Host.Heard);
        Assert.Equal(0, Alpha(Scenes.RoundPanel));
        Hold(55);
        // The goal is still red 57 frames after the key went down, since Press runs 2 frames, and
        // must be white by 67.
        Assert.Equal(Color.red, Scenes.GoalZone.GetComponent<SpriteRenderer>().color);
        Hold(10);
        Assert.Equal(Color.white, Scenes.GoalZone.GetComponent<SpriteRenderer>().color);
    }
}

public class GameManagerRuleTests : Bar
{
    [Fact]
    public void ATieGoesToPlayerTwoAndEscapeDoesNotPauseOverTheWinnerPanel()
    {
        // With two rounds, one won by each player, the score ties 1 to 1, and the winner panel
        // must name player 2.
        GameManager.instance.NumRounds = 2;
        Deliver(P1);
        Hold(160);
        Deliver(P2);
        Assert.Equal(new[] { "player 2 wins", "player 1 loses" }, Scenes.Shown[Scenes.WinnerPanel].Select(c => ((UnityEngine.UI.Image)c).sprite.name));
        Assert.True(GameManager.instance.OnWinPanel);
        Press(KeyCode.Escape);
        // Escape over the winner panel must neither open the pause panel nor change the cursor.
        Assert.Equal(0, Alpha(Scenes.PausePanel));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}

public class PlayerRuleTests : Bar
{
    [Fact]
    public void ADeadPlayerIsNotKilledAgain()
    {
        FallIntoThePit();
        Hold(5);
        Host.Heard.Clear();
        // Killing a player who is already dead must play no sound and must still let the respawn
        // come within 60 frames.
        P1.GetComponent<PlayerDead>().OnDead();
        Assert.Empty(Host.Heard);
        Assert.True(Until(() => !Dead(P1), 60));
    }

    [Fact]
    public void AJumpPressedJustBeforeLandingIsTaken()
    {
        Press(KeyCode.W);
        // Waits until player 1 is falling and below y 1.3, then presses jump before landing. The
        // early press must still give a second jump.
        Until(() => P1.GetComponent<Rigidbody2D>().velocity.y < 0 && Y(P1) < 1.3f, 120);
        Press(KeyCode.W);
        Assert.True(Until(() => Y(P1) > 2, 60));
        Assert.Equal(2, Host.Heard.Count(c => c == "jump"));
    }

    [Fact]
    public void AJumpJustAfterLeavingALedgeIsTaken()
    {
        WalkTo(P1, 6.7f);
        Until(() => Y(Scenes.VerticalPlatform) < -0.5f, 300);
        Until(() => X(P1) > 7.45f, 30, KeyCode.D);
        // With the lift low, three more frames past x 7.45 take the player off the ledge before
        // jump is pressed.
        Hold(3, KeyCode.D);
        Press(KeyCode.W);
        Assert.Contains("jump", Host.Heard);
        Assert.True(Until(() => Y(P1) > 2, 60));
    }

    [Fact]
    public void NoJumpOnTheSteepSlope()
    {
        // Walking left from x -21.6 puts the player on the steep slope, where jump must make no
        // sound and no climb above y 1.5.
        WalkTo(P1, -21.6f);
        Hold(20, KeyCode.A);
        Press(KeyCode.W);
        Hold(20);
        Assert.DoesNotContain("jump", Host.Heard);
        Assert.True(Y(P1) < 1.5f);
    }
}

public class IceRuleTests : Bar
{
    public IceRuleTests()
    {
        // Every ice test starts with player 1 over the pit and walked onto the ice at x 13.
        JumpThePit();
        WalkTo(P1, 13);
    }

    [Fact]
    public void CrouchingOnTheCoasterEndsTheSlide()
    {
        Until(() => X(P1) > 16.5f, 120);
        Press(KeyCode.S);
        Hold(30);
        float x = X(P1);
        Hold(30);
        // Crouching past x 16.5 must stop the slide completely while leaving movement enabled.
        Assert.Equal(x, X(P1));
        Assert.True(P1.GetComponent<PlayerMovement>().enabled);
    }

    [Fact]
    public void SlidingOffTheCoasterGivesControlBackAfterTheRecoveryTime()
    {
        Until(() => X(P1) > 18.5f, 120);
        float x = X(P1);
        Hold(50);
        // Past x 18.5, the player must slide on 1 to 2.8 units in 50 frames without control, then
        // get control back within 20 frames.
        Assert.InRange(X(P1) - x, 1, 2.8f);
        Assert.Equal("Ice", Anim(P1));
        Assert.True(Until(() => P1.GetComponent<PlayerMovement>().enabled, 20));
        Assert.NotEqual("Ice", Anim(P1));
    }
}
