/*
 * Each test loads a scene with Play.Scene, advances frames with Play.Steps and then checks the
 * game's own objects. EventManager is static and shared by every test, so each test removes what
 * it subscribes before it ends. The assembly attribute in Play.cs runs the tests one at a time, so
 * one test's subscriptions and scene state do not leak into another running at the same moment.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the game rests on: events, pools, controller detection, the rift's count and the rope's length.</summary>
public class RuleTests
{
    /// <summary>
    /// All event tests share this one ID, so any subscription left behind would change the Exists
    /// checks of later tests.
    /// </summary>
    const EventID Free = EventID.OnEnableDisablePlayer;

    [Fact]
    public void Events_OneSetOfSubscriptionsServesTriggerRaiseAndExists()
    {
        // An instance's method group makes a new delegate each time, as the scripts subscribe.
        EventManager.SubscribeTo<string>(Free, Hear);
        // Two subscriptions are followed by two sends, and only two entries reach heard, so the
        // duplicate adds no second call.
        EventManager.SubscribeTo<string>(Free, Hear);
        Assert.True(EventManager.Exists(Free));
        EventManager.TriggerEvent(Free, "trigger");
        EventManager.Raise(Free, "raise");
        Assert.Equal(new[] { "trigger", "raise" }, heard);

        // A single unsubscribe clears the method entirely, which the Exists check below confirms.
        EventManager.UnsubscribeFrom<string>(Free, Hear);
        Assert.False(EventManager.Exists(Free));
        EventManager.Raise(Free, "gone");
        // The count stays at two because "gone" reaches no listener.
        Assert.Equal(2, heard.Count);
    }

    readonly List<string> heard = new List<string>();
    void Hear(string s) => heard.Add(s);

    [Fact]
    public void Events_AWrongSignatureDoesNothingAndEveryArityIsReached()
    {
        int calls = 0;
        EventManager.Callback<int, bool> two = (a, b) => calls += a;
        EventManager.SubscribeTo(Free, two);
        // A string argument doesn't match the <int, bool> callback and is ignored: calls becomes 1
        // after TriggerEvent and 3 after Raise.
        EventManager.TriggerEvent(Free, "wrong");
        EventManager.TriggerEvent(Free, 1, true);
        EventManager.Raise(Free, 2, true);
        Assert.Equal(3, calls);
        EventManager.UnsubscribeFrom(Free, two);

        EventManager.Callback<int, int, int> three = (a, b, c) => calls += a + b + c;
        EventManager.SubscribeTo(Free, three);
        // The three-argument callback adds 1+2+3, taking calls from 3 to 9.
        EventManager.Raise(Free, 1, 2, 3);
        EventManager.UnsubscribeFrom(Free, three);
        Assert.Equal(9, calls);

        EventManager.Callback none = () => calls++;
        EventManager.SubscribeTo(Free, none);
        // Raise is called with no arguments and still reaches the parameterless callback, so calls
        // goes from 9 to 10.
        EventManager.Raise();
        EventManager.UnsubscribeFrom(Free, none);
        Assert.Equal(10, calls);
        // Every callback added in this test has been removed again, so Free has no subscribers.
        Assert.False(EventManager.Exists(Free));
    }

    [Fact]
    public void PoolManager_ReusesAnInactiveItemAndSpawnsOnlyWhereTheSettingAllows()
    {
        Play.Scene(1);
        // One frame lets the scene's PoolManager fill its pools before they are read.
        Play.Steps("1");
        var pool = PoolManager.instance;
        GameObject rope = pool.GetItem(PoolType.Rope);
        // An item that stays inactive is handed out again rather than a fresh one.
        Assert.Same(rope, pool.GetItem(PoolType.Rope));
        foreach (GameObject item in pool.pooledObjectsRope.ToList()) item.SetActive(true);
        // With every rope active, a new rope is made and added, taking the list from 3 to 4.
        Assert.DoesNotContain(pool.GetItem(PoolType.Rope), pool.pooledObjectsRope.Take(3));
        Assert.Equal(4, pool.pooledObjectsRope.Count);

        foreach (GameObject item in pool.pooledAudiosObject) item.SetActive(true);
        // With every audio item active, the audio pool returns null instead of growing.
        Assert.Null(pool.GetItem(PoolType.Audio));
    }

    [Fact]
    public void ObjectPooling_ReusesSpawnsWhereAllowedAndRefusesElse()
    {
        Play.Scene(0);
        var pool = new GameObject("Pool").AddComponent<ObjectPooling>();
        pool.PoolSetting = new[]
        {
            new ObjectToPool { PoolType = PoolType.Rope, ObjectPrefab = Engine.Prefab("Rope"), amountToPool = 1, CanSpawnNew = false },
            new ObjectToPool { PoolType = PoolType.Audio, ObjectPrefab = Engine.Prefab("Audio"), amountToPool = 1, CanSpawnNew = true },
        };
        var second = new GameObject("Second");
        second.AddComponent<ObjectPooling>();
        // The second ObjectPooling removes its own object, so no active object is named Second.
        Assert.Null(Play.Named("Second"));
        Play.Steps("1");

        GameObject rope = pool.GetItem(PoolType.Rope);
        Assert.Same(rope, pool.GetItem(PoolType.Rope));
        rope.SetActive(true);
        // The rope setting may not spawn, so once its single item is active nothing is returned.
        Assert.Null(pool.GetItem(PoolType.Rope));

        pool.GetItem(PoolType.Audio).SetActive(true);
        Assert.NotNull(pool.GetItem(PoolType.Audio));
        // The pool holds one rope, one audio item and one audio item spawned on demand.
        Assert.Equal(3, pool.Pool.Count);
    }

    [Theory]
    [InlineData("PS4_JUMP", "Wireless Controller", "Controller (XBOX 360 For Windows)")]
    [InlineData("PC_JUMP", "Keyboard", "")]
    public void InputManager_TheFirstNameOfAKnownLengthDecidesTheJumpButton(string jump, params string[] joysticks)
    {
        Play.Scene(1);
        var heard = new List<string>();
        EventManager.Callback<string> handler = s => heard.Add(s);
        EventManager.SubscribeTo(EventID.OnChangeJumpString, handler);
        // Joystick names are set before the frames run, so detection sees them.
        Input.SetJoysticks(joysticks);
        Play.Steps("4");
        EventManager.UnsubscribeFrom(EventID.OnChangeJumpString, handler);
        Assert.NotEmpty(heard);
        Assert.All(heard, s => Assert.Equal(jump, s));
    }

    [Fact]
    public void Breach_CountsUnhitNodesColoursTheLiveRowAndClosesWhenAllAreHit()
    {
        Play.Scene(1);
        Play.Steps("2");
        var breach = Play.Find<Breach>();
        var text = Play.Named("NodeCount").GetComponent<Text>();
        var image = Play.Named("NodeCountImage").GetComponent<Image>();
        Node[] bottom = breach.BotNodes.ToArray(), top = breach.TopNodes.ToArray();

        bottom[0].NodeHit();
        // Each hit lowers the count by one, and the colour follows the row of the node hit last.
        Assert.Equal((": 5", Color.red), (text.text, image.color));
        top[0].NodeHit();
        Assert.Equal((": 4", Color.blue), (text.text, image.color));
        Assert.False(breach.CanBeClose);

        foreach (Node node in bottom.Skip(1).Concat(top.Skip(1))) node.NodeHit();
        Assert.Equal(": 0", text.text);
        Assert.True(breach.CanBeClose);
        // Hitting the last node ends the game and points the camera at the breach.
        Assert.Equal(GameState.EndGame, Play.Find<GameManager>().CurrentGameState);
        Assert.Equal("Breach", Play.Find<CinemachineVirtualCamera>().Follow.name);
    }

    [Theory]
    [InlineData(0.1f, 4)]
    [InlineData(40f, 300)]
    public void RopeBridge_SegmentsFollowTheDistanceBetweenFourAndTheCap(float distance, int segments)
    {
        Play.Scene(1);
        Play.Steps("1");
        var rope = PoolManager.instance.GetItem(PoolType.Rope).GetComponent<RopeBridge>();
        // Both ends share the same height, so the distance is purely along x.
        rope.StartPoint.position = new Vector3(0, 20);
        rope.EndPoint.position = new Vector3(distance, 20);
        rope.gameObject.SetActive(true);
        Play.Steps("2");
        // The short span gives the floor of 4 segments, and the long one the cap of 300.
        Assert.Equal(segments, rope.GetComponent<LineRenderer>().positionCount);
    }
}
