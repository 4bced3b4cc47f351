using UnityEngine;
using Xunit;

public class ManagerTests : SceneTest
{
    [Fact]
    public void EscapePausesAndResumesWithThePanel()
    {
        var manager = Manager();
        Tap(KeyCode.Escape);
        Assert.True(manager.isPaused);
        Assert.True(manager.menuPanel.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        Tap(KeyCode.Escape);
        Assert.False(manager.isPaused);
        Assert.False(manager.menuPanel.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }
}
