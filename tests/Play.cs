using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes of host/ as a user would, with a seeded Random.</summary>
static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    public static void Load(string scene, int seed = 1)
    {
        Random.InitState(seed);
        Engine.Load(scene);
    }

    public static GameObject Obj(string name) => Engine.Objects.First(o => o.name == name);

    public static T Get<T>(string name) => Obj(name).GetComponent<T>();

    public static int Count(string name) => Engine.Objects.Count(o => o.name == name);

    public static bool Gone(GameObject go) => !Engine.Objects.Contains(go);

    public static void Tap(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
        Engine.Frame();
    }

    public static void AimAt(Vector3 world)
    {
        var camera = Camera.main.transform.position;
        Input.mousePosition = new Vector3(world.x - camera.x, world.y - camera.y, 0);
    }

    // A copy of one of the spawner's enemy prefabs, as the spawner makes them.
    public static GameObject Spawn(int kind, float x, float y) =>
        Object.Instantiate(Get<EnemySpawn>("EnemySpawn").enemies[kind], new Vector3(x, y, 0), Quaternion.identity);

    public static GameObject Bullet => Get<Gun>("gun").bullet;
    public static GameObject Slash => Get<katanaDirection>("katana").slashEfect;

    // One of the player's weapon prefabs laid on the target for a physics step.
    public static void Hit(GameObject weapon, GameObject target)
    {
        var copy = Object.Instantiate(weapon, target.transform.position, Quaternion.identity);
        Engine.Frame();
        Object.Destroy(copy);
        Engine.Frame();
    }
}
