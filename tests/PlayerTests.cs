/*
 * Tests player movement: walking and facing, sprint with its time limit and cooldown, and hiding
 * in safe zones. It also covers stair climbing that triggers the climax audio and camera move,
 * tutorial text, and the falling trigger and falling event. Keys are held through Engine.Press and
 * Release while the engine steps. Results are read from the transform, public flags, the renderer
 * colour and the linked audio, camera and manager objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void WalkMovesAtMovementSpeedAndFacesTheWay()
    {
        var player = Player();
        Engine.Press(KeyCode.D);
        Engine.Step(60);
        // Walking right for 60 steps is expected to cover about 5 units, facing right with
        // isMoving set.
        Assert.InRange(player.transform.position.x, 4.8f, 5.01f);
        Assert.Equal(1, player.transform.localScale.x);
        Assert.True(player.GetComponent<Animator>().GetBool("isMoving"));

        Engine.Release(KeyCode.D);
        Engine.Press(KeyCode.A);
        Engine.Step(2);
        Assert.Equal(-1, player.transform.localScale.x);
    }

    [Fact]
    public void SprintHeldTooLongPausesAndOpensTheMaskMiniGame()
    {
        var player = Player();
        player.runningSpeed = 10;
        player.gameManager = Manager();
        player.miniJuego = MiniGame("wasd");
        Engine.Press(KeyCode.D);
        Engine.Press(KeyCode.LeftShift);
        Engine.Step(31);
        Assert.True(player.isRunning);
        // At runningSpeed 10, running covers in 31 steps about the distance walking covers in 60.
        Assert.InRange(player.transform.position.x, 4.9f, 5.01f);

        // Holding sprint 160 more steps passes the limit: running stops, the manager pauses with
        // its menu panel shown, and the mask mini-game opens.
        Engine.Step(160);
        Assert.False(player.isRunning);
        Assert.True(player.gameManager.isPaused);
        Assert.True(player.miniJuego.panelMinijuego.activeSelf);
        Assert.True(player.gameManager.menuPanel.gameObject.activeSelf);
    }

    [Fact]
    public void SprintReleasedEarlyCoolsDownWithoutPenalty()
    {
        var player = Player();
        Engine.Press(KeyCode.LeftShift);
        Engine.Step(10);
        Engine.Release(KeyCode.LeftShift);
        Engine.Step();
        Assert.False(player.isRunning);
        // Releasing sprint early stops running and starts a cooldown with canRun false. About 185
        // steps later it is back to true.
        Assert.False(player.canRun);

        Engine.Step(185);
        Assert.True(player.canRun);

        Engine.Press(KeyCode.LeftShift);
        Engine.Step();
        // A stairs trigger placed over the player mid-sprint keeps canRun false even 200 steps
        // after release, past the normal cooldown.
        Box(Place("Escaleras", 0, 0, "Escaleras"), 2, 10, true);
        Engine.Step();
        Engine.Release(KeyCode.LeftShift);
        Engine.Step(200);
        Assert.False(player.isRunning);
        Assert.False(player.canRun);
    }

    [Fact]
    public void SafeZoneHidesThePlayerFromAnEnemyInFront()
    {
        var player = Player();
        // The zone is centred on the player. The enemy at -2 faces right with the player in front,
        // yet stays Quieto while the player shows grey.
        Box(Place("SafeZone", 0, 0, "SafeZone"), 2, 2, true);
        var enemy = Enemy(-2, player);
        Engine.Step(10);
        Assert.True(player.isInSafeZone);
        Assert.Equal(Color.grey, player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(EnemigoBehavior.EnemyState.Quieto, enemy.currentState);

        Engine.Press(KeyCode.D);
        // After 25 steps right the player has left the zone, whose edge is at x 1. The colour goes
        // back to white and the same enemy now chases.
        Engine.Step(25);
        Assert.False(player.isInSafeZone);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(EnemigoBehavior.EnemyState.Persiguiendo, enemy.currentState);
    }

    [Fact]
    public void StairsClimbWithoutSprintAndLeavingStartsTheClimax()
    {
        var player = Player();
        player.audio = Audio();
        player.camara = CameraOn(player.transform);
        // The stairs at x 2 span 1 to 3 and stand 10 tall. After 24 steps walking right the player
        // is on them: sprint stays off and y rises above 0.5.
        Box(Place("Escaleras", 2, 0, "Escaleras"), 2, 10, true);
        Engine.Press(KeyCode.D);
        Engine.Step(24);
        Engine.Press(KeyCode.LeftShift);
        Engine.Step();
        Assert.False(player.canRun);
        Assert.False(player.isRunning);
        Assert.True(player.transform.position.y > 0.5f);

        Engine.Step(20);
        float y = player.transform.position.y;
        Engine.Step(2);
        // Two more steps leave y unchanged, so the climb has ended.
        Assert.Equal(y, player.transform.position.y);
        Assert.True(player.canRun);
        Assert.Same(player.audio.climax, player.audio.emisorMusica.clip);
        Assert.True(player.audio.emisorMusica.isPlaying);
        Assert.True(player.audio.emisorVidrio.isPlaying);
        // The Audio helper started ambient and concrete at 0.3, so 1 here means leaving the stairs
        // raised both.
        Assert.Equal(1, player.audio.emisorAmbiente.volume);
        Assert.Equal(1, player.audio.emisorConcreto.volume);

        Engine.Release(KeyCode.D);
        Engine.Step(240);
        // CameraOn puts newTarget at (10, 5), and 240 steps later the camera's x has reached it.
        Assert.InRange(player.camara.transform.position.x, 9.8f, 10.2f);
    }

    [Fact]
    public void TutorialTextShowsOnlyInside()
    {
        var player = Player();
        player.tutorial = new GameObject("Tutorial").AddComponent<TMPro.TextMeshProUGUI>();
        player.tutorial.gameObject.SetActive(false);
        // The trigger at x 2, 1 wide, spans 1.5 to 2.5. The text is on after 25 steps and off
        // again 20 steps later, once the player has walked past.
        Box(Place("Tutorial", 2, 0, "Tutorial"), 1, 1, true);
        Engine.Press(KeyCode.D);
        Engine.Step(25);
        Assert.True(player.tutorial.gameObject.activeSelf);
        Engine.Step(20);
        Assert.False(player.tutorial.gameObject.activeSelf);
    }

    [Fact]
    public void FallingTriggerLoadsTheMenu()
    {
        var player = Player();
        player.gameManager = Manager();
        // The trigger sits on the player, so within two steps the manager loads the "Menu" scene.
        Box(Place("Caida", 0, 0, "FallingTrigguer"), 1, 1, true);
        Engine.Step(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FallingEventFreezesThenDropsThePlayerAndResetsTheCamera()
    {
        var player = Player();
        player.camara = CameraOn(player.transform);
        Engine.Step();
        // The coroutine is started directly. Holding D for 175 steps does not move the player from
        // the origin, and the camera field of view stays at 60.
        player.StartCoroutine(player.FallingEvent());
        Engine.Press(KeyCode.D);
        Engine.Step(175);
        Assert.Equal(0, player.transform.position.x);
        Assert.Equal(0, player.transform.position.y);
        var camera = player.camara.GetComponent<Camera>();
        Assert.Equal(60, camera.fieldOfView, 2);

        Engine.Step(65);
        // 65 steps later the player drops at a fixed velocity of (0, -1.5), near y -1.5, while the
        // field of view narrows below 40.
        Assert.Equal(new Vector2(0, -1.5f), player.GetComponent<Rigidbody2D>().velocity);
        Assert.InRange(player.transform.position.y, -1.6f, -1.4f);
        Assert.True(camera.fieldOfView < 40);
    }
}
