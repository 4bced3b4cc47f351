/*
 * Tests the mask mini-game: opening pauses the manager and shows the panel, and the letter stays
 * hidden while a black fade runs. After that, each letter of the combo must be typed in order
 * before the timer runs out. Combos come from the MiniGame helper, and every test gives one combo
 * or none.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MiniGameTests : SceneTest
{
    /// <summary>
    /// Advances one step and then starts the mini-game, returning the same instance so it can wrap
    /// the MiniGame helper.
    /// </summary>
    static MiniJuegoMascara Open(MiniJuegoMascara game)
    {
        Engine.Step();
        game.IniciarMinijuego();
        return game;
    }

    [Fact]
    public void RightKeysAfterTheFadeWinAndUnpause()
    {
        var manager = Manager();
        var game = Open(MiniGame("wd"));
        Assert.True(manager.isPaused);
        Assert.True(game.panelMinijuego.activeSelf);
        Assert.False(game.textoLetra.gameObject.activeSelf);

        // After 61 steps the fade is over: the black image is off, and the first letter of "wd"
        // shows in upper case at posW's anchor (0, 1).
        Engine.Step(61);
        Assert.False(game.imagenNegraFade.gameObject.activeSelf);
        Assert.Equal(0, game.imagenNegraFade.color.a);
        Assert.Equal("W", game.textoLetra.text);
        Assert.Equal(new Vector2(0, 1), game.textoLetra.rectTransform.anchoredPosition);

        // A right key moves to the next letter and its position anchor. The last right key closes
        // the panel and unpauses.
        Tap(KeyCode.W);
        Assert.Equal("D", game.textoLetra.text);
        Assert.Equal(new Vector2(1, 0), game.textoLetra.rectTransform.anchoredPosition);
        Tap(KeyCode.D);
        Assert.False(game.panelMinijuego.activeSelf);
        Assert.False(manager.isPaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WrongKeyShakesAndRestartsButMouseClicksAreIgnored()
    {
        Manager();
        var game = Open(MiniGame("was"));
        Engine.Step(61);
        Tap(KeyCode.W);
        // A mouse click is not counted as a wrong key, so the expected letter stays "A", the
        // second of "was".
        Tap(KeyCode.Mouse0);
        Assert.Equal("A", game.textoLetra.text);

        // S while A is expected shakes the panel off zero at once and restarts the combo at W.
        // After 15 steps the shake has settled back to zero.
        Engine.Press(KeyCode.S);
        Engine.Step();
        Assert.NotEqual(Vector2.zero, game.rectPanel.anchoredPosition);
        Assert.Equal("W", game.textoLetra.text);
        Engine.Step(15);
        Assert.Equal(Vector2.zero, game.rectPanel.anchoredPosition);
    }

    [Fact]
    public void RunningOutOfTimeFailsAndUnpauses()
    {
        var manager = Manager();
        var game = MiniGame("wasd");
        game.tiempoLimite = 1;
        Open(game);
        Engine.Step(61);
        // With tiempoLimite 1, 30 steps into play the timer fill is about half. The next 31 steps
        // run it out, which closes the game and unpauses.
        Engine.Step(30);
        Assert.InRange(game.imagenTemporizador.fillAmount, 0.45f, 0.55f);
        Engine.Step(31);
        Assert.False(game.panelMinijuego.activeSelf);
        Assert.False(manager.isPaused);
    }

    [Fact]
    public void WithoutCombosNothingOpens()
    {
        var manager = Manager();
        // An empty combo list leaves the panel hidden and the game unpaused.
        var game = Open(MiniGame());
        Assert.False(game.panelMinijuego.activeSelf);
        Assert.False(manager.isPaused);
    }
}
