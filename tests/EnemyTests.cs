/*
 * Tests the enemy's patrol loop, chase and stop, wait-then-return cycle, line-of-sight limits and
 * its catch rule. Each test builds a small scene with the SceneTest helpers, advances the engine a
 * set number of steps, and then reads the enemy's state, position or facing scale, or the player's
 * position.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;
using State = EnemigoBehavior.EnemyState;

public class EnemyTests : SceneTest
{
    [Fact]
    public void PatrolWalksTheWaypointsInALoopHorizontally()
    {
        // The player at -50 is behind an enemy that faces right and is far away, so no chase
        // starts and only the patrol moves the enemy.
        var enemy = Enemy(0, Player(-50));
        enemy.puedePatrullar = true;
        enemy.patrolSpeed = 3;
        // Waypoint A sits at y 0.5, but the last assert expects y to stay 0, so the patrol follows
        // waypoints along x only.
        enemy.waypoints = new[] { Place("A", 3, 0.5f).transform, Place("B", -3).transform };
        Engine.Step(57);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Patrullar"));
        Assert.InRange(enemy.transform.position.x, 2.8f, 3f);
        // A localScale.x of 1 means facing right toward A; after it turns toward B the scale flips
        // to -1.
        Assert.Equal(1, enemy.transform.localScale.x);
        Engine.Step(114);
        Assert.InRange(enemy.transform.position.x, -3f, -2.8f);
        Assert.Equal(-1, enemy.transform.localScale.x);
        Engine.Step(114);
        Assert.InRange(enemy.transform.position.x, 2.8f, 3f);
        Assert.Equal(0, enemy.transform.position.y);
    }

    [Fact]
    public void ChasesToStoppingDistanceThenWaitsAndReturnsToSpawn()
    {
        var player = Player(3);
        // The player at x 3, level with the enemy, is inside the detection box. The enemy is
        // expected to stop near x 1.8, about 1.2 short of the player, rather than walk into them.
        var enemy = Enemy(0, player);
        Engine.Step(60);
        Assert.Equal(State.Persiguiendo, enemy.currentState);
        Assert.InRange(enemy.transform.position.x, 1.75f, 1.86f);

        // Lifting the enemy 0.5 starts the return trip from off the spawn row; only x is checked
        // once it is back at spawn.
        enemy.transform.position += new Vector3(0, 0.5f);
        // At x 30 the player is far beyond the range that already fails at 5.5, so sight is lost
        // and the chain Persiguiendo, Esperando, Retornando, Quieto follows.
        player.transform.position = new Vector3(30, 0);
        Engine.Step(115);
        Assert.Equal(State.Esperando, enemy.currentState);
        Engine.Step(10);
        Assert.Equal(State.Retornando, enemy.currentState);
        Engine.Step(120);
        Assert.Equal(State.Quieto, enemy.currentState);
        Assert.InRange(enemy.transform.position.x, -0.05f, 0.05f);
    }

    [Fact]
    public void LosingSightWhilePatrollingResumesThePatrolAfterWaiting()
    {
        var player = Player(3);
        var enemy = Enemy(0, player);
        enemy.puedePatrullar = true;
        // With patrol on, losing sight ends the wait in Patrullando instead of Retornando.
        enemy.waypoints = new[] { Place("A", 10).transform };
        Engine.Step(2);
        Assert.Equal(State.Persiguiendo, enemy.currentState);
        player.transform.position = new Vector3(30, 0);
        Engine.Step(115);
        Assert.Equal(State.Esperando, enemy.currentState);
        Engine.Step(10);
        Assert.Equal(State.Patrullando, enemy.currentState);
    }

    /// <summary>
    /// The enemy at x 0 faces right. Each case moves the player out of the clear box in front of it
    /// or puts a wall in the way, and the enemy must stay Quieto.
    /// </summary>
    [Theory]
    [InlineData(3, 0, true)]   // behind a wall on a layer in obstacleMask
    [InlineData(-3, 0, false)] // behind its back
    [InlineData(5.5f, 0, false)] // past detectionRange
    [InlineData(3, 2, false)]  // outside detectionWidth
    public void DoesNotSeeThePlayerOutsideTheClearBoxInFront(float x, float y, bool wall)
    {
        var player = Player(x);
        player.transform.position = new Vector3(x, y);
        var enemy = Enemy(0, player);
        // A solid 3-tall box at x 1.5 on layer 8 matches the 1 << 8 obstacleMask set by the Enemy
        // helper, so it blocks the line to the player at 3.
        if (wall) Box(Place("Muro", 1.5f), 0.5f, 3, false).gameObject.layer = 8;
        Engine.Step(10);
        Assert.Equal(State.Quieto, enemy.currentState);
    }

    [Fact]
    public void CaughtOutsideASafeZoneRespawnsThePlayer()
    {
        var player = Player();
        // The enemy's trigger at x 3 is on the player's path. Being caught sends the player back
        // near the start, so x ends between 0 and 1.
        Enemy(3, player);
        Engine.Press(KeyCode.D);
        Engine.Step(30);
        Assert.InRange(player.transform.position.x, 0, 1);
    }

    [Fact]
    public void NotCaughtInsideASafeZone()
    {
        var player = Player();
        Enemy(3, player);
        // The zone at 2.5, 3 wide, spans x 1 to 4 and covers the enemy's spot. The player keeps
        // walking and is not sent back.
        Box(Place("SafeZone", 2.5f, 0, "SafeZone"), 3, 2, true);
        Engine.Press(KeyCode.D);
        Engine.Step(30);
        Assert.InRange(player.transform.position.x, 2.3f, 2.5f);
    }
}
