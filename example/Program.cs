// The start: builds the level in code, as the scene would hold it, and plays it from typed key input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

// Every component is created through Add, which records it in parts, the list Call later searches
// by reflection; private fields are written with Engine.Set. Engine.Reset empties the world before
// anything is built. All wiring happens before the first Engine.Step, which is when the new
// behaviours get Awake and Start. Each key line turns the difference between the old and new held
// sets into Release and Press calls, then steps the given number of frames. Every handled line
// then prints one Status line.
var parts = new List<Component>();
// Only components made through this helper reach parts, so a component added straight through
// AddComponent can never be reached by a typed call line.
T Add<T>(GameObject go) where T : Component, new()
{
    var c = go.AddComponent<T>();
    parts.Add(c);
    return c;
}
GameObject Place(string name, float x, float y = 0, string tag = "Untagged")
{
    var go = new GameObject(name) { tag = tag };
    go.transform.position = new Vector3(x, y);
    return go;
}
// The box is centred on the object's position and scaled by its localScale. The stub engine raises
// trigger messages only for a pair where one box is a trigger and one side has a Rigidbody2D.
BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
{
    var box = Add<BoxCollider2D>(go);
    box.size = new Vector2(width, height);
    box.isTrigger = trigger;
    return box;
}
RectTransform Ui(string name, float x = 0, float y = 0)
{
    var rect = Add<RectTransform>(new GameObject(name));
    rect.anchoredPosition = new Vector2(x, y);
    return rect;
}

Engine.Reset();

// GameManager with the pause menu panel and the level's fade image.
// The menu panel and its buttons (MenuManager) belong to the GameManager's kept canvas.
var gameManagerObject = new GameObject("GameManager");
var gameManager = Add<GameManager>(gameManagerObject);
Add<MenuManager>(gameManagerObject);
gameManager.menuPanel = Ui("MenuPanel");
gameManager.menuPanel.gameObject.SetActive(false);
// This marks the panel's GameObject as kept, so a LoadScene through the stub destroys the unkept
// objects while the panel stays readable for Status.
UnityEngine.Object.DontDestroyOnLoad(gameManager.menuPanel);
gameManager.fadeImage = Add<Image>(new GameObject("FadeNivel"));
gameManager.fadeImage.color = new Color(0, 0, 0, 0);
gameManager.fadeDuration = 1f;

// Audio: music, ambience, glass and concrete emitters.
var audio = Add<AudioManager>(new GameObject("AudioManager"));
AudioSource Emitter(string name, float volume)
{
    var source = Add<AudioSource>(new GameObject(name));
    source.volume = volume;
    return source;
}
audio.emisorMusica = Emitter("Musica", 1f);
audio.emisorAmbiente = Emitter("Ambiente", 0.4f);
audio.emisorVidrio = Emitter("Vidrio", 1f);
audio.emisorConcreto = Emitter("Concreto", 0.4f);
audio.climax = new AudioClip { name = "climax" };
audio.gameplay = new AudioClip { name = "gameplay" };
audio.vidrio = audio.vidrio1 = new AudioClip { name = "vidrio" };
audio.concreto = new AudioClip { name = "concreto" };
audio.CambiarPista(audio.emisorMusica, audio.gameplay);
audio.emisorVidrio.clip = audio.vidrio;

// The mask mini-game's panel, letter, timer bar, black fade and the four letter places.
var miniJuego = Add<MiniJuegoMascara>(new GameObject("MiniJuego"));
miniJuego.rectPanel = Ui("PanelMascara");
miniJuego.panelMinijuego = miniJuego.rectPanel.gameObject;
miniJuego.panelMinijuego.SetActive(false);
miniJuego.textoLetra = Add<TextMeshProUGUI>(new GameObject("Letra"));
miniJuego.imagenTemporizador = Add<Image>(new GameObject("Temporizador"));
miniJuego.imagenNegraFade = Add<Image>(new GameObject("Negro"));
// The four letter places form a cross 100 units from the centre: W above, A left, S below and D
// right.
miniJuego.posW = Ui("PosW", 0, 100);
miniJuego.posA = Ui("PosA", -100, 0);
miniJuego.posS = Ui("PosS", 0, -100);
miniJuego.posD = Ui("PosD", 100, 0);
miniJuego.posiblesCombos.AddRange(new[] { "wasd", "ddaw", "swsd" });

var tutorial = Add<TextMeshProUGUI>(new GameObject("TextoTutorial"));
tutorial.text = "A/D para caminar, Shift para correr";
tutorial.gameObject.SetActive(false);

// The player and, along the floor from left to right, what it meets.
var playerObject = Place("Player", 0);
var body = Add<Rigidbody2D>(playerObject);
// None of the trigger zones has a body, so the player's solid 1×1 box together with its
// Rigidbody2D is what lets them raise enter, stay and exit messages.
Box(playerObject, 1, 1, false);
Add<SpriteRenderer>(playerObject);
Add<Animator>(playerObject);
var player = Add<PlayerMovement>(playerObject);
player.movementSpeed = 4f;
player.runningSpeed = 8f;
player.gameManager = gameManager;
player.miniJuego = miniJuego;
player.tutorial = tutorial;
player.audio = audio;

// Overlap needs twice the centre gap below the summed widths, 2·|x−4| < 1+3, so the player counts
// as inside for x strictly between 2 and 6; the safe zone below works out to 17.5 to 22.5.
Box(Place("Tutorial", 4, 0, "Tutorial"), 3, 2, true);
Box(Place("SafeZone", 20, 0, "SafeZone"), 4, 2, true);

const int obstacleLayer = 8;
var enemyObject = Place("Enemigo", 24);
Add<Animator>(enemyObject);
Box(enemyObject, 2, 1, true);
var enemy = Add<EnemigoBehavior>(enemyObject);
enemy.playerScript = player;
enemy.waypoints = new[] { Place("Waypoint1", 16).transform, Place("Waypoint2", 26).transform };
enemy.obstacleMask = 1 << obstacleLayer;
enemy.patrolSpeed = 2f;
// The wall is neither a trigger nor on a body, so it raises no trigger messages. It is reached
// only by ray casts whose mask holds layer 8, which 1 << 8 = 256 selects.
Box(Place("Muro", 28), 0.5f, 3, false).gameObject.layer = obstacleLayer;

// At (33, 4) with height 10, the stair zone spans y −1 to 9, so a player at y 0 overlaps it for x
// between 30.5 and 35.5. The falling trigger next to it covers 33.5 to 38.5.
Box(Place("Escaleras", 33, 4, "Escaleras"), 4, 10, true);
Box(Place("FallingTrigguer", 36, 0, "FallingTrigguer"), 4, 1, true);

// The main camera: follow, zoom and the parallax layers.
var cameraObject = Place("Main Camera", 0, 2, "MainCamera");
var camera = Add<Camera>(cameraObject);
camera.orthographic = true;
var follow = Add<CameraController>(cameraObject);
Engine.Set(follow, "target", playerObject.transform);
Engine.Set(follow, "defaultZoom", 5f);
Engine.Set(follow, "zoomOutValue", 8f);
follow.newTarget = Place("VistaEscalera", 33, 4).transform;
player.camara = follow;

var parallax = Add<ParallaxController>(cameraObject);
Engine.Set(parallax, "player", player);
Engine.Set(parallax, "layers", new List<ParallaxController.ParallaxLayer>
{
    new ParallaxController.ParallaxLayer { name = "Montes", background = Place("Montes", 0, 3).transform, horizontalFactor = 0.5f }
});
var sky = Place("Cielo", 0, 6);
Add<SpriteRenderer>(sky).size = new Vector2(20, 8);
Engine.Set(Add<ParallaxLoopManager>(cameraObject), "layers", new List<ParallaxLoopManager.ParallaxLayer>
{
    new ParallaxLoopManager.ParallaxLayer { name = "Cielo", background = sky.transform, parallaxFactor = 0.8f }
});

// Typed input: "KEYS FRAMES" holds keys for that many frames; "call METHOD [ARG]" is a button or scene event.
int frames = 0;
// Keys stay held between lines. For example, "D 30" then "D+LeftShift 10" presses only LeftShift,
// so GetKeyDown for D fires on the first of those 40 frames only.
var held = new HashSet<KeyCode>();
string line;
// The loop ends at end of input, or once Application.Quit has cleared isPlaying.
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    if (words[0] == "call")
        Call(words[1], words.Length > 2 ? words[2] : null);
    else
    {
        // A lone - releases every key. Otherwise the names are split on +, each must be a KeyCode
        // member name, and an unknown one makes Enum.Parse throw.
        var keys = words[0] == "-" ? new HashSet<KeyCode>() : words[0].Split('+').Select(Enum.Parse<KeyCode>).ToHashSet();
        foreach (var key in held.Except(keys)) Engine.Release(key);
        foreach (var key in keys.Except(held)) Engine.Press(key);
        held = keys;
        int count = int.Parse(words[1]);
        Engine.Step(count);
        frames += count;
    }
    Console.WriteLine(Status());
}

// Calls METHOD on every live component that has it; a clip parameter means the climax clip; a returned
// IEnumerator is started as a coroutine on that component.
void Call(string method, string arg)
{
    // Destroyed components drop out through the implicit bool. The list is copied first because an
    // invoked method may add or destroy components.
    foreach (var part in parts.Where(p => p).ToList())
    {
        var m = part.GetType().GetMethod(method);
        if (m == null) continue;
        // A typed call line with no argument passes null to every non-clip parameter.
        var args = m.GetParameters().Select(p => p.ParameterType == typeof(AudioClip) ? audio.climax : (object)arg).ToArray();
        if (m.Invoke(part, args) is IEnumerator routine) ((MonoBehaviour)part).StartCoroutine(routine);
    }
}

string Status()
{
    // Each stepped frame counts 1/60 s, so 90 frames print t=1.50; call lines add no time.
    string text = $"t={frames * Engine.FrameTime:0.00}";
    // Each section tests its object with the implicit bool, so after a LoadScene destroys unkept
    // objects those sections simply drop out of the line.
    if (player)
        text += $" player={body.position} moving={player.isMoving} running={player.isRunning} canRun={player.canRun} safe={player.isInSafeZone}";
    if (tutorial && tutorial.gameObject.activeSelf)
        text += " | tutorial shown";
    if (enemy)
        text += $" | enemy {enemy.currentState} x={enemy.transform.position.x:0.00}";
    if (camera)
        text += $" | cam x={cameraObject.transform.position.x:0.00} zoom={camera.orthographicSize:0.00}";
    if (gameManager.fadeImage && gameManager.fadeImage.color.a > 0)
        text += $" | fade {gameManager.fadeImage.color.a:0.00}";
    text += $" | menu {(gameManager.menuPanel.gameObject.activeSelf ? "shown" : "hidden")}";
    text += $" | scene {SceneManager.GetActiveScene().name} paused={gameManager.isPaused} timeScale={Time.timeScale}";
    // While the mini-game panel is shown, the letter's text is printed, or (fade) when the letter
    // object is hidden.
    if (miniJuego && miniJuego.panelMinijuego.activeSelf)
        text += $" | letra {(miniJuego.textoLetra.gameObject.activeSelf ? miniJuego.textoLetra.text : "(fade)")}";
    if (audio)
        text += $" | music {(audio.emisorMusica.isPlaying ? audio.emisorMusica.clip.name : "-")}";
    return text;
}
