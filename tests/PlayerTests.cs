using UnityEngine;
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
        Assert.InRange(player.transform.position.x, 4.8f, 5.01f);
        Assert.Equal(1, player.transform.localScale.x);
        Assert.True(player.GetComponent<Animator>().GetBool("isMoving"));

        Engine.Release(KeyCode.D);
        Engine.Press(KeyCode.A);
        Engine.Step(2);
        Assert.Equal(-1, player.transform.localScale.x);
    }
}
