/*
 * These tests exercise the camera follow and zoom controller and the two parallax components on
 * the stub engine. They place objects, step frames, and compare positions, zoom and console output
 * with expected numbers. Near allows 0.05 either way for eased values, while the parallax tests
 * compare exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class CameraTests : SceneTest
{
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

    [Fact]
    public void FollowsTheTargetWithOffsetAndLookAhead()
    {
        var target = Place("Target", 0);
        var camera = CameraOn(target.transform);
        Engine.Press(KeyCode.D);
        Engine.Step();
        target.transform.position = new Vector3(10, 0);
        Engine.Step(300);
        // The expected 13 is the target's 10 plus a look-ahead of 3 toward D, with y 2 and z −10
        // as the expected offsets.
        Near(13, camera.transform.position.x);
        Near(2, camera.transform.position.y);
        Near(-10, camera.transform.position.z);

        Engine.Release(KeyCode.D);
        Engine.Press(KeyCode.A);
        Engine.Step(300);
        Engine.Release(KeyCode.A);
        Engine.Step(300);
        // After A is held and then released, the test expects 7, which is 10 minus 3, so the
        // look-ahead keeps the last direction instead of returning to 0.
        Near(7, camera.transform.position.x);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ZoomEasesTowardTheDefault(bool orthographic)
    {
        var controller = CameraOn(Place("Target", 0).transform);
        var camera = controller.GetComponent<Camera>();
        camera.orthographic = orthographic;
        Engine.Set(controller, "defaultZoom", 20f);
        Engine.Step(30);
        float zoom = orthographic ? camera.orthographicSize : camera.fieldOfView;
        float start = orthographic ? 5 : 60;
        // After 30 frames, the zoom must sit at least 1 away from both its start (size 5, or a 60°
        // field of view) and 20, so it has to ease rather than jump.
        Assert.InRange(zoom, Math.Min(start, 20) + 1, Math.Max(start, 20) - 1);
        Engine.Step(300);
        Near(20, orthographic ? camera.orthographicSize : camera.fieldOfView);
    }

    [Fact]
    public void FocusOnTargetAndResetFocus()
    {
        var target = Place("Target", 0);
        var controller = CameraOn(target.transform);
        var camera = controller.GetComponent<Camera>();
        Engine.Step();
        controller.FocusOnTarget();
        Engine.Step(300);
        Near(10, controller.transform.position.x);
        Near(7, controller.transform.position.y);
        Near(80, camera.fieldOfView);

        controller.ResetFocus();
        Engine.Step(300);
        Near(0, controller.transform.position.x);
        Near(0, controller.transform.position.y);
        Near(3, camera.fieldOfView);
    }

    [Fact]
    public void ParallaxLayersMoveByTheCameraMovementTimesTheirFactors()
    {
        var player = Player();
        var cameraObject = Place("Main Camera", 0, 0, "MainCamera");
        cameraObject.AddComponent<Camera>();
        var parallax = cameraObject.AddComponent<ParallaxController>();
        var layer = Place("Montes", 0).transform;
        Engine.Set(parallax, "player", player);
        Engine.Set(parallax, "layers", new List<ParallaxController.ParallaxLayer>
        {
            new ParallaxController.ParallaxLayer { background = layer, horizontalFactor = 0.5f, verticalFactor = 0.25f }
        });
        Engine.Step();
        cameraObject.transform.position = new Vector3(4, 2);
        Engine.Step();
        // The camera moved by (4, 2), so the layer is expected to move by 4·0.5 = 2 and 2·0.25 =
        // 0.5.
        Assert.Equal(new Vector3(2, 0.5f), layer.position);

        // With fallingEvent set, the layer must hold still while the camera moves another 4.
        player.fallingEvent = true;
        cameraObject.transform.position = new Vector3(8, 2);
        Engine.Step();
        Assert.Equal(new Vector3(2, 0.5f), layer.position);
    }

    [Fact]
    public void LoopingLayerFollowsTheCameraAndShiftsByItsWidth()
    {
        var cameraObject = Place("Main Camera", 0, 0, "MainCamera");
        cameraObject.AddComponent<Camera>();
        var sky = Place("Cielo", 1);
        sky.AddComponent<SpriteRenderer>().size = new Vector2(10, 1);
        Engine.Set(cameraObject.AddComponent<ParallaxLoopManager>(), "layers", new List<ParallaxLoopManager.ParallaxLayer>
        {
            new ParallaxLoopManager.ParallaxLayer { background = sky.transform, parallaxFactor = 0.5f }
        });
        Engine.Step();
        cameraObject.transform.position = new Vector3(4, 0);
        Engine.Step();
        // The sky starts at x 1 and takes half the camera's move: 1 + 4·0.5 = 3.
        Assert.Equal(3, sky.transform.position.x);

        cameraObject.transform.position = new Vector3(24, 0);
        Engine.Step();
        // A move of 20 gives 3 + 10 = 13, and the expectation adds one shift by the sprite width
        // of 10, giving 23.
        Assert.Equal(23, sky.transform.position.x);
        cameraObject.transform.position = new Vector3(-24, 0);
        Engine.Step();
        // A move of −48 gives 23 − 24 = −1, and one shift back by 10 gives −11. Only one shift is
        // expected per step, though −11 is still 13 from the camera.
        Assert.Equal(-11, sky.transform.position.x);
    }

    [Fact]
    public void LoopingLayerWithoutASpriteWarns()
    {
        var output = new StringWriter();
        // Output is redirected so the stub's LogWarning, which writes a Warning: prefix, can be
        // searched.
        Console.SetOut(output);
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Engine.Set(camera.AddComponent<ParallaxLoopManager>(), "layers", new List<ParallaxLoopManager.ParallaxLayer>
        {
            new ParallaxLoopManager.ParallaxLayer { name = "Cielo", background = Place("Cielo", 0).transform }
        });
        Engine.Step();
        Assert.Contains("Warning: El objeto Cielo no tiene SpriteRenderer", output.ToString());
    }
}
