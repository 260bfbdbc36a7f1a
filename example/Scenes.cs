/*
 * Builds every object in code. Register gives SceneManager the two builders that Engine.Step runs
 * after a LoadScene, and Bootstrap builds what exists before any scene is loaded. Add fills
 * serialized fields by reflection right after AddComponent, before the next Engine.Step wakes the
 * behaviours. Objects made through Prefab leave the scene list, so they never run and reach the
 * scene only as Instantiate copies.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: builds the game's scenes from src/'s classes, with their [SerializeField] fields
/// set as a scene file would set them. Art is blank: materials, clips and controllers are named objects.
/// The camera maps 1000 x 1000 screen pixels to 20 x 20 units, the screen's centre at the origin.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One shared array: Player, SpawnManager and the tutorial enemies all hold or index this same
    /// instance.
    /// </summary>
    static readonly EMask[] _masks = { EMask.MASK1, EMask.MASK2, EMask.MASK3 };

    public static void Register()
    {
        // These names must match the LoadScene calls. Engine.Step looks the name up in the
        // dictionary, so an unregistered name throws KeyNotFoundException.
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("GameScene", GameScene);
    }

    public static void Bootstrap()
    {
        // Built with no scene loaded, so Engine.Scene stays null until the first LoadScene.
        Add<GameLoader>(Make("GameLoader"));
        // The AudioSource object is a prefab, so AudioManager gets an original to copy rather than
        // a live source.
        var audioSource = Prefab("AudioSource").AddComponent<AudioSource>();
        Add<AudioManager>(Make("AudioManager"), ("_prefabAudioSource", audioSource));
    }

    public static void MainMenu()
    {
        AddCamera();
        var howToPlay = Make("HowToPlay");
        // The count of 3 must match the three tutorial enemies made below. HowToPlayScript loads
        // GameScene only when it reaches zero.
        var tutorial = Add<HowToPlayScript>(howToPlay, ("_enemiesAlive", 3));
        // Parented to the panel, so the player is inactive, and skipped by Engine.All, until the
        // panel is shown.
        var player = AddPlayer(howToPlay.transform);
        // With 0.02 units per pixel, (0, 4) sits at screen pixel (500, 700): (700 - 500) * 0.02 =
        // 4.
        var places = new[] { new Vector3(0, 4), new Vector3(4, 0), new Vector3(-4, 0) };
        for (int i = 0; i < 3; i++)
        {
            var enemy = Make("EnemyTutorial" + (i + 1), howToPlay.transform, places[i]);
            enemy.AddComponent<Rigidbody>();
            enemy.AddComponent<CapsuleCollider>();
            // Enemy i gets _masks[i], so the top enemy wears MASK1, the right MASK2 and the left
            // MASK3.
            Add<EnemyTutorial>(enemy, ("_player", player), ("_maskType", _masks[i]), ("_tutoScript", tutorial));
        }
        // Deactivated after its children are built. Their behaviours never wake while it stays
        // hidden, because Step only wakes behaviours on active objects.
        howToPlay.SetActive(false);
        var menu = Make("Menu");
        Add<MainMenuMethods>(menu, ("_howToPlayScene", howToPlay), ("_buttonClickSound", Sound("ClickSound", "Click", menu.transform)));
        Add<PlayerTargetOnly>(Make("PlayerTargetOnly"));
        Add<Music>(Make("Music"), ("_backgroundMusic", Sound("BackgroundMusic", "MenuMusic")));
    }

    public static void GameScene()
    {
        AddCamera();
        // With a null parent, the hearts, sounds and mask UI are made at the scene root.
        var player = AddPlayer(null);
        var score = Make("Score");
        // The same TextMeshProUGUI goes to both LifeNScore and SpawnManager below, so both write
        // one text.
        var scoreText = score.AddComponent<TextMeshProUGUI>();
        Add<LifeNScore>(score, ("_scoreText", scoreText));

        var ally = Prefab("Ally", "Ally");
        // SetTrigger("TimeToSlay") on a copy queues SlayEnemy, which runs on that copy during the
        // next Engine.Step.
        ally.AddComponent<Animator>().runtimeAnimatorController = Controller("Ally", ("TimeToSlay", "SlayEnemy"));
        ally.AddComponent<CapsuleCollider>();
        // The Rigidbody is the prefab's own component. Instantiate repoints _rigidbody at each
        // copy's Rigidbody, and _allyPrefab on Enemy is this Ally on the prefab.
        var allyScript = Add<Ally>(ally, ("_rigidbody", ally.AddComponent<Rigidbody>()), ("_speed", 3f));

        var enemy = Prefab("Enemy", "Enemy");
        enemy.AddComponent<Animator>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<CapsuleCollider>();
        var enemyScript = Add<Enemy>(enemy, ("_speed", 2f), ("_timeUntilDeath", 1f), ("_rigidbody", enemy.AddComponent<Rigidbody>()), ("_allyPrefab", allyScript),
            ("_mask1AnimatorController", Controller("Enemy1", ("IsDead", "AnimationDeath"))),
            ("_mask2AnimatorController", Controller("Enemy2", ("IsDead", "AnimationDeath"))),
            ("_mask3AnimatorController", Controller("Enemy3", ("IsDead", "AnimationDeath"))));

        // The spawners sit at x = ±9, inside the camera's ±10 units, with two points per side 0.8
        // units apart.
        Add<SpawnManager>(Make("SpawnManager"), ("_enemy", enemyScript), ("_enemyContainer", Make("Enemies").transform),
            ("_spawner", new[] { Make("SpawnerLeft1", null, new Vector3(-9, 0.4f)).transform, Make("SpawnerLeft2", null, new Vector3(-9, -0.4f)).transform }),
            ("_spawner2", new[] { Make("SpawnerRight1", null, new Vector3(9, 0.4f)).transform, Make("SpawnerRight2", null, new Vector3(9, -0.4f)).transform }),
            ("_scoreText", scoreText), ("_scoreAnimator", score.AddComponent<Animator>()), ("_masks", _masks), ("_player", player));
        var looseMenu = Make("LooseMenu");
        Add<LooseMenu>(looseMenu, ("_buttonClickSound", Sound("ClickSound", "Click", looseMenu.transform)));
        // Hidden until LifeNScoreManager.YouLoose shows it.
        looseMenu.SetActive(false);
        Add<LifeNScoreManager>(Make("LifeNScoreManager"), ("_player", player), ("_looseMenu", looseMenu));
        Add<Music>(Make("Music"), ("_backgroundMusic", Sound("BackgroundMusic", "GameMusic")));
    }

    /// <summary>
    /// The player at the origin with its beam, mask zone, hearts, sounds and the mask UI whose centre
    /// icon shows the current mask (the left icon the next mask, the right icon the previous one).
    /// </summary>
    static Player AddPlayer(Transform parent)
    {
        var playerObject = Make("Player", parent);
        var beam = Make("Rayon", playerObject.transform);
        // The capsule's centre (0, 5.5), height 10 and radius 0.5 give a segment from 1 to 10
        // units along the player's up axis. With the radius, the beam reaches from 0.5 to 10.5
        // units, and it turns with the player because it is a child.
        beam.tag = "rayon";
        var capsule = beam.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 5.5f);
        capsule.height = 10;
        beam.AddComponent<Collision>();

        var player = Add<Player>(playerObject,
            ("_mask1Mat", new Material { name = "Mask1" }), ("_mask2Mat", new Material { name = "Mask2" }), ("_mask3Mat", new Material { name = "Mask3" }),
            ("_maskZones", new[] { Make("MaskZone", playerObject.transform).AddComponent<SpriteRenderer>() }),
            ("_hearts", new[] { Icon("Heart1", parent, null), Icon("Heart2", parent, null), Icon("Heart3", parent, null) }),
            ("_takeDamageSound", Sound("DamageSound", "Hurt", parent)), ("_masks", _masks),
            ("_deathSound", new[] { Sound("DeathSound1", "Death1", parent), Sound("DeathSound2", "Death2", parent) }));

        var maskUI = Make("MaskUI", parent);
        maskUI.AddComponent<Animator>().runtimeAnimatorController = Controller("MaskUI", ("IsGoingLeft", "UpdateMasksToLeft"), ("IsGoingRight", "UpdateMasksToRight"));
        var maskUIMethods = Add<MaskUIMethods>(maskUI, ("_player", player),
            ("_leftMask", Icon("LeftMask", maskUI.transform, "Mask2Icon")), ("_currentMask", Icon("CurrentMask", maskUI.transform, "Mask1Icon")),
            ("_rightMask", Icon("RightMask", maskUI.transform, "Mask3Icon")),
            ("_MaskToLeft", Sound("MaskToLeft", "SlideLeft", maskUI.transform)), ("_MaskToRight", Sound("MaskToRight", "SlideRight", maskUI.transform)));
        // Set afterwards because MaskUIMethods needs the player first. This closes the reference
        // loop between the two.
        Engine.SetField(player, "_masksReference", maskUIMethods);
        return player;
    }

    static void AddCamera()
    {
        Make("Main Camera").AddComponent<Camera>().orthographicSize = 10;
    }

    /// <summary>
    /// Parent is set before position, so position is world space. Under a parent at (2, 0) with no
    /// rotation, (3, 0) is stored as local (1, 0).
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var prefab = Make(name);
        prefab.tag = tag;
        Engine.Prefab(prefab);
        return prefab;
    }

    /// <summary>
    /// A field name that does not exist makes GetField return null, so SetValue throws
    /// NullReferenceException. A value of the wrong type throws ArgumentException.
    /// </summary>
    static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Engine.SetField(component, field, value);
        }
        return component;
    }

    static AudioSource Sound(string name, string clip, Transform parent = null)
    {
        var source = Make(name, parent).AddComponent<AudioSource>();
        // The clip is only a named object; AudioSource prints this name when played.
        source.clip = new AudioClip { name = clip };
        return source;
    }

    static Animator Icon(string name, Transform parent, string controller)
    {
        var animator = Make(name, parent).AddComponent<Animator>();
        // A null controller leaves the animator without one, so SetTrigger on it prints but queues
        // no event.
        animator.runtimeAnimatorController = controller == null ? null : Controller(controller);
        return animator;
    }

    static RuntimeAnimatorController Controller(string name, params (string trigger, string method)[] events)
    {
        var controller = new RuntimeAnimatorController { name = name };
        foreach (var (trigger, method) in events)
        {
            // A repeated trigger keeps the last method given.
            controller.Events[trigger] = method;
        }
        return controller;
    }
}
