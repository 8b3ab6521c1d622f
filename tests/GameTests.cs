using System.Linq;
using System.Reflection;
using Cinemachine;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, played through the example's scenes on the engine stand-in.</summary>
public class GameTests
{
    /// <summary>
    /// Every Host.Step in these tests uses this frame length. The hunger assertions subtract one F
    /// for the frame of drain, at one unit per second, that the same Step applies.
    /// </summary>
    const float F = Scenes.Frame;
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Runs once, before the first test, so the scenes that Scenes registers exist for every test;
    /// Host.Begin then rebuilds a scene from them without registering again.
    /// </summary>
    static GameTests() => Scenes.Register();

    static void Begin(int scene)
    {
        // Seeding Random first makes each random choice in the scene's setup and later frames
        // repeat from run to run. The Step after Host.Begin is what runs Awake and Start, because
        // the Host calls them only inside Step.
        Random.InitState(1);
        Host.Begin(scene);
        Host.Step(F);
    }

    /// <summary>The game scene with the spawner held back, for what takes longer than its first spawn.</summary>
    static void BeginQuiet()
    {
        Begin(1);
        // An enemy count of 1000 and a boss time of a million seconds keep the spawner from adding
        // anything during the test, so only what the test itself spawns is on the field.
        Find<Spawner>()._currentCountEnemyes = 1000;
        Find<Spawner>()._timeToBoss = 1e6f;
    }

    static T Find<T>() => Object.FindObjectOfType<T>();
    /// <summary>
    /// Looked up anew on each use, so once the frog is gone the tests can compare this with null.
    /// </summary>
    static Frog TheFrog => Find<Frog>();
    static string Cause => GameObject.Find("DeathCause").GetComponent<Text>().text;
    static string Stage => GameObject.Find("GameStage").GetComponent<Text>().text;
    /// <summary>
    /// Finds the sound with First, so a name that AudioManager does not hold throws
    /// InvalidOperationException and fails the test, rather than reading as false.
    /// </summary>
    static bool Playing(string sound) => Host.Playing(AudioManager._instance._sounds.First(s => s.name == sound).source);
    /// <summary>
    /// GetField gives null for an unknown name, so a misspelt field ends in a
    /// NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) => target.GetType().GetField(field, Any).SetValue(target, value);

    /// <summary>
    /// Instantiates at z 0 with no rotation. As with any new object in the Host, the clone's Awake
    /// and Start run only on the next Step.
    /// </summary>
    static GameObject Spawn(string prefab, float x, float y) =>
        Object.Instantiate(Scenes.Prefabs[prefab], new Vector3(x, y, 0), Quaternion.identity);

    /// <summary>Plays frames until the condition holds, at most the given seconds.</summary>
    static bool Until(System.Func<bool> condition, float seconds)
    {
        // The condition is checked before each step, so one that already holds costs no frame. A
        // limit of s seconds allows about s / F steps, and the final check lets the caller assert
        // on the last frame's state.
        for (float t = 0; t < seconds && !condition(); t += F) Host.Step(F);
        return condition();
    }

    [Fact]
    public void MenuStartFadesInAndLoadsTheGame()
    {
        Begin(0);
        Find<MainMenu>().StartGame();
        // Half a second in, the panel's alpha must sit between 0.3 and 0.7, which means the fade
        // is under way and not finished.
        Scenes.Wait(0.5f);
        Assert.InRange(GameObject.Find("FadePanel").GetComponent<Image>().color.a, 0.3f, 0.7f);
        // At 1.8 s the scene must still be the menu and by 2.2 s it must be the game. The Host
        // applies a load at the end of the Step that asks for it.
        Scenes.Wait(1.3f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Scenes.Wait(0.4f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuLeaderboardAndEscapeBack()
    {
        Begin(0);
        Find<MainMenu>().Leaderboard();
        Assert.NotNull(GameObject.Find("Leaderboard"));
        Assert.Null(GameObject.Find("General"));

        // The Host clears pressed keys at the end of every Step, so Escape counts for exactly one
        // frame, and that frame's Update must swap the panels back.
        Host.Press(KeyCode.Escape);
        Host.Step(F);
        Assert.NotNull(GameObject.Find("General"));
        Assert.Null(GameObject.Find("Leaderboard"));
    }

    [Fact]
    public void MenuFrogHopsEveryTwoSeconds()
    {
        Begin(0);
        var frog = GameObject.FindGameObjectWithTag("Player");
        // At 1.9 s the frog has not hopped yet. Each loop pass then samples the side velocity 0.2
        // s into a 2 s period (at 2.1 s, 4.1 s and so on up to 12.1 s), and the six samples
        // together must hold -4 and 4 and nothing else.
        Scenes.Wait(1.9f);
        Assert.Equal(0, frog.transform.position.x);
        var hops = Enumerable.Range(0, 6).Select(_ =>
        {
            Scenes.Wait(0.2f);
            float side = frog.GetComponent<Rigidbody2D>().linearVelocity.x;
            Scenes.Wait(1.8f);
            return side;
        }).ToList();
        Assert.Equal(new float[] { -4, 4 }, hops.Distinct().OrderBy(side => side));
    }

    [Fact]
    public void OneAudioObjectPlaysTheThemeAcrossScenesAndNamedSounds()
    {
        Begin(0);
        var audio = AudioManager._instance;
        Assert.True(Playing("Theme"));
        Find<MainMenu>().StartGame();
        Scenes.Wait(2.5f);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Getting the same instance after the load shows that the menu's audio object survived it.
        // Assert.Single over live objects shows that any second AudioManager brought by the game
        // scene is already gone.
        Assert.Same(audio, AudioManager._instance);
        Assert.Single(Host.Objects, o => o.GetComponent<AudioManager>() != null);
        Assert.True(Playing("Theme"));

        audio.PlaySound("FlySound");
        Assert.True(Playing("FlySound"));
        audio.StopPlaying("FlySound");
        Assert.False(Playing("FlySound"));
        // Stopping an unknown name must not throw; the test passes as long as this call returns.
        audio.StopPlaying("NoSuchSound");
    }

    [Fact]
    public void FrogHopsLeftAndRightForFiveHunger()
    {
        Begin(1);
        var body = TheFrog.GetComponent<Rigidbody2D>();
        float hunger = TheFrog._hungry;
        Host.Press(KeyCode.A);
        Host.Step(F);
        // A single press sets the velocity in the same Step: side force 3 to the left and up force
        // 5, the defaults that FlyEffectsLastTenSeconds expects to return.
        Assert.Equal(new Vector2(-3, 5), body.linearVelocity);
        // Hunger falls by 5 for the hop plus F for one frame of drain: from 100 it must read 95 -
        // F, to 3 decimals.
        Assert.Equal(hunger - 5 - F, TheFrog._hungry, 3);

        Scenes.Wait(1.5f);
        Assert.True(TheFrog.transform.position.x < -2);
        Host.Press(KeyCode.D);
        Host.Step(F);
        Assert.Equal(new Vector2(3, 5), body.linearVelocity);
    }

    [Fact]
    public void HungerDrainsOnTheSliderAndAtZeroTheFrogDies()
    {
        Begin(1);
        Scenes.Wait(1);
        // Reading 99 to one decimal after 1 s means hunger drains at one unit per second from 100.
        Assert.Equal(99, GameObject.Find("HungrySlider").GetComponent<Slider>().value, 1);

        TheFrog._hungry = 0.5f;
        // Held in a local because the frog is still asserted on after its object has been
        // deactivated.
        var frog = TheFrog;
        Scenes.Wait(1);
        Assert.True(frog._dead);
        Assert.False(frog.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("DeadPanel"));
        Assert.Equal("Лягушка настолько голодна что упала замертво", Cause);
        // The timer read at death must not move during the next second: the clock stops with the
        // frog.
        float stopped = Find<Counter>()._timer;
        Scenes.Wait(1);
        Assert.Equal(stopped, Find<Counter>()._timer);
    }

    [Fact]
    public void TongueCatchesAnAngryFlyThatIsEatenWithoutHarm()
    {
        Begin(1);
        var fly = Spawn("ChaseFly", 3, 0);
        Host.Step(F);
        // Set after the Step, so anything that Awake or Start assigns to _speed is overwritten and
        // the fly stays at (3, 0) for the click.
        fly.GetComponent<Fly>()._speed = 0;
        Host.Click(new Vector2(3, 0));
        Host.Step(F);

        Assert.True(Until(() => TheFrog._frogTongue._stuckFly != null, 1));
        Assert.Same(fly.transform, TheFrog._frogTongue._stuckFly);
        Assert.True(fly.GetComponent<MoveToFrog>()._moveToFrog);
        Assert.True(Playing("FlySound"));
        // A chase fly that touches the frog kills it in ToxicAndAngryFliesKill. Pulled in by the
        // tongue, it must instead be eaten: count 1, frog alive, tongue empty.
        Assert.True(Until(() => fly == null, 2));
        Assert.Equal(1, Find<Counter>()._eatenBugs);
        Assert.False(TheFrog._dead);
        Assert.Null(TheFrog._frogTongue._stuckFly);
    }

    [Fact]
    public void TongueCatchesNothingOnTheWayBack()
    {
        Begin(1);
        Host.Click(new Vector2(0, 2));
        Host.Step(F);
        Assert.True(Until(() => !TheFrog._frogTongue._attack, 1));
        // The tongue is now past its attack, so a fly standing still at (0, 0.5) on its path must
        // neither die nor be pulled in during the next half second.
        var fly = Spawn("PatrolFly", 0, 0.5f).GetComponent<Fly>();
        fly._minSpeed = fly._maxSpeed = 0;
        Scenes.Wait(0.5f);
        Assert.True(fly != null);
        Assert.False(fly.GetComponent<MoveToFrog>()._moveToFrog);
    }

    [Fact]
    public void EatingAFlyCountsFillsHungerCroaksAndLowersTheSpawnerCounts()
    {
        Begin(1);
        var spawner = Find<Spawner>();
        // Both counts start at 2, so eating one fly must bring each of them down to 1.
        spawner._currentCountEnemyes = 2;
        spawner._countDefauts = 2;
        TheFrog._hungry = 50;
        // Spawned at (0, -3.5), where these tests expect the frog to stand, so the colliders
        // overlap in the next Step and the fly is eaten in that same frame.
        var fly = Spawn("PatrolFly", 0, -3.5f);
        Host.Step(F);

        Assert.True(fly == null);
        Assert.Equal(1, Find<Counter>()._eatenBugs);
        Assert.Equal("1", GameObject.Find("EatenBugs").GetComponent<TMPro.TMP_Text>().text);
        // From 50, eating adds 25, so hunger must read 75 less one frame of drain.
        Assert.Equal(75 - F, TheFrog._hungry, 3);
        Assert.True(Playing("FrogCroaking"));
        Assert.Equal(1, spawner._currentCountEnemyes);
        Assert.Equal(1, spawner._countDefauts);

        TheFrog._hungry = 90;
        Spawn("PatrolFly", 0, -3.5f);
        Host.Step(F);
        // 90 plus 25 would pass 100. The expected 100 - F shows that hunger is capped at 100
        // before the frame's drain is taken.
        Assert.Equal(100 - F, TheFrog._hungry, 3);
    }

    [Theory]
    [InlineData("ToxicFly", "Муха оказалась токсичной")]
    [InlineData("ChaseFly", "Злая муха не обошла стороной лягушки")]
    public void ToxicAndAngryFliesKill(string prefab, string cause)
    {
        Begin(1);
        // Held in a local because the asserts follow the frog's death.
        var frog = TheFrog;
        Spawn(prefab, 0, -3.5f);
        Host.Step(F);
        Assert.True(frog._dead);
        Assert.Equal(cause, Cause);
    }

    [Fact]
    public void KickFlyPushesTheFrogAwayForFifteen()
    {
        Begin(1);
        TheFrog._hungry = 50;
        Spawn("DiveFly", 0.5f, -3.5f);
        Host.Step(F);
        // A dive fly half a unit to the right throws the frog up and to the left, and from 50
        // hunger must read 60 - F, a gain of 10.
        Assert.Equal(new Vector2(-6, 6), TheFrog.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Equal(60 - F, TheFrog._hungry, 3);
    }

    [Theory]
    [InlineData("SlowFly", 1.5f, 5, 0, 0)]
    [InlineData("BoostFly", 3, 10, 0, 0)]
    [InlineData("DrugFly", 6, 5, 180, 1)]
    public void FlyEffectsLastTenSeconds(string prefab, float side, float up, float dutch, float aberration)
    {
        BeginQuiet();
        var jump = TheFrog.GetComponent<FrogJump>();
        var camera = Find<CinemachineVirtualCamera>();
        Find<Volume>().profile.TryGet(out ChromaticAberration chromatic);
        Spawn(prefab, 0, -3.5f);
        Host.Step(F);
        // One tuple reports all four values when any of them differs. SlowFly halves the side
        // force to 1.5, BoostFly doubles both forces, and DrugFly doubles the side force and sets
        // Dutch to 180 and the aberration to 1.
        Assert.Equal((side, up, dutch, aberration), (jump._jumpForceSide, jump._jumpForceUp, camera.m_Lens.Dutch, chromatic.intensity.value));

        Scenes.Wait(10);
        // Ten seconds later all four must be back at the defaults: 3, 5, 0 and 0.
        Assert.Equal((3f, 5f, 0f, 0f), (jump._jumpForceSide, jump._jumpForceUp, camera.m_Lens.Dutch, chromatic.intensity.value));
    }

    [Theory]
    [InlineData("FootBoss", false, "Раздавили...")]
    [InlineData("Sting", false, "У лягушки оказалась аллергия на ос")]
    [InlineData("Rock", false, "Сила гравитации никого не щадит")]
    [InlineData("Mouse", false, "Лягушка боится мышей")]
    [InlineData("FlyBoss", true, "Босс приказал убить лягушку")]
    [InlineData("FlyBoss", false, null)]
    public void HazardsKillWithTheirCause(string prefab, bool sad, string cause)
    {
        Begin(1);
        var hazard = Spawn(prefab, 0, -3.5f);
        // Set before the first Step, so the boss's Awake and Start already see the sad type.
        if (sad) hazard.GetComponent<BossHealth>()._bossType = BossHealth.BossType._sad;
        Scenes.Wait(2.2f);
        // TheFrog is null exactly when a cause is expected. A FlyBoss of the default type standing
        // on the frog must leave it alive after 2.2 s.
        Assert.Equal(cause != null, TheFrog == null);
        if (cause != null) Assert.Equal(cause, Cause);
    }

    [Fact]
    public void DeadPanelRestartsTheGameFreshAndExitsToTheMenu()
    {
        Begin(1);
        var frog = TheFrog;
        frog._hungry = 0;
        Host.Step(F);
        Find<DeadMenu>().RestartGame();
        // The first Step applies the reload at its end and rebuilds the scene. The second runs the
        // new objects' Awake and Start, which the Host does only inside Step.
        Host.Step(F);
        Host.Step(F);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotSame(frog, TheFrog);
        // The new frog must start at full hunger: 100 to the nearest whole, after one frame of
        // drain.
        Assert.Equal(100, TheFrog._hungry, 0);
        Assert.Null(GameObject.Find("DeadPanel"));
        // A timer under 0.1 s shows that the restart cleared the clock rather than carrying the
        // old run's time.
        Assert.True(Find<Counter>()._timer < 0.1f);

        Find<DeadMenu>().ExitMenu();
        Host.Step(F);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find<MainMenu>());
    }

    [Fact]
    public void TimerShowsWholeSeconds()
    {
        BeginQuiet();
        Scenes.Wait(1.4f);
        // After 1.4 s the timer reads 1, and after 2.6 s it reads 3, so the shown number is the
        // time rounded to the nearest second, not cut down.
        Assert.Equal("1", GameObject.Find("Timer").GetComponent<TMPro.TMP_Text>().text);
        Scenes.Wait(1.2f);
        Assert.Equal("3", GameObject.Find("Timer").GetComponent<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void SpawnerShowsTheLevelAndSpawnsAtItsPoints()
    {
        Begin(1);
        var spawner = Find<Spawner>();
        Assert.Equal("Уровень 0", Stage);
        Scenes.Wait(1.9f);
        // No enemy by 1.9 s and exactly one by 2.1 s: the first spawn comes at about 2 s.
        Assert.Equal(0, spawner._currentCountEnemyes);
        Assert.True(Until(() => spawner._currentCountEnemyes == 1, 0.2f));

        var enemy = Host.Objects.Single(o => o.GetComponent<Enemy>() != null);
        var points = GameObject.Find("SpawnPoints").transform;
        bool onPoint = Enumerable.Range(0, points.childCount).Any(i => Vector2.Distance(points.GetChild(i).position, enemy.transform.position) < 0.01f);
        // A spawned Mouse must stand on the ground at y -3.5, and any other enemy within 0.01 of
        // one of the SpawnPoints children.
        Assert.True(enemy.GetComponent<Mouse>() ? enemy.transform.position.y == -3.5f : onPoint);
    }

    [Fact]
    public void SpawnerKeepsTheTypeAndTotalCaps()
    {
        BeginQuiet();
        var spawner = Find<Spawner>();
        spawner._currentCountEnemyes = 0;
        spawner._countDefauts = 15;
        spawner._countShoots = 2;
        // With the total reset to 0 and the default and shooter counts at 15 and 2, the first
        // spawn must come out as a bonus enemy.
        Until(() => spawner._currentCountEnemyes == 1, 2.1f);
        Assert.Equal(Enemy.EnemyType._bonus, Host.Objects.Single(o => o.GetComponent<Enemy>() != null).GetComponent<Enemy>()._enemyType);

        // With every type capped, the level's first prefab comes regardless.
        Until(() => spawner._currentCountEnemyes == 2, 2.1f);
        Assert.Equal(1, Host.Objects.Count(o => o.name == "PatrolFly(Clone)"));

        // Twenty counted enemies and more than one spawn period with no change mean that 20 is at
        // or above the total cap.
        spawner._currentCountEnemyes = 20;
        Scenes.Wait(2.1f);
        Assert.Equal(20, spawner._currentCountEnemyes);
    }

    [Fact]
    public void BossComesAtTimeToBossAndSpawningStops()
    {
        Begin(1);
        var spawner = Find<Spawner>();
        spawner._timeToBoss = 3;
        // With a boss time of 3, the boss must be there by 4.1 s, spawning must be stopped and the
        // banner must announce the fight.
        Scenes.Wait(4.1f);
        Assert.NotNull(GameObject.Find("FlyBoss(Clone)"));
        Assert.True(spawner._stopSpawn);
        Assert.Equal("БИТВА С БОССОМ!!!", Stage);
        float timer = spawner._timer;
        Scenes.Wait(2.1f);
        // Over the next 2.1 s, longer than a spawn period, the spawner's timer stays frozen and
        // its count stays at 1.
        Assert.Equal(timer, spawner._timer);
        Assert.Equal(1, spawner._currentCountEnemyes);
    }

    [Fact]
    public void StageBannerSlidesAndFadesInThenOut()
    {
        BeginQuiet();
        var banner = GameObject.Find("GameStage");
        Scenes.Wait(0.15f);
        // 0.15 s in, the banner must be partway along its slide, strictly between -1800 and 0, and
        // partway through its fade.
        Assert.InRange(banner.transform.localPosition.x, -1799f, -1f);
        Assert.InRange(banner.GetComponent<Text>().color.a, 0.01f, 0.99f);
        Scenes.Wait(1);
        // By 1.15 s it must rest at x 0, fully shown, and by 6.05 s it must have left to x 1800
        // and faded out.
        Assert.Equal(0, banner.transform.localPosition.x, 2);
        Assert.Equal(1, banner.GetComponent<Text>().color.a, 2);
        Scenes.Wait(4.9f);
        Assert.Equal(1800, banner.transform.localPosition.x, 2);
        Assert.Equal(0, banner.GetComponent<Text>().color.a, 2);
    }

    [Fact]
    public void TongueHitsCostTheBossUntilItDiesAndTheNextLevelStarts()
    {
        BeginQuiet();
        var boss = Spawn("FlyBoss", 3, -2);
        Set(boss.GetComponent<FlyBossAttacks>(), "_moveSpeed", 0f);
        var health = boss.GetComponent<BossHealth>();
        var slider = boss.transform.GetChild(0).GetComponent<Slider>();
        TheFrog._hungry = 50;
        void Hit()
        {
            // Waits for any earlier tongue to be gone before clicking the boss, so that each Hit
            // counts as a fresh strike.
            Assert.True(Until(() => GameObject.Find("Tongue") == null, 2));
            Host.Click(new Vector2(3, -2));
            Scenes.Wait(0.5f);
        }

        Hit();
        Assert.Equal(40, health._health);
        Assert.Equal(40, slider.value);
        // Hunger starting from 50 must land between 74 and 75: a gain of 25, less the drain of the
        // frames that were waited.
        Assert.InRange(TheFrog._hungry, 74, 75);

        // Set to 10 so that the next single hit kills the boss. That kill must drop the boss under
        // gravity, hide its slider and move the spawner to level 1.
        health._health = 10;
        Hit();
        Assert.False(health._live);
        Assert.Equal(1, boss.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(1, Find<Spawner>()._level);
        Assert.Equal("Уровень 1", Stage);

        // A hit on the dead boss leaves its health at 0 and starts its fade, and the object must
        // be gone within 12 s.
        Hit();
        Assert.Equal(0, health._health);
        Assert.True(boss.GetComponent<SpriteRenderer>().color.a < 1);
        Assert.True(Until(() => boss == null, 12));
    }

    [Fact]
    public void FlyBossMovesDashesWhileSeenAndSpawnsFlies()
    {
        BeginQuiet();
        var boss = Spawn("FlyBoss", 0, 2);
        Host.Step(F);
        var start = boss.transform.position;
        Host.Step(F);
        Assert.NotEqual(start, boss.transform.position);

        // Runs the private attack chosen by the id directly, so that a test does not depend on the
        // random choice.
        void Attack(GameObject which, int id) =>
            typeof(FlyBossAttacks).GetMethod("RandomAttacks", Any).Invoke(which.GetComponent<FlyBossAttacks>(), new object[] { id });
        Attack(boss, 1);
        Scenes.Wait(1.05f);
        var velocity = boss.GetComponent<Rigidbody2D>().linearVelocity;
        // About one second after attack 1, the boss must be diving downward at a speed of 12.
        Assert.Equal(12, Vector2.Distance(velocity, new Vector2(0, 0)), 2);
        Assert.True(velocity.y < 0);

        Attack(boss, 2);
        Assert.True(Playing("Хыть"));
        Scenes.Wait(0.8f);
        Assert.Contains(Host.Objects, o => o.name == "PatrolFly(Clone)" || o.name == "ChaseFly(Clone)");

        // At x 30 the boss is far from where the camera looks in these tests. The same dash attack
        // must leave its velocity at zero there, and _moveSpeed 0 rules out its other motion.
        var away = Spawn("FlyBoss", 30, 2);
        Host.Step(F);
        Set(away.GetComponent<FlyBossAttacks>(), "_moveSpeed", 0f);
        Attack(away, 1);
        Scenes.Wait(1.05f);
        Assert.Equal(new Vector2(0, 0), away.GetComponent<Rigidbody2D>().linearVelocity);
    }

    [Fact]
    public void FlyBossLandingShakesTheCameraAndPlaysFallSound()
    {
        BeginQuiet();
        Spawn("FlyBoss", 5, -3.5f);
        var noise = Find<CinemachineBasicMultiChannelPerlin>();
        Host.Step(F);
        Assert.True(Playing("FallSound"));
        // Landing on the ground at y -3.5 must play FallSound and set the camera noise to 2 in the
        // first Step, and 0.35 s later the noise must be back to 0.
        Assert.Equal(2, noise.m_AmplitudeGain);
        Scenes.Wait(0.35f);
        Assert.Equal(0, noise.m_AmplitudeGain);
    }

    [Fact]
    public void FootBossJumpsDriftsBetweenPointsAndShakesOnLanding()
    {
        BeginQuiet();
        var foot = Spawn("FootBoss", 6, -3);
        Scenes.Wait(1.9f);
        Assert.False(Playing("FootSound"));
        float x = foot.transform.position.x;
        var points = GameObject.Find("FootPoints").transform;
        // Before its first jump, the foot must already have chosen its target among the FootPoints
        // children.
        Assert.Contains(foot.GetComponent<MoveToPoints>()._movePoint, Enumerable.Range(0, points.childCount).Select(points.GetChild));

        Scenes.Wait(0.2f);
        // At 2.1 s the foot must be rising faster than 10. Its landing must then play FootSound
        // within 1.5 s, shake the camera at 2, and leave the foot at a new x.
        Assert.True(foot.GetComponent<Rigidbody2D>().linearVelocity.y > 10);
        Assert.True(Until(() => Playing("FootSound"), 1.5f));
        Assert.Equal(2, Find<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        Assert.NotEqual(x, foot.transform.position.x);
    }

    [Fact]
    public void FliesPatrolWithATiltChaseTheFrogAndDiveAboveIt()
    {
        BeginQuiet();
        var patrol = Spawn("PatrolFly", 5, 2);
        var chase = Spawn("ChaseFly", 6, 2);
        var dive = Spawn("DiveFly", 0.2f, 2);
        Host.Step(F);
        // Both distances are measured after the first Step, so the later checks compare against
        // positions where the flies are already moving.
        float patrolDistance = Vector2.Distance(patrol.transform.position, patrol.GetComponent<RandomMovement>()._movePosition);
        float chaseDistance = Vector2.Distance(chase.transform.position, TheFrog.transform.position);
        Scenes.Wait(0.6f);

        Assert.True(Vector2.Distance(patrol.transform.position, patrol.GetComponent<RandomMovement>()._movePosition) < patrolDistance);
        // A patrolling fly must be tilted, so its rotation's z is not zero.
        Assert.NotEqual(0, patrol.transform.rotation.z);
        Assert.True(Vector2.Distance(chase.transform.position, TheFrog.transform.position) < chaseDistance);
        Assert.Equal(1, dive.GetComponent<Rigidbody2D>().gravityScale);
        // One dive at a time: gravity speeds it past its dash force of 6.
        Assert.True(dive.GetComponent<Rigidbody2D>().linearVelocity.y < -6.5f);
    }

    [Fact]
    public void ShooterAimsASpinningCrossAndFiresAStingAtTheLock()
    {
        BeginQuiet();
        var fly = Spawn("ShootFly", 3, 2);
        Host.Step(F);
        fly.GetComponent<Fly>()._speed = 50;
        Assert.True(Until(() => GameObject.Find("Cross") != null, 2));
        var cross = GameObject.Find("Cross").transform;
        var turn = cross.rotation;
        Host.Step(F);
        Assert.NotEqual(turn, cross.rotation);

        Assert.True(Until(() => GameObject.Find("Sting(Clone)") != null, 3));
        var sting = GameObject.Find("Sting(Clone)");
        Host.Step(F);
        Vector2 toFrog = (Vector2)(TheFrog.transform.position - sting.transform.position);
        // The sting must fly at the frog at a speed of 10, within 0.5.
        Assert.True(Vector2.Distance(toFrog.normalized * 10, sting.GetComponent<Rigidbody2D>().linearVelocity) < 0.5f);
        Assert.True(Until(() => TheFrog == null, 2));
        Assert.Equal("У лягушки оказалась аллергия на ос", Cause);
    }

    [Fact]
    public void StingAndRockBreakOnTheGround()
    {
        BeginQuiet();
        var sting = Spawn("Sting", 5, -4.2f);
        var rock = Spawn("Rock", -5, -2);
        Host.Step(F);
        // A sting spawned at y -4.2 must break on the ground in the first Step.
        Assert.True(sting == null);
        rock.GetComponent<Rock>().Fall();
        Assert.True(Until(() => rock == null, 2));
        // A rock that is made to fall must break within 2 s and leave a RockEffect behind.
        Assert.NotNull(GameObject.Find("RockEffect(Clone)"));
    }

    [Fact]
    public void RockFlyDropsItsRockAboveTheFrog()
    {
        BeginQuiet();
        var fly = Spawn("RockFly", 0.2f, 0.5f);
        fly.GetComponent<Fly>()._minSpeed = fly.GetComponent<Fly>()._maxSpeed = 0;
        // A second child on the fly means that a rock is being carried.
        Assert.True(Until(() => fly.transform.childCount == 2, 2.1f));
        var rock = GameObject.Find("Rock(Clone)");
        Assert.Same(rock.transform, fly.transform.GetChild(1));
        // The rock is released when it stops being kinematic, and its fall must then kill the frog
        // below.
        Assert.True(Until(() => !rock.GetComponent<Rigidbody2D>().isKinematic, 1.1f));
        Assert.True(Until(() => TheFrog == null, 1.5f));
        Assert.Equal("Сила гравитации никого не щадит", Cause);

        // The next rock comes 2 s on and is dropped in turn; a dropped rock is not dropped again.
        Assert.True(Until(() => fly.transform.childCount == 2, 3));
        Assert.True(Until(() => fly.transform.childCount == 1, 1.1f));
    }

    [Fact]
    public void MouseDigsUpAfterTwoSecondsIsDangerousForThreeThenGoes()
    {
        BeginQuiet();
        var mouse = Spawn("Mouse", 5, -3.5f);
        var collider = mouse.GetComponent<Collider2D>();
        Scenes.Wait(1.9f);
        // The collider stays off until about 2 s, is on from 2.1 s together with the first child's
        // particles, and is off again by 5.1 s. The mouse itself is gone by 7.1 s.
        Assert.False(collider.enabled);
        Scenes.Wait(0.2f);
        Assert.True(collider.enabled);
        Assert.True(Host.Playing(mouse.transform.GetChild(0).GetComponent<ParticleSystem>()));
        Scenes.Wait(3);
        Assert.False(collider.enabled);
        Assert.True(mouse != null);
        Scenes.Wait(2);
        Assert.True(mouse == null);
    }

    [Fact]
    public void FlyWithALifeTimerLeavesThroughEnemyDie()
    {
        BeginQuiet();
        var spawner = Find<Spawner>();
        spawner._countBonuses = 1;
        var fly = Spawn("BoostFly", 0, 3);
        Scenes.Wait(7.9f);
        // The bonus fly must still live at 7.9 s and be gone by 8.1 s, so its lifetime ends at
        // about 8 s.
        Assert.True(fly != null);
        Scenes.Wait(0.2f);
        Assert.True(fly == null);
        // 999 means the fly left through EnemyDie, which took one off the count of 1000 that
        // BeginQuiet set.
        Assert.Equal(999, spawner._currentCountEnemyes);
        Scenes.Wait(20);
        // Twenty seconds later, the bonus count that was set to 1 must read 0.
        Assert.Equal(0, spawner._countBonuses);
    }
}
