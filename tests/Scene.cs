using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new empty world and builds the part of the scene it needs.
public abstract class SceneTest
{
    protected SceneTest() => Engine.Reset();

    protected static GameObject Place(string name, float x, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y);
        return go;
    }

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
        manager.menuPanel.gameObject.SetActive(false);
        manager.fadeImage = new GameObject("Fade").AddComponent<Image>();
        return manager;
    }

    protected static PlayerMovement Player(float x = 0)
    {
        var go = Place("Player", x);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        return go.AddComponent<PlayerMovement>();
    }
}
