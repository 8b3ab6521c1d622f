/*
 * Builds the two scenes as object trees. World gives both scenes a camera, ground and audio. Menu
 * adds the menu panels and a frog with FrogJump. Game adds the HUD, the frog with its tongue, foot
 * and spawn points, and a Spawner fed with fly, mouse and boss prefabs. Add sets serialized fields
 * by reflection, so their names must match the scripts exactly. Prefab objects are recorded by
 * name in Prefabs, and one prefab object can sit in several level lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The menu (0) and game (1) scenes, built from the real classes with the objects, tags, names and
/// serialized fields that the scripts look for, and blank placeholder art.
/// </summary>
public static class Scenes
{
    public const float Frame = 1f / 60;

    /// <summary>The prefabs of the last scene built, by name, as a project's assets hold them.</summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    public static void Register()
    {
        Host.AddScene(0, "Menu", Menu);
        Host.AddScene(1, "Game", Game);
    }

    /// <summary>Plays the given seconds at 60 frames a second.</summary>
    public static void Wait(float seconds)
    {
        // The frame count is rounded, so 0.1 s plays 6 frames. Less than half a frame plays none,
        // and so does a negative time.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Host.Step(Frame);
    }

    /// <summary>
    /// Records the new prefab under its name and replaces any earlier entry. Every fly calls
    /// Effect("FlyDeath"), so the dictionary keeps only the last of those effects.
    /// </summary>
    static GameObject Prefab(string name) => Prefabs[name] = Host.Prefab(name);

    /// <summary>
    /// The position is set after parenting, so x and y are relative to the parent. With no parent
    /// the object is a root.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>Adds a component and sets its fields, private ones too, as the inspector would.</summary>
    static T Add<T>(GameObject o, params (string field, object value)[] fields) where T : Component
    {
        // An existing component of type T is reused, so a second Add on the same object only sets
        // more fields. ShooterPrefab and RockFlyPrefab rely on this.
        T component = o.GetComponent<T>() ?? o.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            // GetField searches T itself, so a private field declared in a base class is not
            // found. An unknown name gives null, and the SetValue call then throws.
            typeof(T).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(component, value);
        }
        return component;
    }

    static void Box(GameObject o, float width, float height, bool trigger = false)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static void Art(GameObject o) => o.AddComponent<SpriteRenderer>().sprite = new Sprite();

    static void World()
    {
        var camera = Make("Main Camera", 0, 0, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var ground = Make("Ground", 0, -5, "Ground");
        Box(ground, 40, 2);

        var audio = Make("AudioManager");
        // Six sounds, each with one clip and with volume and pitch of 1. Only Theme loops.
        Add<AudioManager>(audio, ("_sounds", new[] { "Theme", "FlySound", "FrogCroaking", "FallSound", "FootSound", "Хыть" }
            .Select(name => new Sound { name = name, clip = new[] { new AudioClip() }, volume = 1, pitch = 1, loop = name == "Theme" })
            .ToArray()));
    }

    static GameObject Panel(string name, GameObject canvas, bool active = true)
    {
        var panel = Make(name, parent: canvas);
        panel.SetActive(active);
        return panel;
    }

    static void Menu()
    {
        World();
        var canvas = Make("Canvas");
        var general = Panel("General", canvas);
        var leaderboard = Panel("Leaderboard", canvas, false);
        var fade = Panel("FadePanel", canvas);
        // Fully transparent black, so the fade panel starts invisible.
        Add<Image>(fade).color = new Color(0, 0, 0, 0);
        Add<MainMenu>(Make("MainMenu"), ("_leaderboard", leaderboard), ("_general", general), ("_fadePanel", fade));

        var frog = Make("Frog", 0, -3.5f, "Player");
        // FrogJump requires a Rigidbody2D, which AddComponent adds before FrogJump itself.
        Add<FrogJump>(frog);
        Box(frog, 1, 1);
        Art(frog);
    }

    static void Game()
    {
        World();
        var vcam = Make("CM vcam1");
        vcam.AddComponent<CinemachineVirtualCamera>();
        vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();
        Make("CameraShake").AddComponent<CameraShake>();
        var volume = Make("Global Volume").AddComponent<Volume>();
        // The profile gets a chromatic aberration override. The same Volume is handed to Frog
        // below as _volume.
        volume.profile.components.Add(new ChromaticAberration());

        var canvas = Make("Canvas");
        var timer = Add<TMP_Text>(Make("Timer", parent: canvas));
        var bugs = Add<TMP_Text>(Make("EatenBugs", parent: canvas));
        Add<Counter>(Make("Counter"), ("_eatenBugsText", bugs), ("_timerText", timer));
        var deadPanel = Panel("DeadPanel", canvas, false);
        var cause = Add<Text>(Make("DeathCause", parent: deadPanel));
        Add<DeadMenu>(Make("DeadMenu"), ("_deadPanel", deadPanel), ("_deathCause", cause));
        // A maximum of 100, the same number the frog's _hungry starts at.
        Add<Slider>(Make("HungrySlider", parent: canvas)).maxValue = 100;
        var stage = Make("GameStage", -1800, 500, parent: canvas);
        // The RectTransform takes the plain Transform's place and keeps the canvas parent and the
        // (-1800, 500) local position.
        var stageRect = stage.AddComponent<RectTransform>();
        var stageText = Add<Text>(stage);
        // Alpha 0 keeps the stage text hidden until its alpha is raised.
        stageText.color = new Color(1, 1, 1, 0);
        Add<LevelUI>(Make("LevelUI"), ("_gameStageRect", stageRect), ("_gameStageText", stageText));

        var frog = Make("Frog", 0, -3.5f, "Player");
        // The tongue tip starts inactive and is made before FrogTongue, which gets its Transform.
        var tongue = Make("Tongue", tag: "Tongue", parent: frog);
        tongue.SetActive(false);
        Box(tongue, 0.4f, 0.4f, true);
        Art(tongue);
        Add<Frog>(frog, ("_hungry", 100f), ("_volume", volume));
        Add<FrogTongue>(frog, ("_tongue", tongue.transform));
        frog.AddComponent<Animator>();
        Box(frog, 1, 1);
        Art(frog);

        var footPoints = Make("FootPoints");
        // Three points at x = -8, 0 and 8, under the parent that FootBoss names.
        foreach (var x in new[] { -8f, 0, 8 }) Make("Point", x, -3.5f, parent: footPoints);
        var spawnPoints = Make("SpawnPoints");
        var points = new[] { (-11f, 4f), (11, 4), (0, 6) }.Select(p => Make("SpawnPoint", p.Item1, p.Item2, parent: spawnPoints).transform).ToArray();

        // patrol, chase, shooter and mouse are single objects. shooter and mouse sit in both level
        // lists, and patrol and chase also go to the fly boss.
        var patrol = FlyPrefab<FlyPatrol>("PatrolFly", Fly.FlyType._peaceful, Enemy.EnemyType._default);
        var chase = FlyPrefab<FlyChase>("ChaseFly", Fly.FlyType._angry, Enemy.EnemyType._default);
        var shooter = ShooterPrefab();
        var mouse = MousePrefab();
        var levelOne = new[]
        {
            patrol, chase, FlyPrefab<FlyDown>("DiveFly", Fly.FlyType._kick, Enemy.EnemyType._default), shooter,
            FlyPrefab<FlyPatrol>("BoostFly", Fly.FlyType._jumpBoost, Enemy.EnemyType._bonus, lifeTimer: true), mouse,
        };
        var levelTwo = new[]
        {
            FlyPrefab<FlyPatrol>("ToxicFly", Fly.FlyType._intoxicated, Enemy.EnemyType._default),
            FlyPrefab<FlyChase>("SlowFly", Fly.FlyType._slowly, Enemy.EnemyType._default), RockFlyPrefab(),
            FlyPrefab<FlyDown>("DrugFly", Fly.FlyType._drug, Enemy.EnemyType._bonus, lifeTimer: true), shooter, mouse,
        };
        var spawner = Add<Spawner>(Make("Spawner"), ("_spawnPoints", points), ("_timeToBoss", 30f));
        // Element i of each list belongs to level i. Level 0 gets levelOne and the fly boss, and
        // level 1 gets levelTwo and the foot boss.
        Levels(spawner, "_prefabs", levelOne, levelTwo);
        Levels(spawner, "_prefabsBosses", new[] { FlyBoss(patrol, chase) }, new[] { FootBoss() });
    }

    /// <summary>Fills one of the Spawner's per-level arrays, whose element class is its own.</summary>
    static void Levels(Spawner spawner, string field, params GameObject[][] levels)
    {
        // Only non-public fields are found. The element type needs a public parameterless
        // constructor and a public _prefabs field, and one element is made for each list passed.
        var info = typeof(Spawner).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        var array = Array.CreateInstance(info.FieldType.GetElementType(), levels.Length);
        for (int i = 0; i < levels.Length; i++)
        {
            var level = Activator.CreateInstance(array.GetType().GetElementType());
            level.GetType().GetField("_prefabs").SetValue(level, levels[i]);
            array.SetValue(level, i);
        }
        info.SetValue(spawner, array);
    }

    static GameObject Effect(string name)
    {
        var effect = Prefab(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    static GameObject FlyPrefab<TMovement>(string name, Fly.FlyType flyType, Enemy.EnemyType enemyType, bool lifeTimer = false)
        where TMovement : Component
    {
        var fly = Prefab(name);
        fly.tag = "Fly";
        // Every fly gets a life time of 8, but only the bonus flies have the life timer switched
        // on.
        Add<Fly>(fly, ("_flyType", flyType), ("_lifeTimer", lifeTimer), ("_lifeTime", 8f));
        Add<Enemy>(fly, ("_enemyType", enemyType), ("_deadParticle", Effect("FlyDeath")));
        Add<TMovement>(fly);
        // Chase flies also get MoveToPoints with an empty parent name.
        if (typeof(TMovement) == typeof(FlyChase)) Add<MoveToPoints>(fly, ("_namePointsParent", ""));
        // Dive flies get RandomMovement too. Its gameObject is the fly, so the second Add reuses
        // the FlyDown added above and sets its dash force.
        if (typeof(TMovement) == typeof(FlyDown)) Add<FlyDown>(Add<RandomMovement>(fly).gameObject, ("_dashForce", 6f));
        fly.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(fly, 0.6f, 0.6f);
        Art(fly);
        return fly;
    }

    static GameObject ShooterPrefab()
    {
        // The sting is built first because FlyShoot takes it as its bullet prefab.
        var sting = Prefab("Sting");
        sting.tag = "Sting";
        sting.AddComponent<Sting>();
        sting.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(sting, 0.3f, 0.3f);
        Art(sting);

        var fly = FlyPrefab<FlyShoot>("ShootFly", Fly.FlyType._bee, Enemy.EnemyType._shoot);
        var cross = Make("Cross", parent: fly);
        cross.SetActive(false);
        Art(cross);
        var shootPoint = Make("ShootPoint", 0, -0.5f, parent: fly);
        // FlyPrefab already added FlyShoot. This call fills its fields once the cross and the
        // shoot point exist.
        Add<FlyShoot>(fly, ("_cross", cross.transform), ("_bulletPrefab", sting), ("_shootPoint", shootPoint.transform));
        return fly;
    }

    static GameObject RockFlyPrefab()
    {
        var rock = Prefab("Rock");
        rock.tag = "Rock";
        Add<Rock>(rock, ("_rockEffect", Effect("RockEffect")));
        rock.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(rock, 0.5f, 0.5f);
        Art(rock);

        var fly = FlyPrefab<RockFly>("RockFly", Fly.FlyType._rock, Enemy.EnemyType._default);
        var spawnPos = Make("RockPoint", 0, -0.7f, parent: fly);
        // The rock point sits 0.7 below the fly. This call fills the RockFly that FlyPrefab added.
        Add<RockFly>(fly, ("_spawnPosRock", spawnPos.transform), ("_rockPrefab", rock));
        return fly;
    }

    static GameObject MousePrefab()
    {
        // The mouse is built without FlyPrefab, so it has no Fly, no Rigidbody2D and no death
        // effect, only an Enemy of the default type.
        var mouse = Prefab("Mouse");
        mouse.tag = "Mouse";
        var digging = Make("Digging", parent: mouse).AddComponent<ParticleSystem>();
        Add<Mouse>(mouse, ("_beast1", new Sprite()), ("_beast2", new Sprite()), ("_diggingParticle", digging));
        Add<Enemy>(mouse, ("_enemyType", Enemy.EnemyType._default));
        Box(mouse, 1, 1);
        Art(mouse);
        return mouse;
    }

    static GameObject Boss(string name, string tag, BossHealth.BossType type, float gravityScale)
    {
        var boss = Prefab(name);
        boss.tag = tag;
        var slider = Make("BossHealthSlider", 0, 1.5f, parent: boss).AddComponent<Slider>();
        // Every boss starts at 50 health, with a slider 1.5 above it and a blank material for
        // _flyBlink.
        Add<BossHealth>(boss, ("_health", 50f), ("_healthSlider", slider), ("_bossType", type), ("_flyBlink", new Material()));
        boss.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        boss.AddComponent<Animator>();
        Box(boss, 2, 2);
        Art(boss);
        return boss;
    }

    static GameObject FlyBoss(params GameObject[] flies)
    {
        var boss = Boss("FlyBoss", "Boss", BossHealth.BossType.Fly, 0);
        var ground = Make("GroundParticles", parent: boss).AddComponent<ParticleSystem>();
        var spawn = Make("SpawnParticles", parent: boss).AddComponent<ParticleSystem>();
        // Flyes receives the prefabs passed in, here the patrol and chase flies.
        Add<FlyBossAttacks>(boss, ("_moveSpeed", 4f), ("_dashForce", 12f), ("Flyes", flies), ("_ground", ground), ("_spawn", spawn));
        return boss;
    }

    static GameObject FootBoss()
    {
        var boss = Boss("FootBoss", "Foot", BossHealth.BossType.Grasshoper, 5);
        // Names the FootPoints parent built in Game with its three points.
        Add<MoveToPoints>(boss, ("_namePointsParent", "FootPoints"));
        boss.AddComponent<Foot>();
        return boss;
    }
}
