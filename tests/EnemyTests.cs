/*
 * Checks the enemy spawner and the three enemy kinds in lvl_1. Each enemy is placed with
 * Play.Spawn or left to the spawner, run on the Engine clock, and hit with copies of the player's
 * weapon prefabs through Play.Hit. Positions give the chase speeds, and hp values give the damage
 * per weapon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Names that copies of the three spawner prefabs carry, so enemies of any kind can be counted
    /// together.
    /// </summary>
    static readonly string[] Kinds = { "Noctespina(Clone)", "Leimer(Clone)", "TesserBlow(Clone)" };

    [Fact]
    public void SpawnerAddsARandomEnemyEverySpawnInterval()
    {
        Play.Load("lvl_1");
        Engine.Run(4.9f);
        Assert.DoesNotContain(Engine.Objects, o => Kinds.Contains(o.name));
        // The first enemy must appear between 4.9 and 5.1 s, at an x from 9.5 to 10.
        Engine.Run(0.2f);
        var first = Assert.Single(Engine.Objects, o => Kinds.Contains(o.name));
        Assert.InRange(first.transform.position.x, 9.5f, 10);
        Engine.Run(5);
        Assert.Equal(2, Engine.Objects.Count(o => Kinds.Contains(o.name)));
    }

    [Fact]
    public void NoctespinaChasesTakesOneFromABulletTwoFromTheKatanaAndDiesAtZero()
    {
        Play.Load("lvl_1");
        var enemy = Play.Spawn(0, 3, 0);
        var script = enemy.GetComponent<Noctespina>();
        Engine.Run(0.25f);
        // From x 3, moving about 0.5 in 0.25 s means roughly 2 units a second toward the player.
        Assert.InRange(enemy.transform.position.x, 2.45f, 2.55f);

        Play.Hit(Play.Bullet, enemy);
        // The bullet takes 4 to 3, the slash 3 to 1, and the last bullet reaches 0, yet removal
        // waits until within 0.4 s.
        Assert.Equal(3, script.hp);
        Play.Hit(Play.Slash, enemy);
        Assert.Equal(1, script.hp);
        Play.Hit(Play.Bullet, enemy);
        Assert.False(Play.Gone(enemy));
        Engine.Run(0.4f);
        Assert.True(Play.Gone(enemy));
    }

    [Fact]
    public void LeimerChasesUntilThePlayerIsInItsAreaThenStopsShootsAndDies()
    {
        Play.Load("lvl_1");
        var leimer = Play.Spawn(1, 8, 0);
        var hitbox = leimer.transform.Find("hitbox").gameObject;
        Engine.Run(1);
        Assert.InRange(leimer.transform.position.x, 5.9f, 6.1f);
        Engine.Run(1);
        float x = leimer.transform.position.x;
        // From x 8: 6 after one second, then about 4.5, after which it must hold still.
        Assert.InRange(x, 4.4f, 4.55f);
        Engine.Run(1);
        Assert.Equal(x, leimer.transform.position.x);
        Assert.True(Play.Count("purple(Clone)") > 0);
        Assert.True(Play.Get<PlayerHitbox>("player").hp < 10);

        Play.Hit(Play.Bullet, hitbox);
        // Damage lands on the child hitbox, 3 to 2 on a bullet.
        Assert.Equal(2, hitbox.GetComponent<LeimerHitbox>().hp);
        Play.Hit(Play.Slash, hitbox);
        Engine.Run(0.4f);
        Assert.True(Play.Gone(leimer));
    }

    [Fact]
    public void TesserBlowChasesUntilThePlayerIsInItsAreaThenWarnsFiresTheLaserAndDiesByItsHitbox()
    {
        Play.Load("lvl_1");
        var tesser = Play.Spawn(2, 8, 0);
        var hitbox = tesser.transform.Find("hitbox").gameObject;
        Engine.Run(1);
        Assert.InRange(tesser.transform.position.x, 6.4f, 6.6f);
        Engine.Run(2.2f);
        float x = tesser.transform.position.x;
        // At 1.5 units a second from x 8 it stops near 3.45. The warning comes before the laser,
        // and the laser costs the player one hp.
        Assert.InRange(x, 3.4f, 3.5f);
        Assert.Equal(1, Play.Count("warning(Clone)"));
        Assert.Equal(0, Play.Count("laser(Clone)"));
        Engine.Run(1);
        Assert.Equal(x, tesser.transform.position.x);
        Assert.Equal(1, Play.Count("laser(Clone)"));
        Assert.Equal(9, Play.Get<PlayerHitbox>("player").hp);

        Play.Hit(Play.Bullet, hitbox);
        Assert.Equal(2, hitbox.GetComponent<Tessserhitbox>().hp);
        Play.Hit(Play.Slash, hitbox);
        // With no Engine.Run after the slash, this kind must vanish at once, unlike Leimer.
        Assert.True(Play.Gone(tesser));
    }
}
