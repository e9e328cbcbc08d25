using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    static CenterBehaviour Core => GameManager.Instance.Center;
    static ProtectorBehaviour Shield => GameManager.Instance.Protector;
    static float Score => GameManager.Instance.Score;

    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    static void Set(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

    static float Angle(Vector3 v) => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

    /// <summary>A round on seed's first phase, past its break.</summary>
    static Game Playing(int seed = 4)
    {
        var game = Game.AtHome(seed: seed);
        game.Do("tap play", "wait 2");
        return game;
    }

    static UnitData Data(float speed, float damage, float score, eUNIT_TYPE type = eUNIT_TYPE.NEGATIVE, float healing = 0f)
    {
        var data = new UnitData { Type = type, IsBorder = type == eUNIT_TYPE.POSITIVE };
        Set(data, "speed", speed);
        Set(data, "damage", damage);
        Set(data, "score", score);
        Set(data, "healing", healing);
        return data;
    }

    /// <summary>Takes a unit from the pool and sets it up as a generator does, at degrees from the shield's
    /// own angle (90 is the middle of the main half, 0 the gap between the halves).</summary>
    static T Spawn<T>(eOBJECT_TYPE type, UnitData data, float degrees, float distance) where T : UnitBehaviour
    {
        GameObject go = ObjectPoolManager.Instance.GetObject(type);
        float radians = (Shield.transform.eulerAngles.z + degrees) * Mathf.Deg2Rad;
        switch (go.GetComponent<UnitBehaviour>())
        {
            case ArrowBehaviour arrow: arrow.ArrowData = new ArrowData(); break;
            case StingerBehaviour stinger: stinger.StingerData = new StingerData(); break;
            case SquareBehaviour square: square.SquareData = new SquareData { DustData = Data(3f, 5f, 0.5f) }; break;
            case LaserBehaviour laser:
                var laserData = new LaserData();
                Set(laserData, "isRandomStartDegree", false);
                Set(laserData, "startingDegree", radians * Mathf.Rad2Deg);
                laser.LaserData = laserData;
                break;
        }
        T unit = go.GetComponent<T>();
        unit.UnitData = data;
        go.transform.position = Core.transform.position + new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * distance;
        go.SetActive(true);
        return unit;
    }

    static IEnumerable<UnitBehaviour> Units(string name = "") =>
        Engine.objects.Where(go => go.activeInHierarchy && go.name.StartsWith(name)).Select(go => go.GetComponent<UnitBehaviour>()).Where(u => u != null);

    /// <summary>Runs frames until the condition holds, at most the seconds given.</summary>
    static bool Until(Game game, Func<bool> condition, double seconds = 5)
    {
        for (double t = 0; t < seconds && !condition(); t += 1 / 60.0)
            game.Do("wait 0.0166");
        return condition();
    }

    /// <summary>Runs frames until the unit enters the core; returns the change of the core's stability then.</summary>
    static float Entered(Game game, UnitBehaviour unit)
    {
        float before = 0f;
        Assert.True(Until(game, () => unit.State == eUNIT_STATE.ENTERCORE || (before = Core.Stability) < 0f));
        return Core.Stability - before;
    }

    [Fact]
    public void TutorialSpinsRightThenLeftThenBlocksUntilItsScoreThenGoesHome()
    {
        using var game = new Game();
        game.Do("wait 2");
        Assert.Contains("tutorial spin label \"Swipe right, then left, to spin the shield\", right swipe,", game.Shown);
        game.Do("drag 100 500 1000 500 0.3");
        Assert.Contains("left swipe", game.Shown);
        Assert.DoesNotContain("right swipe", game.Shown);
        game.Do("drag 1000 500 100 500 0.3", "wait 0.1");
        string shown = game.Shown;
        Assert.Contains("tutorial block label \"Block the falling stars with the shield\"", shown);
        Assert.DoesNotContain("spin label", shown);
        Assert.DoesNotContain("swipe", shown);
        Assert.True(Until(game, () => UIManager.Instance.Phase == eUI_PHASE.HOME, 60));
        Assert.Equal(3, Mathf.FloorToInt(Score));
        Assert.Equal(eGAME_STATE.IDLE, GameManager.Instance.State);
        Assert.DoesNotContain("tutorial", game.Shown);
    }

    [Fact]
    public void CoreDestroyedInTheTutorialRestartsTheSamePhaseAndRecovers()
    {
        using var game = new Game();
        game.Do("wait 2", "drag 100 500 1000 500 0.3", "key d", "wait 0.5");
        Assert.Equal(eCENTER_STATE.DESTROYED, Core.State);
        Assert.DoesNotContain("swipe", game.Shown);
        game.Do("wait 3");
        Assert.Equal("phase TUTORIAL state TUTORIAL stage 0 score 0 best 0 stars 0 core 100", game.State);
        Assert.Contains("tutorial spin label \"Swipe right, then left, to spin the shield\", right swipe,", game.Shown);
    }

    [Theory]
    [InlineData(1)] // easy arrows: a spiral
    [InlineData(4)] // easy circles: at random
    [InlineData(5)] // easy friends: hostiles at random and friends two at a time
    public void PlayStartsStageOneWhosePhaseSpawnsUnitsAtTheirDistanceInTheirMode(int seed)
    {
        using var game = Game.AtHome(seed: seed);
        game.Do("tap play");
        float start = Time.time;
        game.Do("wait 0.1");
        Assert.StartsWith("phase PLAY state PLAY stage 1 score 0", game.State);
        string phase = PhaseManager.Instance.CurrentPhase.name;
        Assert.StartsWith("easy", phase);
        var spawns = new List<(float time, UnitBehaviour unit, float angle)>();
        var seen = new HashSet<UnitBehaviour>();
        while (Time.time < start + 4.2f)
        {
            game.Do("wait 0.0166");
            foreach (UnitBehaviour unit in Units().Where(seen.Add))
            {
                Vector3 offset = unit.transform.position - Core.transform.position;
                Assert.InRange(offset.magnitude, 14.9f, 15.1f);
                spawns.Add((Time.time, unit, Angle(offset)));
            }
        }
        Assert.True(spawns.Count >= 2);
        Assert.All(spawns, s => Assert.True(s.time > start + 1.5f));
        var friends = spawns.Where(s => s.unit.UnitData.Type == eUNIT_TYPE.POSITIVE).ToList();
        var hostiles = spawns.Except(friends).ToList();
        for (int i = 1; i < hostiles.Count; i++)
        {
            float turn = Turn(hostiles[i - 1].angle, hostiles[i].angle);
            if (phase.StartsWith("easy arrows"))
                Assert.InRange(turn, -109.5f - 1f, -109.5f + 1f);
            else
                Assert.True(Mathf.Abs(turn) >= 29.9f);
        }
        Assert.Equal(phase.StartsWith("easy friends") ? 2 : 0, friends.Count);
        if (friends.Count == 2)
        {
            Assert.Equal(friends[0].time, friends[1].time);
            Assert.InRange(Mathf.Abs(Turn(friends[0].angle, friends[1].angle)), 179f, 180f);
        }
    }

    [Theory]
    [InlineData(eOBJECT_TYPE.CIRCLE_UNIT)]
    [InlineData(eOBJECT_TYPE.ARROW_UNIT)]
    [InlineData(eOBJECT_TYPE.STINGER_UNIT)]
    [InlineData(eOBJECT_TYPE.BROWNIAN_UNIT)]
    [InlineData(eOBJECT_TYPE.SQUARE_UNIT)]
    [InlineData(eOBJECT_TYPE.CROSS_UNIT)]
    [InlineData(eOBJECT_TYPE.LASER_NEGATIVE_UNIT)]
    public void UnitsMoveAsTheirClassesSay(eOBJECT_TYPE type)
    {
        using var game = Playing();
        UnitBehaviour unit = Spawn<UnitBehaviour>(type, Data(2f, 0f, 1f), 0f, 15f);
        var path = new List<Vector3> { unit.transform.position - Core.transform.position };
        for (int frame = 0; frame < 180; frame++)
        {
            game.Do("wait 0.0166");
            path.Add(unit.transform.position - Core.transform.position);
        }
        var steps = path.Skip(1).Select((p, i) => p - path[i]).ToList();
        float turned = Turn(Angle(path[0]), Angle(path[180]));
        switch (type)
        {
            case eOBJECT_TYPE.CIRCLE_UNIT: // homing
                Assert.InRange(turned, -0.1f, 0.1f);
                Assert.InRange(path[180].magnitude, 9f, 11f);
                break;
            case eOBJECT_TYPE.ARROW_UNIT: // homing, slow while kiting and fast on offense
                Assert.InRange(turned, -0.1f, 0.1f);
                var speeds = steps.Select(s => s.magnitude * 60f).ToList();
                int fastest = speeds.IndexOf(speeds.Max());
                Assert.InRange(speeds[fastest], 1.8f, 2f);
                Assert.InRange(speeds.Skip(fastest).Min(), 0.4f, 0.8f);
                break;
            case eOBJECT_TYPE.STINGER_UNIT: // orbits, then spirals in
                Assert.InRange(path[50].magnitude, 14.99f, 15.01f);
                Assert.NotEqual(Angle(path[0]), Angle(path[50]), 1f);
                Assert.True(path[180].magnitude < 13f);
                Assert.NotEqual(Angle(path[120]), Angle(path[180]), 1f);
                break;
            case eOBJECT_TYPE.BROWNIAN_UNIT: // wanders
                Assert.Contains(steps, s => Vector3.Dot(s.normalized, -path[0].normalized) < 0.5f);
                break;
            case eOBJECT_TYPE.SQUARE_UNIT:
            case eOBJECT_TYPE.CROSS_UNIT: // drift sideways on the way in
                Assert.True(Mathf.Abs(turned) > 10f);
                Assert.True(path[180].magnitude < 13f);
                break;
            case eOBJECT_TYPE.LASER_NEGATIVE_UNIT: // turns on its circle at its speed in degrees
                Assert.All(path, p => Assert.InRange(p.magnitude, 14.99f, 15.01f));
                Assert.InRange(turned, -6.1f, -5.9f);
                break;
        }
    }

    [Theory]
    [InlineData("drag 800 400 1000 600 0.05", 1)] // counterclockwise in each quadrant
    [InlineData("drag 1000 1400 800 1600 0.05", 1)]
    [InlineData("drag 300 1600 100 1400 0.05", 1)]
    [InlineData("drag 100 600 300 400 0.05", 1)]
    [InlineData("drag 1000 600 800 400 0.05", -1)]
    public void DragTurnsTheShieldByQuadrantCappedAndSpreadsTheHalves(string drag, int direction)
    {
        using var game = Playing();
        float before = Shield.transform.eulerAngles.z;
        game.Do(drag);
        var main = (Transform)Field(Shield, "mainProtector");
        var sub = (Transform)Field(Shield, "subProtector");
        float fastest = 0f;
        for (int frame = 0; frame < 60; frame++)
        {
            fastest = Math.Max(fastest, Mathf.Abs(Shield.Rotator.ExternalSpeed));
            game.Do("wait 0.0166");
            if (frame == 10)
                Assert.True(main.localPosition.x < -0.1f && main.localPosition.y > 0.1f && sub.localPosition.x > 0.1f && sub.localPosition.y < -0.1f);
        }
        Assert.InRange(fastest, 0.75f, 270f * 0.00278f + 1e-4f);
        Assert.InRange(Turn(before, Shield.transform.eulerAngles.z) * direction, 70f, 75f);
    }

    [Fact]
    public void HostileBlockedByTheShieldScoresAndOneReachingTheCoreHurtsItWithAnEffect()
    {
        using var game = Playing();
        UnitBehaviour blocked = Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 90f, 3f);
        Assert.True(Until(game, () => blocked.State == eUNIT_STATE.DESTROYED));
        Assert.Equal(1f, Score);
        Assert.Equal(100f, Core.Stability);
        game.Do("wait 0.1");
        Assert.Contains("score \"1\"", game.Shown);
        Assert.Equal("scoreLabelBeat", Game.Find("score").GetComponent<Animation>().Playing);
        game.Do("wait 0.5");
        Assert.False(blocked.gameObject.activeSelf);

        UnitBehaviour hit = Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 0f, 3f);
        Assert.InRange(Entered(game, hit), -30f, -29.8f);
        Assert.Equal(1f, Score);
        Assert.Single(Engine.objects, go => go.activeInHierarchy && go.name.StartsWith("collision effect"));
        game.Do("wait 0.1");
        Assert.True(Vector3.Dot(Core.transform.position, hit.transform.position) < -0.01f);

        UnitBehaviour friend = Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 0f, 1f, eUNIT_TYPE.POSITIVE, 20f), 0f, 3f);
        Assert.InRange(Entered(game, friend), 20f, 20.2f);
        Assert.Equal(2f, Score);
    }

    [Fact]
    public void LaserScoresPerSecondWhileBlockedAndHurtsAndPushesTheCoreWhileNot()
    {
        using var game = Playing();
        UnitBehaviour blocked = Spawn<UnitBehaviour>(eOBJECT_TYPE.LASER_NEGATIVE_UNIT, Data(0f, 50f, 3f), 90f, 15f);
        game.Do("wait 1.5");
        Assert.InRange(Score, 1.4f, 1.6f);
        Assert.Equal(100f, Core.Stability);
        blocked.gameObject.SetActive(false);

        UnitBehaviour open = Spawn<UnitBehaviour>(eOBJECT_TYPE.LASER_NEGATIVE_UNIT, Data(0f, 50f, 3f), 0f, 15f);
        game.Do("wait 1.5");
        Assert.InRange(Score, 1.4f, 1.6f);
        Assert.InRange(Core.Stability, 79f, 81f);
        Assert.True(Vector3.Dot(Core.transform.position, open.transform.position) < -0.01f);
    }

    [Fact]
    public void SquareBrokenOnTheShieldThrowsDust()
    {
        using var game = Playing();
        UnitBehaviour square = Spawn<UnitBehaviour>(eOBJECT_TYPE.SQUARE_UNIT, Data(3f, 30f, 2f), 90f, 3.5f);
        Assert.True(Until(game, () => square.State == eUNIT_STATE.DESTROYED));
        Assert.Equal(2f, Score);
        var dust = Units("dust").ToList();
        Assert.Equal(4, dust.Count);
        Assert.All(dust, d => Assert.True(Vector3.Distance(d.transform.position, square.transform.position) < 0.5f));
        Assert.All(dust, d => Assert.Same(((SquareBehaviour)square).SquareData.DustData, d.UnitData));
        game.Do("wait 0.3");
        Assert.All(dust, d => Assert.True(Vector3.Distance(d.transform.position, square.transform.position) > 0.5f));
    }

    [Theory]
    [InlineData(4)] // easy circles: ends at its score of 5
    [InlineData(1)] // easy arrows: ends after its 12 seconds
    public void PhaseReachingItsTargetEndsWithTheNextSoundAndTheStageGoesUp(int seed)
    {
        using var game = Playing(seed);
        Transform gauge = Game.Find("gauge").transform;
        PhaseController first = PhaseManager.Instance.CurrentPhase;
        if (seed == 4)
        {
            Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 80f, 3f);
            Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 100f, 3f);
            game.Do("wait 1");
            Assert.Equal(0.4f, gauge.localScale.x, 3);
            foreach (float degrees in new[] { 70f, 90f, 110f })
                Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), degrees, 3f);
        }
        else
        {
            game.Do("wait 4");
            Assert.InRange(gauge.localScale.x, (2f + 4f - 1.5f) / 12f - 0.01f, (2f + 4f - 1.5f) / 12f);
        }
        Assert.Equal(first.ProgressRate, gauge.localScale.x, 2);
        Assert.True(Until(game, () => GameManager.Instance.Stage == 2, 12));
        AudioSource next = Game.Find("next").GetComponent<AudioSource>();
        Assert.True(next.isPlaying);
        Assert.Equal("next", next.clip.name);
        Assert.Equal(1f, gauge.localScale.x);
        Assert.NotSame(first, PhaseManager.Instance.CurrentPhase);
        Assert.StartsWith("easy", PhaseManager.Instance.CurrentPhase.name);
        Assert.Contains("day \"Day 2\"", game.Shown);
        game.Do("wait 0.6");
        Assert.Equal(0f, gauge.localScale.x);
        game.Do("wait 1");
        var label = (eCOLORLABEL)Field(PhaseManager.Instance.CurrentPhase, "phaseColorLabel");
        Assert.Equal(ColorPalette.Instance.PhaseColors.Find(c => c.colorLabel == label).color.BackgroundColor, Camera.main.backgroundColor);
        game.Do("key space", "wait 0.1");
        Assert.StartsWith("phase PLAY state PLAY stage 3", game.State);
        Assert.StartsWith("normal", PhaseManager.Instance.CurrentPhase.name);
    }

    [Fact]
    public void DifficultyFollowsTheStepsOnEachSideOfEachEdge()
    {
        using var game = Game.AtHome();
        var expected = new[] { ePHASE_DIFFICULTY.EASY, ePHASE_DIFFICULTY.EASY, ePHASE_DIFFICULTY.NORMAL, ePHASE_DIFFICULTY.NORMAL,
            ePHASE_DIFFICULTY.HARD, ePHASE_DIFFICULTY.HARD, ePHASE_DIFFICULTY.EXTREME, ePHASE_DIFFICULTY.EXTREME, ePHASE_DIFFICULTY.GOD, ePHASE_DIFFICULTY.GOD };
        Assert.Equal(expected, Enumerable.Range(1, 10).Select(PhaseManager.Instance.GetDifficulty));
    }

    [Fact]
    public void PhasePickingNeverPicksTheJustPlayedPhaseAgain()
    {
        using var game = Playing();
        foreach (ePHASE_DIFFICULTY difficulty in new[] { ePHASE_DIFFICULTY.EASY, ePHASE_DIFFICULTY.NORMAL })
        {
            var played = new List<PhaseController> { PhaseManager.Instance.CurrentPhase };
            for (int i = 0; i < 30; i++)
            {
                PhaseManager.Instance.ActivateNextPhase(difficulty);
                Assert.NotSame(played.Last(), PhaseManager.Instance.CurrentPhase);
                played.Add(PhaseManager.Instance.CurrentPhase);
            }
            Assert.Equal(3, played.Skip(1).Distinct().Count());
        }
    }

    [Fact]
    public void CoreAtZeroStabilityEndsTheRoundThroughTimeLagCollapseAndTheResultScreen()
    {
        var game = Playing();
        Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 80f, 3f);
        Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 30f, 1f), 100f, 3f);
        game.Do("wait 1", "key space", "key space", "wait 1.6");
        Assert.StartsWith("phase PLAY state PLAY stage 3 score 2 best 2 stars 0", game.State);
        Spawn<UnitBehaviour>(eOBJECT_TYPE.CIRCLE_UNIT, Data(3f, 100f, 1f), 0f, 2.5f);
        Animation shield = Shield.GetComponent<Animation>();
        float slowest = 1f, overAt = 0f, playAt = 0f;
        bool collapsed = false;
        Assert.True(Until(game, () =>
        {
            slowest = Math.Min(slowest, GameManager.Instance.TimeScale);
            collapsed |= shield.Playing == "protectorCollapse";
            if (overAt == 0f && UIManager.Instance.Phase == eUI_PHASE.OVER)
                overAt = Time.time;
            if (playAt == 0f && Game.Find("play").activeSelf)
                playAt = Time.time;
            return Game.Find("home").activeSelf;
        }, 8));
        Assert.InRange(Time.time - overAt, 2.05f, 2.1f);
        Assert.InRange(playAt - overAt, 0.9f, 0.95f);
        Assert.True(slowest < 0.1f);
        Assert.Equal(1f, GameManager.Instance.TimeScale);
        Assert.True(collapsed);
        Assert.Equal(eCENTER_STATE.DESTROYED, Core.State);
        Assert.Equal(ePROTECTOR_STATE.DESTROYED, Shield.State);
        game.Do("wait 0.1");
        Assert.Equal("phase OVER state IDLE stage 3 score 2 best 2 stars 2 core 0", game.State);
        foreach (string shown in new[] { "play", "best score \"2\"", "home", "achievements", "leaderboard", "share", "reward", "reward amount \"2\"" })
            Assert.Contains(shown + ",", game.Shown);
        Assert.NotEqual("2", PlayerPrefs.GetString(CachedDataManager.PlayerPrefsKey_Score, "2"));
        game = game.Restart();
        using (game)
            Assert.StartsWith("phase LOGO state IDLE stage 0 score 0 best 2", game.State);
    }
}
