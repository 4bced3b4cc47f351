/*
 * Base for every test class. The constructor resets the engine so each test starts from an empty
 * world, and static helpers build objects wired the way the tested scripts expect. Parallel runs
 * are turned off because the engine, Time.timeScale, the active scene and Console output are
 * shared across the whole process.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new empty world and builds, as a scene would, the part it needs.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so this reset runs before every test.
    /// </summary>
    protected SceneTest() => Engine.Reset();

    /// <summary>
    /// Tests give trigger objects tags such as "SafeZone" or "Escaleras", and other objects keep
    /// "Untagged".
    /// </summary>
    protected static GameObject Place(string name, float x, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Zones use trigger boxes so the player passes through; the wall in EnemyTests is solid.
    /// </summary>
    protected static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The key is held for exactly one step and then released for one, so per-step input checks see
    /// a single press.
    /// </summary>
    protected static void Tap(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step();
        Engine.Release(key);
        Engine.Step();
    }

    protected static GameManager Manager()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.menuPanel = new GameObject("MenuPanel").AddComponent<RectTransform>();
        // The panel starts inactive, so tests can read pause state from activeSelf.
        manager.menuPanel.gameObject.SetActive(false);
        manager.fadeImage = new GameObject("Fade").AddComponent<Image>();
        return manager;
    }

    /// <summary>
    /// A player at (x, 0) with the body, collider, renderer and animator components that tests read
    /// back.
    /// </summary>
    protected static PlayerMovement Player(float x = 0)
    {
        var go = Place("Player", x);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        return go.AddComponent<PlayerMovement>();
    }

    // An enemy standing still (no patrol) facing right, with a 1 by 1 trigger box.
    protected static EnemigoBehavior Enemy(float x, PlayerMovement player)
    {
        var go = Place("Enemigo", x);
        go.AddComponent<Animator>();
        Box(go, 1, 1, true);
        var enemy = go.AddComponent<EnemigoBehavior>();
        enemy.playerScript = player;
        // An empty array, not null, leaves the enemy with no waypoints. Layer bit 8 in
        // obstacleMask is the layer that wall boxes are put on.
        enemy.waypoints = new Transform[0];
        enemy.puedePatrullar = false;
        enemy.obstacleMask = 1 << 8;
        return enemy;
    }

    protected static AudioManager Audio()
    {
        var go = new GameObject("Audio");
        var audio = go.AddComponent<AudioManager>();
        audio.emisorMusica = go.AddComponent<AudioSource>();
        audio.emisorAmbiente = go.AddComponent<AudioSource>();
        audio.emisorVidrio = go.AddComponent<AudioSource>();
        audio.emisorConcreto = go.AddComponent<AudioSource>();
        // Both start below 1 so a later raise to 1 can be seen.
        audio.emisorAmbiente.volume = audio.emisorConcreto.volume = 0.3f;
        audio.climax = new AudioClip { name = "climax" };
        return audio;
    }

    // A perspective main camera following target, with newTarget at (10, 5).
    protected static CameraController CameraOn(Transform target)
    {
        var go = Place("Main Camera", 0, 0, "MainCamera");
        go.AddComponent<Camera>();
        var camera = go.AddComponent<CameraController>();
        Engine.Set(camera, "target", target);
        camera.newTarget = Place("Vista", 10, 5).transform;
        return camera;
    }

    /// <summary>
    /// With no combos the list stays empty, which WithoutCombosNothingOpens relies on.
    /// </summary>
    protected static MiniJuegoMascara MiniGame(params string[] combos)
    {
        RectTransform Rect(float x, float y)
        {
            var rect = new GameObject("Pos").AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, y);
            return rect;
        }
        var game = new GameObject("MiniJuego").AddComponent<MiniJuegoMascara>();
        game.rectPanel = Rect(0, 0);
        // The panel is the object that carries rectPanel, so the shake offset moves the shown
        // panel itself.
        game.panelMinijuego = game.rectPanel.gameObject;
        game.panelMinijuego.SetActive(false);
        game.textoLetra = new GameObject("Letra").AddComponent<TextMeshProUGUI>();
        game.imagenTemporizador = new GameObject("Timer").AddComponent<Image>();
        game.imagenNegraFade = new GameObject("Negro").AddComponent<Image>();
        // The W, A, S and D anchors point up, left, down and right, and tests compare the letter's
        // anchoredPosition against them.
        game.posW = Rect(0, 1);
        game.posA = Rect(-1, 0);
        game.posS = Rect(0, -1);
        game.posD = Rect(1, 0);
        game.posiblesCombos.AddRange(combos);
        return game;
    }
}
