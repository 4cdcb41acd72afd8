// What the players do, played through the example's scenes: menu, moving, drinks, rounds, hazards and pause.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Bar
{
    /// <summary>
    /// Starts at scene 0 rather than scene 1, the Bar constructor's default, so the Play click can
    /// be seen to load the scene named Bar.
    /// </summary>
    public MenuTests() : base(0) { }

    [Fact]
    public void StartAnimatesTheMenuPlayOpensTheBarQuitEnds()
    {
        Assert.True(Scenes.Click("Start"));
        Host.Frame();
        Assert.Equal("Start", Scenes.Menu.GetComponent<Animator>().stateName);
        Assert.True(Scenes.Click("Quit"));
        Assert.True(Host.Quitted);
        // The test expects play to go on after Quit, so the same menu still answers the Play
        // click.
        Scenes.Click("Play");
        Host.Frame();
        Assert.Equal("Bar", SceneManager.GetActiveScene().name);
    }
}

public class GameplayTests : Bar
{
    private static readonly string[] names = { "Rubia", "Tostada", "Negra" };

    [Fact]
    public void EachPlayerIsGivenAnOrder()
    {
        foreach (var order in Scenes.Orders)
            Assert.Contains(names, n => order.text == "ORDERED BEER: \n" + n);
    }

    [Fact]
    public void WalkingMovesAndFacesTheWayWalked()
    {
        float x = X(P1);
        Hold(30, KeyCode.D);
        Assert.True(X(P1) > x + 2);
        Assert.False(P1.GetComponent<SpriteRenderer>().flipX);
        Hold(10, KeyCode.A);
        Assert.True(P1.GetComponent<SpriteRenderer>().flipX);
        // The arrow keys drive player 2, as the key choice in WalkTo shows. Holding left for 10
        // frames must take it past x -15.5.
        Hold(10, KeyCode.LeftArrow);
        Assert.True(X(P2) < -15.5f);
    }

    [Fact]
    public void HoldingDownCrouches()
    {
        Hold(5, KeyCode.S);
        Assert.Equal("Crouch", Anim(P1));
        Assert.Contains("crouch", Host.Heard);
        Hold(2);
        Assert.NotEqual("Crouch", Anim(P1));
    }

    [Fact]
    public void SingleJumpRisesAndLands()
    {
        Press(KeyCode.W);
        Assert.True(Until(() => Y(P1) > 2.5f, 40));
        // 0.81 sits just above 0.8, the standing height that the respawn test expects, so this
        // waits for the landing.
        Assert.True(Until(() => Y(P1) < 0.81f, 120));
        // The Bar constructor cleared Heard, so the jump must give exactly these two sounds, in
        // this order.
        Assert.Equal(new[] { "jump", "land" }, Host.Heard);
    }

    [Fact]
    public void HoldingTheJumpKeyJumpsHigherThanATap()
    {
        // Holds the jump key for the given frames, then keeps the highest y seen. Because the
        // condition always returns false, Until watches all 90 frames with no key held.
        float Peak(int frames)
        {
            Hold(frames, KeyCode.UpArrow);
            float top = Y(P2);
            Until(() => { top = System.Math.Max(top, Y(P2)); return false; }, 90);
            return top;
        }
        // The tap is measured first, and its 90-frame watch must let player 2 land before the held
        // jump starts.
        float tap = Peak(1), held = Peak(12);
        Assert.True(tap > 0.82f);
        Assert.True(held > tap + 1, $"tap {tap}, held {held}");
    }

    [Fact]
    public void WalkingUpTheSlopeAndStandingStillOnIt()
    {
        WalkTo(P1, -3);
        Assert.True(Y(P1) > 1.5f);
        Hold(10);
        var standing = P1.transform.position;
        Hold(60);
        // Exact equality means the player must not creep down the slope at all after settling for
        // 10 frames. The stub's friction rule gives this by lifting a resting body straight up and
        // zeroing its velocity.
        Assert.Equal(standing, P1.transform.position);
    }

    [Fact]
    public void IceSlidesThePlayerOn()
    {
        JumpThePit();
        WalkTo(P1, 13);
        Assert.Equal("Ice", Anim(P1));
        Hold(30);
        Assert.True(X(P1) > 14.5f);
    }

    [Fact]
    public void PullingTheOrderedDrinkCarriesIt()
    {
        var tap = OrderedTap(P1);
        Pull(P1, tap);
        Assert.Same(tap.GetComponent<BeerData>(), P1.GetComponent<PlayerBeerManager>().CurrentBeer);
        // Index 0 of what a tap shows is the sign of a right pull. BeerRuleTests reads index 1 for
        // a wrong pull.
        Assert.True(Scenes.Shown[tap][0].gameObject.activeSelf);
        Assert.Contains("pour", Host.Heard);
    }

    [Fact]
    public void DeliveringCompletesTheRoundWithItsPanelAndNewOrders()
    {
        // Blanking player 2's order makes the StartsWith check below prove that a new order was
        // written.
        Scenes.Orders[1].text = "";
        Deliver(P1);
        Assert.StartsWith("ORDERED BEER: ", Scenes.Orders[1].text);
        Assert.Contains("correct", Host.Heard);
        Assert.Equal(1, Alpha(Scenes.RoundPanel));
        Assert.Equal("END ORDER 1", Scenes.Shown[Scenes.RoundPanel].OfType<TMPro.TextMeshProUGUI>().Single().text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("ok", Scenes.Checks[0][0].sprite.name);
        Assert.Equal("wrong", Scenes.Checks[1][0].sprite.name);
        Assert.Null(P1.GetComponent<PlayerBeerManager>().CurrentBeer);
        Assert.Equal(-17, X(P1));
        Hold(160);
        // The time scale is 0 while the panel shows, so a panel that closes within 160 frames
        // cannot be waiting on scaled time.
        Assert.Equal(0, Alpha(Scenes.RoundPanel));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheThirdRoundEndsTheGameWithTheWinnerPanel()
    {
        // Player 1 takes rounds one and three and player 2 takes round two, so player 1 wins 2 to
        // 1. Each Hold(160) lets the round panel close, as in the test above.
        foreach (var p in new[] { P1, P2, P1 }) { Deliver(p); Hold(160); }
        Assert.Equal(1, Alpha(Scenes.WinnerPanel));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "player 1 wins", "player 2 loses" }, Scenes.Shown[Scenes.WinnerPanel].Select(c => ((UnityEngine.UI.Image)c).sprite.name));
        Assert.Equal(new[] { "ok", "wrong", "ok" }, Scenes.Checks[0].Select(c => c.sprite.name));
        Assert.Equal(new[] { "wrong", "ok", "wrong" }, Scenes.Checks[1].Select(c => c.sprite.name));
    }

    [Fact]
    public void TheSpikedOliveKills()
    {
        JumpThePit();
        Assert.True(Until(() => Dead(P1), 600, KeyCode.D));
        Assert.Equal("Dead", Anim(P1));
        Assert.InRange(X(P1), 22, 25);
    }
}

public class HazardTests : Bar
{
    [Fact]
    public void ThePatrollingOliveKills()
    {
        JumpThePit();
        Until(() => X(P1) > 22.3f, 600, KeyCode.D);
        // The jump is timed to a set hazard state: the spike back at local x 0 and the patrolling
        // olive past x 30.
        Until(() => Scenes.Spike.localPosition.x == 0 && X(Scenes.PatrolOlive) > 30, 300);
        Hold(1, KeyCode.D, KeyCode.W);
        Assert.True(Until(() => Dead(P1), 300, KeyCode.D));
        Assert.InRange(X(P1), 26.5f, 33);
    }

    [Fact]
    public void FallingIntoThePitKillsAndTheDeathAnimationRespawns()
    {
        Assert.True(FallIntoThePit());
        Assert.Contains("dead", Host.Heard);
        Assert.True(Until(() => !Dead(P1), 70));
        Assert.Equal(new Vector3(-17, 0.8f), P1.transform.position);
        Assert.Equal("Idle", Anim(P1));
        Assert.True(P1.GetComponent<PlayerMovement>().enabled);
    }

    [Fact]
    public void PlatformsCarryThePlayer()
    {
        WalkTo(P1, 6.7f);
        // The player is walked on only once the lift is below y -0.5, and must then be carried
        // above y 2.5.
        Until(() => Y(Scenes.VerticalPlatform) < -0.5f, 300);
        Hold(8, KeyCode.D);
        Assert.True(Until(() => Y(P1) > 2.5f, 200));
        // Riding makes the player a child of the platform. SetParent keeps the world position, so
        // the change itself does not move the player.
        Assert.Same(Scenes.VerticalPlatform.transform, P1.transform.parent);
        Assert.False(Dead(P1));
    }

    [Fact]
    public void TheHorizontalPlatformCarriesThePlayer()
    {
        WalkTo(P1, 0.5f);
        Until(() => X(Scenes.HorizontalPlatform) == 2.4f, 300);
        WalkTo(P1, 2);
        float x = X(P1);
        Hold(40);
        Assert.Same(Scenes.HorizontalPlatform.transform, P1.transform.parent);
        Assert.True(X(P1) > x + 0.9f);
    }
}

public class PauseTests : Bar
{
    [Fact]
    public void EscapePausesAndTheButtonResumes()
    {
        Press(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Alpha(Scenes.PausePanel));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Scenes.Click("Resume"));
        Hold(30);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Alpha(Scenes.PausePanel));
        Press(KeyCode.Escape);
        // Two presses pause and then resume, so Escape toggles. After resuming, the cursor goes
        // back to Confined.
        Press(KeyCode.Escape);
        Hold(30);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
    }

    [Fact]
    public void PlayAgainStartsTheBarAfresh()
    {
        var manager = GameManager.instance;
        for (int i = 0; i < 3; i++) { Deliver(P1); Hold(160); }
        Assert.True(Scenes.Click("Play again"));
        Host.Run(2);
        Assert.True(GameManager.instance);
        // Play again must build a new GameManager rather than keep the old one, and the round
        // count must start over at 1.
        Assert.NotSame(manager, GameManager.instance);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Alpha(Scenes.WinnerPanel));
        Deliver(P1);
        Assert.Equal("END ORDER 1", Scenes.Shown[Scenes.RoundPanel].OfType<TMPro.TextMeshProUGUI>().Single().text);
    }
}
