// Drives the example's scenes as a player would: keys held for frames, clicks, and what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Bar
{
    protected Bar(int scene = 1)
    {
        Scenes.Register();
        Input.Hold();
        Time.timeScale = 1;
        SceneManager.Start(scene);
        Host.Run(2);
        Host.Heard.Clear();
    }

    protected static GameObject P1 => Scenes.Player1;
    protected static GameObject P2 => Scenes.Player2;
    protected static float X(GameObject p) => p.transform.position.x;
    protected static float Y(GameObject p) => p.transform.position.y;
    protected static bool Dead(GameObject p) => p.GetComponent<PlayerDead>().IsDead;
    protected static string Anim(GameObject p) => p.GetComponent<Animator>().stateName;
    protected static float Alpha(GameObject panel) => panel.GetComponent<CanvasGroup>().alpha;

    protected static void Hold(int frames, params KeyCode[] keys)
    {
        Input.Hold(keys);
        Host.Run(frames);
        Input.Hold();
    }

    protected static void Press(KeyCode key) { Hold(1, key); Host.Frame(); }

    /// <summary>Holds the keys until the condition holds, for at most max frames.</summary>
    protected static bool Until(Func<bool> done, int max, params KeyCode[] keys)
    {
        Input.Hold(keys);
        for (int i = 0; i < max && !done(); i++) Host.Frame();
        Input.Hold();
        return done();
    }

    protected static void WalkTo(GameObject p, float x)
    {
        bool right = X(p) < x, one = p == P1;
        Until(() => right ? X(p) >= x : X(p) <= x, 900, one ? (right ? KeyCode.D : KeyCode.A) : (right ? KeyCode.RightArrow : KeyCode.LeftArrow));
        Host.Frame();
    }

    /// <summary>Player 1 jumps the lift's pit from its near edge.</summary>
    protected static void JumpThePit()
    {
        WalkTo(P1, 6.2f);
        Hold(1, KeyCode.D, KeyCode.W);
    }

    /// <summary>Player 1 walks into the lift's pit while the lift is up; true once dead.</summary>
    protected static bool FallIntoThePit()
    {
        WalkTo(P1, 6.7f);
        Until(() => Y(Scenes.VerticalPlatform) > 1.5f, 300);
        return Until(() => Dead(P1), 300, KeyCode.D);
    }

    protected static GameObject OrderedTap(GameObject p) =>
        Scenes.Taps.First(t => Scenes.Orders[p == P1 ? 0 : 1].text.EndsWith(t.GetComponent<BeerData>().BeerSO.BeerName));

    protected static void Pull(GameObject p, GameObject tap)
    {
        WalkTo(p, tap.transform.position.x);
        Press(p == P1 ? KeyCode.S : KeyCode.DownArrow);
    }

    /// <summary>Pulls the ordered drink and delivers it at the goal.</summary>
    protected static void Deliver(GameObject p)
    {
        Pull(p, OrderedTap(p));
        WalkTo(p, -20);
        Press(p == P1 ? KeyCode.S : KeyCode.DownArrow);
    }
}
