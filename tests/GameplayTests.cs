/*
 * Drives the game through the Game harness, which takes text commands (taps, drags, key presses,
 * waits) and reports the shown UI, a state line and saved preferences, then checks gameplay rules
 * against those reports. Most tests start a round with Playing. They then take units from the
 * object pool with Spawn, placed at an angle measured from the shield and a distance from the
 * core, using UnitData records built by Data. Until advances the game one frame of about 1/60
 * second at a time until a condition holds or a time limit passes. Entered builds on Until to
 * measure how much one unit changes the core's stability. The static properties look up the game's
 * singletons on every access, so they always follow the round the current test is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static eOBJECT_TYPE;
using static ePHASE_DIFFICULTY;
using static eUNIT_STATE;

public class GameplayTests
{
    static CenterBehaviour Core => GameManager.Instance.Center;
    static ProtectorBehaviour Shield => GameManager.Instance.Protector;
    static PhaseController Phase => PhaseManager.Instance.CurrentPhase;
    static float Score => GameManager.Instance.Score;
    /// <summary>
    /// A new record on each read: speed 3, damage 30, score 1. The damage of 30 is why a hit takes
    /// stability from 100 to 70 in the tests below.
    /// </summary>
    static UnitData Hostile => Data(3f, 30f, 1f);
    /// <summary>
    /// Start of the shown tutorial label; tests append "right swipe," or "left swipe," to match the
    /// prompt that follows it.
    /// </summary>
    const string Spin = "tutorial spin label \"Swipe right, then left, to spin the shield\", ";
    /// <summary>
    /// Signed shortest turn from one angle to another, in [-180, 180); positive is
    /// counterclockwise. From 170 to -170: -340 % 360 is -340 in C#, plus 540 is 200, % 360 is 200,
    /// minus 180 gives 20. From 10 to 350: 340 + 540 = 880, % 360 = 160, minus 180 gives -20.
    /// </summary>
    static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;
    static float Angle(Vector3 v) => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

    /// <summary>A round on the seed's first phase, past its break.</summary>
    static Game Playing(int seed = 4)
    {
        var game = Game.AtHome(seed: seed);
        // The two-second wait clears the delay before the first spawn, which the stage-one test
        // requires to exceed 1.5 seconds.
        game.Do("tap play", "wait 2");
        return game;
    }

    static UnitData Data(float speed, float damage, float score, float healing = 0f)
    {
        // Type is POSITIVE only when healing is above zero, so any healing unit counts as a
        // friend. Each value is then written into the field of that name through Game.Set.
        var data = new UnitData { Type = healing > 0f ? eUNIT_TYPE.POSITIVE : eUNIT_TYPE.NEGATIVE };
        foreach ((string name, float value) in new[] { ("speed", speed), ("damage", damage), ("score", score), ("healing", healing) })
            Game.Set(data, name, value);
        return data;
    }

    /// <summary>Takes a unit from the pool and sets it up as a generator does, at degrees from the shield's
    /// angle (90 is the middle of the main half, 0 the gap between the halves).</summary>
    static UnitBehaviour Spawn(eOBJECT_TYPE type, UnitData data, float degrees, float distance)
    {
        UnitBehaviour unit = ObjectPoolManager.Instance.GetObject(type).GetComponent<UnitBehaviour>();
        // The angle is the shield's z rotation plus the offset. With the shield at 30 degrees, 90
        // degrees and distance 3 give an angle of 120 and a position of core + (-1.5, 2.598, 0).
        float angle = Shield.transform.eulerAngles.z + degrees, radians = angle * Mathf.Deg2Rad;
        if (unit is LaserBehaviour laser)
        {
            // Lasers take their place on the circle from LaserData rather than from the position
            // alone, so random starts are turned off and the start set to the same angle.
            Game.Set(laser.LaserData, "isRandomStartDegree", false);
            Game.Set(laser.LaserData, "startingDegree", angle);
        }
        unit.UnitData = data;
        unit.transform.position = Core.transform.position + new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * distance;
        unit.gameObject.SetActive(true);
        return unit;
    }

    /// <summary>
    /// Hostile circles at distance 3; at 70 to 110 degrees they fall on the shield's main half and
    /// are blocked quickly, each adding its score of 1.
    /// </summary>
    static void Block(params float[] degrees) => Array.ForEach(degrees, d => Spawn(CIRCLE_UNIT, Hostile, d, 3f));

    /// <summary>
    /// The empty default prefix matches every active object holding a UnitBehaviour.
    /// </summary>
    static List<UnitBehaviour> Units(string name = "") => Engine.objects.Where(go => go.activeInHierarchy && go.name.StartsWith(name))
        .Select(go => go.GetComponent<UnitBehaviour>()).Where(u => u != null).ToList();

    /// <summary>Runs frames until the condition holds, at most the seconds given.</summary>
    static bool Until(Game game, Func<bool> condition, double seconds = 5)
    {
        bool met = false;
        // The condition is checked before each frame and once more at the limit. Each frame waits
        // 0.0166 seconds while the counter steps by 1/60, so 5 seconds of counting advances the
        // game about 300 frames, or 4.98 seconds. Callers whose condition never holds use this
        // just to run frames.
        for (double t = 0; !(met = condition()) && t < seconds; t += 1 / 60.0)
            game.Do("wait 0.0166");
        return met;
    }

    /// <summary>Runs frames until the unit enters the core; gives the stability's change on that frame.</summary>
    static float Entered(Game game, UnitBehaviour unit)
    {
        float before = 0f;
        // Because || short-circuits, the assignment runs only while the unit has not entered.
        // before therefore keeps the stability read on the frame before entry. The < 0 comparison
        // stays false while stability is not negative; it only lets the assignment sit in the
        // condition.
        Assert.True(Until(game, () => unit.State == ENTERCORE || (before = Core.Stability) < 0f));
        return Core.Stability - before;
    }

    [Fact]
    public void TutorialRestartsAfterTheCoreFallsThenSpinsAndBlocksUntilItsScoreThenGoesHome()
    {
        using var game = new Game();
        // A drag and the debug key d in the first seconds must not show the swipe prompt. Three
        // seconds later the tutorial is running again with the core at 100.
        game.Do("wait 2", "drag 100 500 1000 500 0.3", "key d", "wait 0.5");
        Assert.DoesNotContain("swipe", game.Shown);
        game.Do("wait 3");
        Assert.Matches("TUTORIAL state TUTORIAL .* core 100$", game.State);
        Assert.Contains(Spin + "right swipe,", game.Shown);
        game.Do("drag 100 500 1000 500 0.3");
        Assert.Contains(Spin + "left swipe,", game.Shown);
        game.Do("drag 1000 500 100 500 0.3", "wait 0.1");
        Assert.Contains("pause, tutorial block label \"Block the falling stars with the shield\", debug", game.Shown);
        // Runs up to 60 seconds until the UI reaches home; the state then shows a score of 3 and
        // no tutorial text remains.
        Until(game, () => UIManager.Instance.Phase == eUI_PHASE.HOME, 60);
        Assert.StartsWith("phase HOME state IDLE stage 0 score 3", game.State);
        Assert.DoesNotContain("tutorial", game.Shown);
    }

    [Theory]
    [InlineData(1)] // easy arrows: a spiral
    [InlineData(4)] // easy circles: at random
    [InlineData(5)] // easy friends: random hostiles, friends in pairs
    public void PlayStartsStageOneWhosePhaseSpawnsUnitsAtTheirDistanceAndMode(int seed)
    {
        using var game = Game.AtHome(seed: seed);
        game.Do("tap play");
        // Spawn times are measured from the tap, not from the end of the later wait.
        float start = Time.time;
        game.Do("wait 0.1");
        Assert.StartsWith("phase PLAY state PLAY stage 1", game.State);
        string phase = Phase.name;
        Assert.StartsWith("easy", phase);
        var spawns = new List<(float time, UnitBehaviour unit, float angle)>();
        // The condition never holds, so this runs about 4.1 seconds of frames. It records each
        // unit the first time it is seen active, with its distance checked against 15 plus or
        // minus 0.1.
        Until(game, () =>
        {
            foreach (UnitBehaviour unit in Units().Where(u => spawns.All(s => s.unit != u)))
            {
                Vector3 offset = unit.transform.position - Core.transform.position;
                Assert.InRange(offset.magnitude, 14.9f, 15.1f);
                spawns.Add((Time.time - start, unit, Angle(offset)));
            }
            return false;
        }, 4.1);
        Assert.True(spawns.Min(s => s.time) > 1.5f);
        var friends = spawns.Where(s => s.unit.UnitData.Type == eUNIT_TYPE.POSITIVE).ToList();
        var hostiles = spawns.Except(friends).ToList();
        Assert.True(hostiles.Count > 1);
        for (int i = 1; i < hostiles.Count; i++)
        {
            float turn = Turn(hostiles[i - 1].angle, hostiles[i].angle); // a spiral turns evenly
            // Arrows must turn -109.5 degrees (clockwise) between consecutive hostiles, within 1
            // degree. In other phases, no two hostiles in a row may lie within 29.9 degrees of
            // each other.
            Assert.True(phase.StartsWith("easy arrows") ? Mathf.Abs(turn + 109.5f) < 1f : Mathf.Abs(turn) >= 29.9f);
        }
        Assert.Equal(phase.StartsWith("easy friends") ? 2 : 0, friends.Count);
        // The two friends must appear on the same frame on opposite sides, more than 179 degrees
        // apart.
        if (friends.Count == 2)
            Assert.True(friends[0].time == friends[1].time && Mathf.Abs(Turn(friends[0].angle, friends[1].angle)) > 179f);
    }

    [Theory]
    [InlineData(CIRCLE_UNIT)]
    [InlineData(ARROW_UNIT)]
    [InlineData(STINGER_UNIT)]
    [InlineData(BROWNIAN_UNIT)]
    [InlineData(SQUARE_UNIT)]
    [InlineData(CROSS_UNIT)]
    [InlineData(LASER_NEGATIVE_UNIT)]
    public void UnitsMoveAsTheirClassesSay(eOBJECT_TYPE type)
    {
        using var game = Playing();
        // Every type starts in line with the gap between the shield's halves, at the spawn
        // distance of 15, with speed 2.
        UnitBehaviour unit = Spawn(type, Data(2f, 0f, 1f), 0f, 15f);
        var path = new List<Vector3>();
        // Collects 181 samples over 180 frames, about 2.99 seconds, so path[180] is the last
        // position.
        Until(game, () =>
        {
            path.Add(unit.transform.position - Core.transform.position);
            return path.Count > 180;
        });
        // Entry i is the step from path[i] to path[i + 1], times 60, an approximate speed in units
        // per second.
        var speeds = path.Skip(1).Select((p, i) => (p - path[i]).magnitude * 60f).ToList();
        float turned = Turn(Angle(path[0]), Angle(path[180]));
        if (type == CIRCLE_UNIT || type == ARROW_UNIT) // homing
            Assert.InRange(turned, -0.1f, 0.1f);
        if (type == ARROW_UNIT) // fast on offense, then slow while kiting
            Assert.True(speeds.Max() > 1.8f && speeds.Skip(speeds.IndexOf(speeds.Max())).Min() < 0.8f);
        if (type == STINGER_UNIT) // starts where it was put, orbits, then spirals in
            Assert.True(Mathf.Abs(Turn(Shield.transform.eulerAngles.z, Angle(path[0]))) < 0.1f && path[50].magnitude > 14.99f && Mathf.Abs(Turn(Angle(path[0]), Angle(path[50]))) > 10f);
        if (type == SQUARE_UNIT || type == CROSS_UNIT || type == STINGER_UNIT) // drift sideways on the way in
            Assert.True(Mathf.Abs(turned) > 10f && path[180].magnitude < 13f);
        if (type == BROWNIAN_UNIT) // wanders
            Assert.Contains(Enumerable.Range(90, 90), i => Vector3.Dot((path[i + 1] - path[i]).normalized, -path[i].normalized) < 0.5f);
        if (type == LASER_NEGATIVE_UNIT) // turns on its circle at its speed in degrees
            Assert.True(path.All(p => Mathf.Abs(p.magnitude - 15f) < 0.01f) && Mathf.Abs(turned + 6f) < 0.1f);
    }

    [Theory]
    [InlineData("drag 800 400 1000 600 0.05")] // counterclockwise in each quadrant
    [InlineData("drag 1000 1400 800 1600 0.05")]
    [InlineData("drag 300 1600 100 1400 0.05")]
    [InlineData("drag 100 600 300 400 0.05")]
    public void DragTurnsTheShieldByQuadrantCappedAndSpreadsTheHalves(string drag)
    {
        using var game = Playing();
        float before = Shield.transform.eulerAngles.z, fastest = 0f;
        game.Do(drag);
        for (int frame = 0; frame < 60; frame++)
        {
            fastest = Math.Max(fastest, Mathf.Abs(Shield.Rotator.ExternalSpeed));
            game.Do("wait 0.0166");
            Vector3 main = ((Transform)Game.Field(Shield, "mainProtector")).localPosition;
            // Only frame 10 is tested. By then the main half has moved to negative x and positive
            // y in the shield's local space, and the sub half sits at exactly the mirrored
            // position.
            Assert.True(frame != 10 || main.x < -0.1f && main.y > 0.1f && main == -((Transform)Game.Field(Shield, "subProtector")).localPosition);
        }
        // The upper bound works out to 0.7506 + 0.0001, so the peak external speed must lie
        // between 0.75 and about 0.7507.
        Assert.InRange(fastest, 0.75f, 270f * 0.00278f + 1e-4f);
        // Each drag has the same length and duration in its own quadrant, and over 60 frames all
        // four must turn the shield 70 to 75 degrees counterclockwise.
        Assert.InRange(Turn(before, Shield.transform.eulerAngles.z), 70f, 75f);
    }

    [Fact]
    public void ShieldBlocksAndScoresHostilesWhileOnesReachingTheCoreHurtOrHealIt()
    {
        using var game = Playing();
        // At 90 degrees, the middle of the main half, so the shield blocks it before it reaches
        // the core.
        UnitBehaviour blocked = Spawn(CIRCLE_UNIT, Hostile, 90f, 3f);
        Until(game, () => blocked.State == DESTROYED);
        Assert.Equal(1f, Score);
        game.Do("wait 0.1");
        Assert.Contains("score \"1\"", game.Shown);
        Assert.Equal("scoreLabelBeat", Game.Find("score").GetComponent<Animation>().Playing);
        game.Do("wait 0.5");
        Assert.False(blocked.gameObject.activeSelf);
        Assert.Equal(100f, Core.Stability);

        UnitBehaviour hit = Spawn(CIRCLE_UNIT, Hostile, 0f, 3f);
        // Spawned in the gap, the hostile reaches the core and takes its damage of 30, allowing up
        // to 0.2 less loss.
        Assert.InRange(Entered(game, hit), -30f, -29.8f);
        Assert.Single(Engine.objects, go => go.activeInHierarchy && go.name.StartsWith("collision effect"));
        game.Do("wait 0.1");
        // The core's and the unit's positions must point to opposite sides of the world origin 0.1
        // seconds after the hit.
        Assert.True(Vector3.Dot(Core.transform.position, hit.transform.position) < -0.01f);
        Assert.InRange(Entered(game, Spawn(CIRCLE_UNIT, Data(3f, 0f, 1f, 20f), 0f, 3f)), 20f, 20.2f);
        // The blocked hostile's 1 plus the healing friend's 1; the hostile that hit the core added
        // nothing.
        Assert.Equal(2f, Score);
        Assert.False(hit.gameObject.activeSelf);
    }

    [Fact]
    public void LaserScoresPerSecondWhileBlockedAndHurtsAndPushesTheCoreWhileNot()
    {
        using var game = Playing();
        // Speed 0 keeps a laser on its start angle, so this one stays on the main half and the
        // next one on the gap.
        UnitBehaviour blocked = Spawn(LASER_NEGATIVE_UNIT, Data(0f, 50f, 3f), 90f, 15f);
        game.Do("wait 1.5");
        Assert.InRange(Score, 1.4f, 1.6f);
        Assert.Equal(100f, Core.Stability);
        blocked.gameObject.SetActive(false);
        UnitBehaviour open = Spawn(LASER_NEGATIVE_UNIT, Data(0f, 50f, 3f), 0f, 15f);
        game.Do("wait 1.5");
        // While the open laser fires, the score does not rise and stability falls to about 80.
        Assert.InRange(Score, 1.4f, 1.6f);
        Assert.InRange(Core.Stability, 79f, 81f);
        Assert.True(Vector3.Dot(Core.transform.position, open.transform.position) < -0.01f);
    }

    [Fact]
    public void SquareBrokenOnTheShieldThrowsDust()
    {
        using var game = Playing();
        var square = (SquareBehaviour)Spawn(SQUARE_UNIT, Data(3f, 30f, 2f), 90f, 3.5f);
        Until(game, () => square.State == DESTROYED);
        Assert.Equal(2f, Score);
        List<UnitBehaviour> dust = Units("dust");
        Assert.Equal(4, dust.Count);
        // Every piece of dust shares the very UnitData held in the square's DustData, not a copy.
        Assert.All(dust, d => Assert.Same(square.SquareData.DustData, d.UnitData));
        float reach = (square.transform.position - Core.transform.position).magnitude;
        game.Do("wait 0.3");
        // reach is where the square broke; after 0.3 seconds every piece must be more than 0.3
        // farther from the core than that.
        Assert.All(dust, d => Assert.True((d.transform.position - Core.transform.position).magnitude > reach + 0.3f));
    }

    [Theory]
    [InlineData(4)] // easy circles: ends at its score of 5
    [InlineData(1)] // easy arrows: ends after its 12 seconds
    public void PhaseReachingItsTargetEndsWithTheNextSoundAndTheStageGoesUp(int seed)
    {
        using var game = Playing(seed);
        Transform gauge = Game.Find("gauge").transform;
        PhaseController first = Phase;
        Block(seed == 4 ? new[] { 80f, 100f } : new float[0]);
        game.Do(seed == 4 ? "wait 1" : "wait 4");
        // Seed 4 expects 2 of its 5 points (0.4) after two blocks; seed 1 expects 4.5 of its 12
        // seconds. The gauge may be up to 0.01 short, never over.
        Assert.InRange(gauge.localScale.x - (seed == 4 ? 0.4f : 4.5f / 12f), -0.01f, 0f);
        // Three more blocks bring seed 4 to its 5 points; seed 1 reaches its end by time within
        // the 12 seconds allowed.
        Block(70f, 90f, 110f);
        Until(game, () => GameManager.Instance.Stage == 2, 12);
        AudioSource next = Game.Find("next").GetComponent<AudioSource>();
        Assert.True(next.isPlaying && next.clip.name == "next");
        Assert.Equal(1f, gauge.localScale.x);
        Assert.True(Phase != first && Phase.name.StartsWith("easy"));
        Assert.Contains("day \"Day 2\"", game.Shown);
        game.Do("wait 0.6");
        // The full gauge empties within 0.6 seconds of the stage change.
        Assert.Equal(0f, gauge.localScale.x);
        game.Do("wait 1");
        var label = (eCOLORLABEL)Game.Field(Phase, "phaseColorLabel");
        Assert.Equal(ColorPalette.Instance.PhaseColors.Find(c => c.colorLabel == label).color.BackgroundColor, Camera.main.backgroundColor);
        // The debug space key ends the phase. Stage 3 falls on NORMAL in the steps the difficulty
        // test checks, so the new phase must be a normal one.
        game.Do("key space", "wait 0.1");
        Assert.StartsWith("phase PLAY state PLAY stage 3", game.State);
        Assert.StartsWith("normal", Phase.name);
    }

    [Fact]
    public void DifficultyFollowsTheStepsOnEachSideOfEachEdge()
    {
        using var game = Game.AtHome();
        // Stages 1 to 10 map two at a time onto the five levels: 1 and 2 EASY, 3 and 4 NORMAL, up
        // to 9 and 10 GOD.
        Assert.Equal(new[] { EASY, EASY, NORMAL, NORMAL, HARD, HARD, EXTREME, EXTREME, GOD, GOD },
            Enumerable.Range(1, 10).Select(PhaseManager.Instance.GetDifficulty));
    }

    [Fact]
    public void PhasePickingNeverPicksTheJustPlayedPhaseAgain()
    {
        using var game = Playing();
        foreach (ePHASE_DIFFICULTY difficulty in new[] { EASY, NORMAL })
        {
            // For NORMAL the list starts with the last EASY pick, which a NORMAL pick may never
            // repeat anyway.
            var played = new List<PhaseController> { Phase };
            while (played.Count < 30)
            {
                PhaseManager.Instance.ActivateNextPhase(difficulty);
                Assert.NotSame(played.Last(), Phase);
                played.Add(Phase);
            }
            // The 29 picks after the starting phase must come from exactly three distinct phases.
            Assert.Equal(3, played.Skip(1).Distinct().Count());
        }
    }

    [Fact]
    public void CoreAtZeroStabilityEndsTheRoundThroughTimeLagCollapseAndTheResultScreen()
    {
        // Not a using declaration, since game is replaced by Restart below and the new one is
        // disposed instead.
        var game = Playing();
        float size = Camera.main.orthographicSize;
        Block(80f, 100f);
        // Two blocks give a score of 2; the two space presses end phases up to stage 3 before the
        // fatal unit is placed.
        game.Do("wait 1", "key space", "key space", "wait 1.6");
        // Damage 100 at 2.5 units in the gap is enough to drop a full core to 0.
        Spawn(CIRCLE_UNIT, Data(3f, 100f, 1f), 0f, 2.5f);
        float slowest = 1f, overAt = 0f, playAt = 0f;
        bool collapsed = false;
        Until(game, () =>
        {
            slowest = Math.Min(slowest, GameManager.Instance.TimeScale);
            collapsed |= Shield.GetComponent<Animation>().Playing == "protectorCollapse";
            // 0 means not yet seen, so each time holds the first frame its condition was met.
            overAt = overAt == 0f && UIManager.Instance.Phase == eUI_PHASE.OVER ? Time.time : overAt;
            playAt = playAt == 0f && Game.Find("play").activeSelf ? Time.time : playAt;
            return Game.Find("home").activeSelf;
        }, 8);
        // The home button appears 2.05 to 2.1 seconds after the result screen starts, and the play
        // button 0.9 to 0.95 seconds after it.
        Assert.InRange(Time.time - overAt, 2.05f, 2.1f);
        Assert.InRange(playAt - overAt, 0.9f, 0.95f);
        Assert.True(slowest < 0.1f && collapsed);
        Assert.Equal(1f, GameManager.Instance.TimeScale);
        game.Do("wait 0.1");
        Assert.Equal("phase OVER state IDLE stage 3 score 2 best 2 stars 2 core 0", game.State);
        Assert.Equal(size, Camera.main.orthographicSize);
        foreach (string shown in new[] { "play", "best score \"2\"", "home", "achievements", "leaderboard", "share", "reward amount \"2\"" })
            Assert.Contains(shown + ",", game.Shown);
        // The default of "2" makes this fail when the key is missing. The score must therefore be
        // stored under that key, but not as the plain text "2". After Restart, the state still
        // shows best 2.
        Assert.NotEqual("2", PlayerPrefs.GetString(CachedDataManager.PlayerPrefsKey_Score, "2"));
        game = game.Restart();
        using (game)
            Assert.Contains("best 2", game.State);
    }

    /// <summary>The pose of everything drawn in the world, the colours and the phase's state.</summary>
    static string Snapshot() => string.Join(";", Engine.objects.Where(go => go.activeInHierarchy && go.GetComponent<Renderer>() != null)
        .Select(go => go.name + go.transform.position + go.transform.localScale + go.transform.eulerAngles.z)) + Camera.main.backgroundColor + Phase.State;

    [Theory]
    [InlineData("key escape", "key escape")]
    [InlineData("tap pause", "tap resume")]
    public void PauseHoldsTheRoundStillAndBlursAndResumeGoesOn(string pause, string resume)
    {
        using var game = Game.AtHome();
        game.Do("tap play", "wait 0.1");
        PhaseController phase = Phase;
        var blur = Camera.main.GetComponent<CC_RadialBlur>();
        foreach (string wait in new[] { "wait 0.5", "wait 2.5" }) // colours and core moving, then units
        {
            // Two rounds: the first pauses 0.5 seconds in, while colours and the core still move,
            // and the second 2.5 seconds later, once units are out. A snapshot frozen over 2
            // seconds shows nothing drawn moves while paused. A changed one 0.3 seconds after
            // resuming shows play goes on.
            game.Do("drag 100 500 1000 500 0.1", wait, pause);
            string before = Snapshot();
            game.Do("wait 2");
            Assert.Equal(before, Snapshot());
            Assert.True(blur.enabled && blur.amount > 0.12f);
            game.Do(resume, "wait 0.3");
            Assert.StartsWith("phase PLAY", game.State);
            Assert.False(blur.enabled);
            Assert.NotEqual(before, Snapshot());
        }
        Assert.Same(phase, Phase);
        Assert.NotEmpty(Units());
    }

    [Fact]
    public void BackgroundPausesAndSavesHomeEndsTheRoundAndEscapeLeavesResultsAfterASecond()
    {
        using var game = Playing();
        PlayerPrefs.SetInt("unsaved", 7);
        game.Do("background", "wait 0.1");
        Assert.StartsWith("phase PAUSE", game.State);
        // Going to the background while playing pauses the round and writes all preferences,
        // including one set directly just before.
        Assert.Contains("\"unsaved\":7", game.Prefs);
        // A second background while on the home screen leaves it at HOME instead of pausing.
        game.Do("tap home", "wait 1", "background", "wait 0.1");
        Assert.StartsWith("phase HOME state IDLE", game.State);
        Assert.False(Phase.gameObject.activeSelf);
        Assert.Empty(Units());
        game.Do("tap play", "wait 2", "key d");
        Until(game, () => UIManager.Instance.Phase == eUI_PHASE.OVER);
        float over = Time.time;
        Until(game, () => Time.time > over + 0.9f);
        // Escape before a second has passed on the result screen is ignored; 0.2 seconds later,
        // past the second, it goes home.
        game.Do("key escape");
        Assert.StartsWith("phase OVER", game.State);
        game.Do("wait 0.2", "key escape", "wait 0.1");
        Assert.StartsWith("phase HOME state IDLE", game.State);
    }

    [Fact]
    public void EscapeOnHomeClosesTheMenuThenCreditsThenShopThenQuits()
    {
        using var home = Game.AtHome();
        string output = Game.RunProcess(home.DataPath, "wait 3", "tap menu", "screen", "key escape", "screen", "tap menu", "tap credits",
            "screen", "key escape", "screen", "tap shop", "screen", "key escape", "screen", "key escape", "screen");
        string[] shown = output.Split('\n').Where(line => line.StartsWith("shown: ")).ToArray();
        // There are seven screen commands but only six shown lines: the final escape quits, so the
        // last screen prints nothing.
        Assert.Equal(6, shown.Length);
        for (int i = 0; i < 6; i++)
            Assert.Equal(i % 2 == 0, shown[i].Contains(new[] { "menu panel", "credit content", "shop panel" }[i / 2]));
    }

    [Fact]
    public void DebugKeysStartOrEndPhasesAndDestroyTheCore()
    {
        using var game = Game.AtHome();
        // Space from home starts a round without the play button, and space again ends the phase;
        // key d destroys the core.
        game.Do("key space", "wait 0.1");
        Assert.StartsWith("phase PLAY state PLAY stage 1", game.State);
        game.Do("key space");
        Assert.StartsWith("phase PLAY state PLAY stage 2", game.State);
        game.Do("key d", "wait 0.5");
        Assert.StartsWith("phase OVER state IDLE stage 2", game.State);
    }

    [Fact]
    public void CameraFitsTheScreenAndStarsDriftAndFadeOutAndBackOnCall()
    {
        using var game = Game.AtHome();
        // The width is changed after start and checked two seconds later, so the camera must have
        // refit to 1440 by 1920 while running.
        Screen.width = 1440;
        var stars = Enumerable.Range(1, 6).Select(i => Game.Find("star " + i).transform).ToList();
        float x = stars[0].position.x;
        for (int i = 0; i < 20; i++) // no star grows past the effect's largest size
        {
            game.Do("wait 0.1");
            Assert.All(stars, s => Assert.InRange(s.localScale.x, 0f, 0.5f));
        }
        // 10 × sqrt(0.562 × 1920 / 1440) = 10 × sqrt(0.7493), which is about 8.656; the core then
        // sits at about -2.597, to two places.
        Assert.Equal(10f * Mathf.Sqrt(0.562f * 1920f / 1440f), Camera.main.orthographicSize, 3);
        Assert.Equal(-0.3f * Camera.main.orthographicSize, Core.transform.position.y, 2);
        Assert.InRange(stars[0].position.x - x, 0.55f, 0.65f);
        var manager = Game.Find("background stars").GetComponent<BackgroundStartManager>();
        manager.StopEffects();
        game.Do("wait 7");
        Assert.All(stars, s => Assert.Equal(0f, s.localScale.x));
        manager.ResumeEffects();
        game.Do("wait 7");
        Assert.All(stars, s => Assert.True(s.localScale.x > 0f));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UnitEnteredTheCoreDoesNotScoreWhenBlockedNorABlockedOneHurtTheCore(bool enteredFirst)
    {
        using var game = Playing();
        // No frames pass between these calls, so only the order of the two results decides the
        // outcome.
        UnitBehaviour unit = Spawn(CIRCLE_UNIT, Hostile, 0f, 10f);
        if (enteredFirst)
            unit.EnterTheCoreResult();
        unit.ProtectedResult();
        if (!enteredFirst)
            unit.EnterTheCoreResult();
        Assert.Equal(enteredFirst ? 0f : 1f, Score);
        // Entered first: the hit takes 30 and the later block scores nothing. Blocked first: it
        // scores 1 and the later entry does no damage.
        Assert.Equal(enteredFirst ? 70f : 100f, Core.Stability);
    }

    [Fact]
    public void DustIgnoresTheShieldDuringItsGracePeriod()
    {
        using var game = Playing();
        UnitBehaviour dust = Spawn(DUST_UNIT, Hostile, 0f, 10f);
        // Dust must ignore a block 0.45 seconds after spawning but accept one at 0.55.
        game.Do("wait 0.45");
        dust.ProtectedResult();
        Assert.Equal(TRACE, dust.State);
        game.Do("wait 0.1");
        dust.ProtectedResult();
        Assert.Equal(DESTROYED, dust.State);
        Assert.Equal(1f, Score);
    }

    [Fact]
    public void CoreDamageAndHealActOnlyWhileStable()
    {
        using var game = Game.AtHome();
        Core.Heal(50f);
        // At home the core sits at 0 and healing does nothing.
        Assert.Equal(0f, Core.Stability);
        game.Do("tap play", "wait 0.2");
        float rising = Core.Stability;
        Core.Damage(30f);
        // 0.2 seconds into the round the core is still rising, and damage is ignored.
        Assert.Equal(rising, Core.Stability);
        game.Do("wait 1");
        Core.Damage(30f);
        Core.Heal(10f);
        // A second later the core is full at 100; 30 damage and 10 healing leave 80.
        Assert.Equal(80f, Core.Stability);
        Core.Damage(200f);
        Core.Heal(50f);
        // 200 damage floors stability at 0 and destroys the core, after which healing does
        // nothing.
        Assert.Equal(0f, Core.Stability);
        Assert.Equal(eCENTER_STATE.DESTROYED, Core.State);
    }
}
