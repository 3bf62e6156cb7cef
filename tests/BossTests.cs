/*
 * Loads Boss_fight afresh in each test and drives it with the Play helpers and the Engine clock.
 * The tests check the boss's approach and the timing of its attacks, the damage it takes from
 * bullet, katana and ultimate, and its capped turning. They also check what the defeat sequence
 * shows and when.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests
{
    [Fact]
    public void BossWalksAtThePlayerAttacksOnItsCooldownForTwoAndTakesBulletKatanaAndUltimateDamage()
    {
        Play.Load("Boss_fight");
        var boss = Play.Obj("Boss");
        var script = boss.GetComponent<Boss>();
        var bar = Play.Get<Slider>("boss hp");
        Engine.Run(1);
        Assert.InRange(boss.transform.position.y, 4.45f, 4.55f);
        Play.Hit(Play.Bullet, boss);
        // The boss goes from 20 to 19 on a bullet, and a slash then takes it to 17, so the slider
        // must track hp.
        Assert.Equal(19, script.hp);
        Play.Hit(Play.Slash, boss);
        Assert.Equal(17, bar.value);
        Engine.Run(0.4f);
        Assert.Equal(Color.white, script.sr.color);

        var hitboxes = new[] { script.spinHitbox, script.punchHitbox, script.dashHitbox };
        // Stepping one frame at a time pins the first active hitbox to Time.time, which must fall
        // between 2.98 and 3.06.
        while (!hitboxes.Any(h => h.activeSelf))
            Engine.Frame();
        Assert.InRange(Time.time, 2.98f, 3.06f);
        Engine.Run(0.2f);
        // The player starts at 10 hp, so reading 8 means the attack cost two.
        Assert.Equal(8, Play.Get<PlayerHitbox>("player").hp);

        Play.AimAt(boss.transform.position);
        Input.Press(KeyCode.R);
        Engine.Run(0.5f);
        // Holding R for 0.5 s must leave 17 - 0.2 * 23 = 12.4, within 0.01, and the slider must
        // equal it exactly.
        Assert.Equal(17 - 0.2f * 23, script.hp, 0.01f);
        Assert.Equal(script.hp, bar.value);
    }

    [Fact]
    public void BossTurnsTowardThePlayerNoFasterThanRotationSpeed()
    {
        Play.Load("Boss_fight");
        var boss = Play.Obj("Boss").transform;
        var player = Play.Obj("player").transform;
        Input.mousePosition = new Vector3(20, 0, 0);
        Play.Tap(KeyCode.Mouse1);
        Play.Tap(KeyCode.Mouse1);
        Engine.Run(0.3f);
        // Two Mouse1 taps move the player past the boss; a z angle of 90 * Time.time means the
        // boss has turned at its capped rate since load.
        Assert.Equal(90 * Time.time, boss.eulerAngles.z, 0.5f);

        Engine.Run(0.6f);
        var toPlayer = player.position - Play.Obj("sprite").transform.position;
        // After the extra 0.6 s the turn has caught up: the angle from the boss's sprite to the
        // player plus 90 degrees.
        Assert.Equal(Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg + 90, boss.eulerAngles.z, 1);
    }

    [Fact]
    public void AtZeroHpTheBossGoesTheDefeatShowsTheHudHidesAndTheEndPanelFollowsFourSecondsLater()
    {
        Play.Load("Boss_fight");
        var boss = Play.Obj("Boss");
        var script = boss.GetComponent<Boss>();
        while (script.hp > 0)
            Play.Hit(Play.Slash, boss);
        Assert.True(Play.Gone(boss));
        Assert.True(Play.Obj("defeat").activeSelf);
        Assert.True(Play.Obj("effects").activeSelf);
        Assert.False(Play.Obj("HUD").activeSelf);
        // The stub's Debug.Log writes to Console.Error, so stderr is captured during the wait and
        // restored before asserting, so later output still reaches the console.
        var errors = new StringWriter();
        var before = Console.Error;
        Console.SetError(errors);
        Engine.Run(3.8f);
        Console.SetError(before);
        Assert.DoesNotContain("Bossdefeatcustsence", errors.ToString());
        Assert.False(Play.Obj("end panel").activeSelf);
        // The end panel must switch on between 3.8 and 4.0 s after defeat.
        Engine.Run(0.2f);
        Assert.True(Play.Obj("end panel").activeSelf);
    }
}
