/*
 * Drives the game's scenes through a stepped engine clock and simulated mouse input, then checks
 * what they leave behind: the active scene, components found by type, field values and the
 * engine's log lines. Each test starts from a fresh world built in the constructor, loads a scene,
 * advances time with Wait in 0.02 s steps and reads results through Find, Logged and Engine.All.
 * Timing matters throughout: asserts placed just before and just after a threshold, such as 1.9 s
 * and 2.0 s for the first spawn, pin down where that threshold lies.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules the jobs rest on, each through the example's own
/// scenes, driven by frames and input as a player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one; the static engine
    /// is reset first and the scenes registered after, giving each test the same starting world.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        Scenes.Register();
    }

    static void Wait(float seconds)
    {
        // The count is rounded rather than truncated because a float quotient such as 0.04f /
        // 0.02f can land just under 2; rounding gives 2 steps for 0.04 s and 105 for 2.1 s.
        for (int i = 0; i < System.Math.Round(seconds / 0.02f); i++)
        {
            Engine.Step(0.02f);
        }
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Two steps after the request, so callers can read the new scene's objects straight after
        // Load.
        Wait(0.04f);
    }

    /// <summary>
    /// Yields null when no object of that type exists, which several asserts rely on.
    /// </summary>
    static T Find<T>() => Engine.All<T>().FirstOrDefault();
    /// <summary>
    /// Matches a whole log line exactly, not a substring.
    /// </summary>
    static bool Logged(string line) => Engine.Log.Contains(line);
    static void Aim(float x, float y) => Input.mousePosition = new Vector3(x, y);

    static void Click(int button)
    {
        Engine.PressMouseButton(button);
        // The two steps after the press let the resulting change play out before the caller checks
        // it.
        Wait(0.04f);
    }

    /// <summary>Waits for the first two enemies and turns the player's mask to the left one's.</summary>
    static Enemy LeftEnemyWithItsMaskOn()
    {
        Load("GameScene");
        // The first pair of enemies, one on each side, appears by 2 s, so Single finds exactly the
        // left one.
        Wait(2);
        var enemy = Engine.All<Enemy>().Single(e => e.transform.position.x < 0);
        // The masks cycle through three values, so at most two right clicks reach any of them; the
        // bound of three keeps the loop finite if the mask never matches.
        for (int i = 0; i < 3 && Find<Player>().CurrentMask != enemy.MaskType; i++)
        {
            Click(1);
        }
        return enemy;
    }

    [Fact]
    public void BootLoadsTheMainMenuAndKeepsTheAudioManager()
    {
        Scenes.Bootstrap();
        Wait(0.04f);
        Assert.Equal("MainMenu", Engine.Scene);
        Load("GameScene");
        // The manager created at boot is still present after a later scene load.
        Assert.True(AudioManager.Instance != null);
    }

    [Fact]
    public void MainMenuLoaderLoadsTheGameUnlessItsFlagIsCleared()
    {
        SceneManager.Register("Loader", () => new GameObject("Loader").AddComponent<MainMenuLoader>());
        Load("Loader");
        Assert.Equal("GameScene", Engine.Scene);
        SceneManager.LoadScene("Loader");
        // One frame lets the loader start; clearing its flag before the next frames keeps the
        // scene on Loader, so the flag is read after that first frame.
        Engine.Step(0.02f);
        Engine.SetField(Find<MainMenuLoader>(), "_shouldLoadScene", false);
        Wait(0.04f);
        Assert.Equal("Loader", Engine.Scene);
    }

    [Fact]
    public void MainMenuShowsTheTutorialStartsAndQuits()
    {
        // Set to zero first so the assert shows the menu restoring the time scale to 1.
        Time.timeScale = 0;
        Load("MainMenu");
        Assert.True(Time.timeScale == 1 && Logged("[sound] BackgroundMusic: MenuMusic"));
        var menu = Find<MainMenuMethods>();
        menu.HowToPlayButton();
        Assert.True(!menu.gameObject.activeSelf && Find<HowToPlayScript>() != null);
        menu.QuitButton();
        Assert.True(Engine.QuitCalled && Logged("[sound] ClickSound: Click"));
        menu.StartButton();
        Wait(0.02f);
        Assert.Equal("GameScene", Engine.Scene);
    }

    [Fact]
    public void TutorialStartsTheGameWhenEachEnemyDiedUnderItsMask()
    {
        Load("MainMenu");
        Find<MainMenuMethods>().HowToPlayButton();
        // Each point aims the beam at one tutorial enemy; a right click and 2.1 s of beam are
        // expected to kill it, and the third death to load GameScene.
        foreach (var (x, y) in new[] { (700f, 500f), (300f, 500f), (500f, 700f) })
        {
            Aim(x, y);
            Wait(0.1f);
            Click(1);
            Wait(2.1f);
        }
        Assert.Equal("GameScene", Engine.Scene);
    }

    [Fact]
    public void TutorialEnemyTimerPausesWhenTheBeamLeaves()
    {
        Load("MainMenu");
        Find<MainMenuMethods>().HowToPlayButton();
        // The top enemy gets 1.2 s of beam, 1 s without, then 0.6 s more: 1.8 s in total leaves
        // all three alive, while 2.1 s in total kills one, so time off the beam pauses its timer
        // rather than resetting it.
        Aim(500, 700);
        Wait(1.2f);
        Aim(500, 300);
        Wait(1);
        Aim(500, 700);
        Wait(0.6f);
        Assert.Equal(3, Engine.All<EnemyTutorial>().Count);
        Wait(0.3f);
        Assert.Equal(2, Engine.All<EnemyTutorial>().Count);
    }

    [Fact]
    public void PlayersTurnTheirUpAxisTowardTheMouse()
    {
        Load("MainMenu");
        Aim(900, 500);
        Wait(0.04f);
        // Aiming right of the player turns its up axis to +x and aiming below turns it to −y, each
        // checked to three decimal places.
        Assert.Equal(1, Find<PlayerTargetOnly>().transform.up.x, 3);
        Load("GameScene");
        Aim(500, 100);
        Wait(0.04f);
        Assert.Equal(-1, Find<Player>().transform.up.y, 3);
    }

    [Fact]
    public void MasksCycleBothWaysWithWrapAndWaitForTheIconsToTurn()
    {
        Load("GameScene");
        var player = Find<Player>();
        var centre = Engine.All<Animator>().Single(a => a.name == "CurrentMask");
        void Shows(EMask mask)
        {
            Assert.Equal(mask, player.CurrentMask);
            Assert.Equal($"Mask{(int)mask}Icon", centre.runtimeAnimatorController.name);
            Assert.Equal($"Mask{(int)mask}", Find<SpriteRenderer>().material.name);
        }
        // Two presses only one frame apart; the test expects a single step, to MASK2, and no turn
        // still running afterwards.
        Engine.PressMouseButton(1);
        Engine.Step(0.02f);
        Engine.PressMouseButton(1);
        Engine.Step(0.02f);
        Shows(EMask.MASK2);
        Assert.True(!player.IsChanging && Logged("[sound] MaskToRight: SlideRight") && Logged("[anim] MaskUI: IsGoingRight"));
        Click(1);
        Shows(EMask.MASK3);
        // Right from MASK3 wraps to MASK1, and the left click after it wraps back to MASK3.
        Click(1);
        Shows(EMask.MASK1);
        Click(0);
        Shows(EMask.MASK3);
        Assert.True(Logged("[sound] MaskToLeft: SlideLeft"));
    }

    [Fact]
    public void SpawnerSendsAnEnemyFromEachSideEveryDelay()
    {
        Load("GameScene");
        // Nothing at 1.9 s and both enemies by 2.0 s places the first spawn between the two.
        Wait(1.9f);
        Assert.Empty(Engine.All<Enemy>());
        Wait(0.1f);
        var enemies = Engine.All<Enemy>();
        // Positions are rounded to two decimals so float noise cannot break the equality with
        // ±8.96.
        Assert.Equal(new[] { -8.96, 8.96 }, enemies.Select(e => System.Math.Round(e.transform.position.x, 2)).OrderBy(x => x));
        Assert.All(enemies, e => Assert.True(e.Player == Find<Player>() && e.MaskType != EMask.NONE));
    }

    [Fact]
    public void SpawnDelayDropsAtScoreFifty()
    {
        Load("GameScene");
        // At score 50 both enemies appear within 1.6 s, sooner than the 2 s seen at score 0.
        SpawnManager.Instance.Score = 50;
        Wait(1.6f);
        Assert.Equal(2, Engine.All<Enemy>().Count);
    }

    [Fact]
    public void HeldBeamOfTheEnemysMaskKillsItForTenPoints()
    {
        var enemy = LeftEnemyWithItsMaskOn();
        // The mask is switched away and back, so the beam rests 0.5 s on the enemy before the
        // matching mask returns; 1.2 s more then kills it, adds 10 points and leaves one ally.
        Click(1);
        Aim(0, 500);
        Wait(0.5f);
        Click(0);
        Wait(1.2f);
        Assert.True(enemy == null && LifeNScoreManager.Instance.Score == 10);
        Assert.True(Logged("[text] Score: 10") && Logged("[anim] Score: Update") && Logged("[anim] Enemy(Clone): IsDead"));
        Assert.Contains(Engine.Log, l => l.StartsWith("[sound] DeathSound"));
        Assert.Single(Engine.All<Ally>());
    }

    [Fact]
    public void BeamOfAnotherMaskOrThatLeftDoesNotKill()
    {
        var enemy = LeftEnemyWithItsMaskOn();
        // Here the mask is turned away after 0.5 s and the beam moved off; neither 1 s off the
        // enemy nor 1.2 s back on it under the wrong mask kills it.
        Aim(0, 500);
        Wait(0.5f);
        Click(1);
        Aim(500, 1000);
        Wait(1);
        Assert.True(enemy != null);
        Aim(0, 500);
        Wait(1.2f);
        Assert.True(enemy != null && LifeNScoreManager.Instance.Score == 0);
    }

    [Fact]
    public void AllyWalksToTheNearestEnemyAndSlaysIt()
    {
        LeftEnemyWithItsMaskOn();
        Aim(0, 500);
        Wait(1.2f);
        var ally = Find<Ally>();
        var start = ally.transform.position;
        Aim(500, 1000);
        Wait(0.1f);
        Assert.NotEqual(start, ally.transform.position);
        // Up to 300 steps, 6 s of game time, for the ally to reach its target, stopping early once
        // it has arrived.
        for (int i = 0; i < 300 && !ally.IsArrivedToTarget; i++)
        {
            Engine.Step(0.02f);
        }
        // The enemy closest to the ally on arrival is the one expected to vanish with it two steps
        // later.
        var met = Engine.All<Enemy>().OrderBy(e => Vector3.Distance(e.transform.position, ally.transform.position)).First();
        Assert.True(Logged("[anim] Ally(Clone): TimeToSlay"));
        Wait(0.04f);
        Assert.True(ally == null && met == null);
    }

    [Fact]
    public void EnemiesAtThePlayerCostLivesUntilTheLooseMenu()
    {
        // Booting first provides the audio manager whose damage and click sounds are checked
        // below.
        Scenes.Bootstrap();
        Wait(0.02f);
        Load("GameScene");
        // After 7 s two lives are gone; 1.5 s more takes the last one and the game pauses with
        // timeScale 0.
        Wait(7);
        Assert.Equal(1, LifeNScoreManager.Instance.Life);
        Assert.True(Logged("[anim] Heart2: IsDead") && Logged("[sound] DamageSound: Hurt") && Find<LooseMenu>() == null);
        Wait(1.5f);
        Assert.True(LifeNScoreManager.Instance.Life <= 0 && Time.timeScale == 0);
        Find<LooseMenu>().ReplayButton();
        Wait(0.04f);
        Assert.True(LifeNScoreManager.Instance.Life == 3 && Time.timeScale == 1 && Find<LooseMenu>() == null);
        // YouLoose is called directly to bring the menu back without waiting for more enemies.
        LifeNScoreManager.Instance.YouLoose();
        Find<LooseMenu>().QuitButton();
        Find<LooseMenu>().MainMenuButton();
        Wait(0.04f);
        Assert.True(Engine.QuitCalled && Engine.Scene == "MainMenu");
        // Three button presses in all: the test expects two clicks on pooled source Sound0 and one
        // on the ClickSound source.
        Assert.True(Engine.Log.Count(l => l == "[sound] Sound0: Click") == 2 && Logged("[sound] ClickSound: Click"));
    }

    [Fact]
    public void ScoreTextMirrorsTheManagersScore()
    {
        Load("GameScene");
        // Clearing the text and stepping once shows the label is rewritten from the manager's
        // score within a frame.
        Find<TextMeshProUGUI>().text = "";
        Wait(0.02f);
        Assert.Equal("0", Find<TextMeshProUGUI>().text);
    }

    [Fact]
    public void AudioManagerPlaysMusicAndSounds()
    {
        Scenes.Bootstrap();
        Wait(0.02f);
        var music = Engine.All<AudioSource>().Single(s => s.name == "MusicSource");
        AudioManager.Instance.PlayMusic(new AudioClip { name = "Theme" }, 0.5f);
        Assert.True(music.isPlaying && music.loop && music.volume == 0.5f && Logged("[sound] MusicSource: Theme"));
        AudioManager.Instance.StopMusic();
        Assert.False(music.isPlaying);
        AudioManager.Instance.PlaySound(new AudioClip { name = "Hit" });
        Assert.True(Logged("[sound] Sound0: Hit"));
    }

    [Fact]
    public void AudioManagerRefusesNullClipsOrNoSourcesAndTurnsThroughItsPool()
    {
        Scenes.Bootstrap();
        Wait(0.02f);
        // A null clip logs an error instead of playing; the next random sound is expected on
        // Sound1.
        AudioManager.Instance.PlaySound(null);
        Assert.StartsWith("[error]", Engine.Log.Last());
        var clips = new[] { new AudioClip { name = "Step" } };
        AudioManager.Instance.PlayRandomSound(clips);
        Assert.Equal("[sound] Sound1: Step", Engine.Log.Last());
        // Writing 19 reads back 9 and the next sound goes to Sound0, so the index stays within the
        // pool and wraps to its start.
        AudioManager.Instance.LastUsedSoundSource = 19;
        Assert.Equal(9, AudioManager.Instance.LastUsedSoundSource);
        AudioManager.Instance.PlayRandomSound(clips);
        Assert.Equal("[sound] Sound0: Step", Engine.Log.Last());

        // A second world where the field is set before the manager's first frames, so it starts
        // with no sound sources and even a valid clip is refused.
        Engine.Reset();
        Scenes.Bootstrap();
        Engine.SetField(Find<AudioManager>(), "_numberOfSoundSources", 0);
        Wait(0.02f);
        AudioManager.Instance.PlaySound(clips[0]);
        Assert.StartsWith("[error]", Engine.Log.Last());
    }

    [Fact]
    public void BeamLogsWhatEntersIt()
    {
        Load("GameScene");
        Wait(2.1f);
        // Nothing is logged before the beam points at anything; aiming it at the left enemy logs
        // the line.
        Assert.DoesNotContain("works", Engine.Log);
        Aim(0, 500);
        Wait(0.04f);
        Assert.Contains("works", Engine.Log);
    }
}
