/*
 * Checks the game manager's pause toggle, timed fade and scene switching, the menu's scene load
 * and quit, and the audio manager's track helpers. Effects are read back through Time.timeScale,
 * the active scene name and panel activity. Where log text matters, console output is captured
 * first.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class ManagerTests : SceneTest
{
    /// <summary>
    /// Console.SetOut replaces the process-wide writer, so the returned writer collects everything
    /// written after this call. That includes the manager's and menu's log lines.
    /// </summary>
    static StringWriter CaptureLog()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    [Fact]
    public void EscapePausesAndResumesWithThePanel()
    {
        var manager = Manager();
        // A tap holds the key for one step and releases it on the next, so each tap toggles the
        // pause once.
        Tap(KeyCode.Escape);
        Assert.True(manager.isPaused);
        Assert.True(manager.menuPanel.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        Tap(KeyCode.Escape);
        Assert.False(manager.isPaused);
        Assert.False(manager.menuPanel.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelFadeGoesFromOpaqueToClearOnScaledTime()
    {
        var manager = Manager();
        manager.fadeDuration = 1;
        Engine.Step();
        manager.ReiniciarNivelConFade();
        Assert.InRange(manager.fadeImage.color.a, 0.95f, 1);
        Engine.Step(29);
        // After 29 steps of a 1-unit fade, alpha is about halfway from 1 to 0.
        Assert.InRange(manager.fadeImage.color.a, 0.45f, 0.55f);

        manager.SetPause(true);
        // While paused, timeScale is 0, as the previous test asserts. These 60 steps leave alpha
        // unchanged, which shows the fade runs on scaled time.
        Engine.Step(60);
        Assert.InRange(manager.fadeImage.color.a, 0.45f, 0.55f);
        manager.SetPause(false);
        Engine.Step(32);
        Assert.Equal(0, manager.fadeImage.color.a);
    }

    [Fact]
    public void SceneChangesKeepTheFirstManagerOnly()
    {
        var manager = Manager();
        var menu = new GameObject("Menu").AddComponent<MenuManager>();
        var level = new GameObject("Level");
        Engine.Step();
        manager.CambiarEscena("Otra");
        Assert.Equal("Otra", SceneManager.GetActiveScene().name);
        // Assert.False on a UnityEngine.Object is true once it is destroyed, so the scene change
        // removed "Level" but kept the manager.
        Assert.False(level);
        Assert.True(manager);

        menu = new GameObject("Menu").AddComponent<MenuManager>();
        menu.CargarEscena("Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        var log = CaptureLog();
        // An empty name only logs a warning; the active scene stays "Menu".
        manager.CambiarEscena("");
        Assert.Contains("Error: ¡Cuidado!", log.ToString());
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        var second = Manager();
        Engine.Step();
        // A second manager destroys itself within a step, and the static instance still points to
        // the first.
        Assert.False(second);
        Assert.Same(manager, GameManager.instance);
    }

    [Fact]
    public void QuitLogsAndStopsTheApplication()
    {
        var log = CaptureLog();
        new GameObject("Menu").AddComponent<MenuManager>().SalirDelJuego();
        Assert.Contains("Cerrando aplicación...", log.ToString());
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void AudioSwapsPlaysAndRaisesTracks()
    {
        var audio = Audio();
        var clip = new AudioClip();
        // With loop false, the clip is assigned, looping is off and playback starts at once.
        audio.CambiarPista(audio.emisorAmbiente, clip, false);
        Assert.Same(clip, audio.emisorAmbiente.clip);
        Assert.False(audio.emisorAmbiente.loop);
        Assert.True(audio.emisorAmbiente.isPlaying);

        // A null clip or a null source is ignored, so the ambient emitter keeps the earlier clip.
        audio.CambiarPista(audio.emisorAmbiente, null);
        audio.CambiarPista(null, audio.climax);
        Assert.Same(clip, audio.emisorAmbiente.clip);

        audio.PonerMusicaCombate(audio.climax);
        Assert.Same(audio.climax, audio.emisorMusica.clip);
        Assert.True(audio.emisorMusica.loop);
        Assert.True(audio.emisorMusica.isPlaying);

        audio.DarlePlay(audio.emisorVidrio);
        Assert.True(audio.emisorVidrio.isPlaying);
        audio.SubirVolumen(audio.emisorConcreto);
        // The Audio helper starts the concrete emitter at 0.3, so 1 shows the raise took effect.
        Assert.Equal(1, audio.emisorConcreto.volume);
    }
}
