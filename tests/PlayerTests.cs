/*
 * Checks the player's controls in lvl_1, plus one timer check in Boss_fight: movement, dash,
 * weapon swap, katana, gun, explosion, ultimate, timer, pause menu and damage. Each test reloads
 * with seed 1 and drives input through Input.Press, Release and Play.Tap. One Tap costs two
 * frames, which the timings below allow for. Cooldowns are bracketed by running the clock to just
 * before and just after the expected moment.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WasdMovesAtSpeedDiagonalsNoFasterAndFacingFollowsTheCursor()
    {
        Play.Load("lvl_1");
        var player = Play.Obj("player").transform;
        Input.Press(KeyCode.D);
        Engine.Run(1);
        // One second of D gives an x near 5, so the move speed is 5.
        Assert.InRange(player.position.x, 4.8f, 5.01f);
        Assert.Equal(true, Play.Get<Animator>("player").values["run"]);

        Input.Press(KeyCode.W);
        var start = player.position;
        Engine.Run(1);
        // A diagonal still covers about 5, and y gains near 3.5 (5 / √2 ≈ 3.54), so diagonal input
        // is normalised.
        Assert.InRange((player.position - start).magnitude, 4.9f, 5.01f);
        Assert.InRange(player.position.y - start.y, 3.4f, 3.6f);

        Input.mousePosition = new Vector3(-20, 0, 0);
        Engine.Frame();
        // A cursor to the left turns the player 180 degrees about y; to the right, back to 0.
        Assert.Equal(180, player.eulerAngles.y, 0.01f);
        Input.mousePosition = new Vector3(20, 0, 0);
        Engine.Frame();
        Assert.Equal(0, player.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void DashJumpsAlongTheLastMoveNotAgainBeforeTheCooldown()
    {
        Play.Load("lvl_1");
        var player = Play.Obj("player").transform;
        Input.Press(KeyCode.W);
        Engine.Run(0.2f);
        float y = player.position.y;
        Play.Tap(KeyCode.Space);
        // A dash moves 5 to 5.25 along the last direction, W here, and leaves two dash particles.
        Assert.InRange(player.position.y - y, 5, 5.25f);
        Assert.Equal(2, Play.Count("dash particle(Clone)"));

        y = player.position.y;
        Play.Tap(KeyCode.Space);
        // An immediate second tap adds only walking distance; after a further second the dash
        // works again.
        Assert.InRange(player.position.y - y, 0, 0.25f);
        Engine.Run(1);
        y = player.position.y;
        Play.Tap(KeyCode.Space);
        Assert.InRange(player.position.y - y, 5, 5.25f);
    }

    [Fact]
    public void QSwapsKatanaAndGun()
    {
        Play.Load("lvl_1");
        var katana = Play.Obj("katana");
        var gun = Play.Obj("gun");
        Play.Tap(KeyCode.Q);
        Assert.False(katana.activeSelf);
        Assert.True(gun.activeSelf);
        Play.Tap(KeyCode.Q);
        Assert.True(katana.activeSelf);
        Assert.False(gun.activeSelf);
    }

    [Fact]
    public void KatanaSwingSweepsThePivotSpawnsTheFlySlashAndShowsIcon1()
    {
        Play.Load("lvl_1");
        var katana = Play.Obj("katana");
        var icon = Play.Obj("icon 1");
        Engine.Run(1);
        Assert.False(icon.activeSelf);

        Input.mousePosition = new Vector3(5, 0, 0);
        Play.Tap(KeyCode.Mouse0);
        float angle = katana.transform.eulerAngles.z;
        Engine.Frame();
        // One frame after the swing, the katana has turned by 120 * Step / 0.2, that is, a
        // 120-degree sweep over 0.2 s.
        Assert.Equal(angle + 120 * Engine.Step / 0.2f, katana.transform.eulerAngles.z, 0.1f);
        Assert.True(katana.GetComponent<Collider2D>().enabled);
        Assert.True(icon.activeSelf);
        // The fly-slash copy must sit at x 3.1.
        Assert.Equal(3.1f, Play.Obj("fly-slash(Clone)").transform.position.x, 0.01f);

        Engine.Run(1);
        // A second later the collider is off, the fly-slash gone and the cooldown icon cleared.
        Assert.False(katana.GetComponent<Collider2D>().enabled);
        Assert.Equal(0, Play.Count("fly-slash(Clone)"));
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void KatanaDashJumpsTowardTheCursorOnThreeChargesThatRefillOnlyWhenAllAreSpent()
    {
        Play.Load("lvl_1");
        var player = Play.Obj("player").transform;
        var hitbox = Play.Get<PlayerHitbox>("player");
        Input.mousePosition = new Vector3(20, 0, 0);
        // A Noctespina at x 4.6 stands near where the first dash of 4 ends.
        Play.Spawn(0, 4.6f, 0);

        // Taps Mouse1 toward the cursor at x 20 and checks the x distance covered.
        void Dash(float distance)
        {
            float x = player.position.x;
            Play.Tap(KeyCode.Mouse1);
            Assert.Equal(distance, player.position.x - x, 0.01f);
        }

        Dash(4);
        Engine.Run(0.1f);
        // The player must still have 10 hp after ending the dash beside that enemy.
        Assert.Equal(10, hitbox.hp);
        Dash(4);
        Engine.Run(3.5f);
        Dash(4);
        // The 3.5 s wait did not refill the two spent charges, so the fourth dash goes nowhere;
        // refilling starts only after the third.
        Dash(0);
        Assert.True(Play.Obj("icon 2").activeSelf);
        Engine.Run(3.1f);
        // Refilling takes between 3.1 and 3.2 s, including the Tap frames.
        Assert.False(Play.Obj("icon 2").activeSelf);
        Dash(4);
    }

    [Fact]
    public void GunFiresTowardTheCursorAndReloadsOnlyOnceEmptyAfterClipColldown()
    {
        Play.Load("lvl_1");
        Play.Tap(KeyCode.Q);
        var gun = Play.Get<Gun>("gun");
        var icon = Play.Obj("icon 3");
        Input.mousePosition = new Vector3(3, 4, 0);
        Play.Tap(KeyCode.Mouse0);
        Engine.Run(0.1f);
        var velocity = Play.Get<Rigidbody2D>("bullet(Clone)").velocity;
        Assert.Equal(15, velocity.magnitude, 0.01f);
        var aim = new Vector3(3, 4, 0) - gun.transform.position;
        // The cursor (3, 4) must give a bullet speed of 15, aimed along the unit vector from the
        // gun to that point.
        Assert.Equal(aim.x / aim.magnitude, velocity.x / 15, 0.01f);
        Assert.Equal(11, gun.clip);

        for (int i = 0; i < 10; i++)
            Play.Tap(KeyCode.Mouse0);
        Engine.Run(3);
        Assert.Equal(1, gun.clip);
        // One round left after three seconds, with no reload icon: nothing reloads until the clip
        // is empty.
        Assert.False(icon.activeSelf);

        Play.Tap(KeyCode.Mouse0);
        // The first tap fires the last round; the second only confirms that nothing more fires.
        Play.Tap(KeyCode.Mouse0);
        Assert.Equal(0, gun.clip);
        Assert.True(icon.activeSelf);
        Engine.Run(1.8f);
        Assert.Equal(0, gun.clip);
        Engine.Run(0.2f);
        // The reload ends between 1.8 and 2.0 s, refilling to 12.
        Assert.Equal(12, gun.clip);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void HeldRightButtonDropsAnExplosionAtTheCursorEveryExplocollwon()
    {
        Play.Load("lvl_1");
        Play.Tap(KeyCode.Q);
        var icon = Play.Obj("icon 4");
        Engine.Run(1.1f);
        Assert.False(icon.activeSelf);

        Input.mousePosition = new Vector3(3, 2, 0);
        Input.Press(KeyCode.Mouse1);
        Engine.Frame();
        var first = Play.Obj("explosion(Clone)");
        Assert.Equal(3, first.transform.position.x, 0.01f);
        Assert.Equal(2, first.transform.position.y, 0.01f);
        Assert.True(icon.activeSelf);
        Engine.Run(0.9f);
        // While Mouse1 is held the same explosion lasts past 0.9 s and is replaced by 1.1 s, one
        // at a time.
        Assert.Same(first, Play.Obj("explosion(Clone)"));
        Assert.Equal(1, Play.Count("explosion(Clone)"));
        Engine.Run(0.2f);
        Assert.True(Play.Gone(first));
        Assert.Equal(1, Play.Count("explosion(Clone)"));

        Input.Release(KeyCode.Mouse1);
        Engine.Run(1.1f);
        // After release no new explosion comes, and the cooldown icon clears within 1.1 s.
        Assert.Equal(0, Play.Count("explosion(Clone)"));
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void UltimateHidesTheWeaponsDrainsWhatStandsInTheBeamAndEndsOnReleaseOrAfterUltDuration()
    {
        Play.Load("lvl_1");
        var ultimate = Play.Obj("ultimate");
        var icon = Play.Obj("icon 5");
        // The enemy at x 4 lies on the beam toward the cursor at x 10.
        var enemy = Play.Spawn(0, 4, 0);
        Input.mousePosition = new Vector3(10, 0, 0);
        Input.Press(KeyCode.R);
        Engine.Frame();
        Assert.True(ultimate.activeSelf);
        Assert.False(Play.Obj("katana").activeSelf);
        Assert.False(Play.Obj("gun").activeSelf);
        Assert.True(icon.activeSelf);
        Engine.Frame();
        Engine.Frame();
        // Two beam frames take the enemy from 4 to 3.
        Assert.Equal(3, enemy.GetComponent<Noctespina>().hp);

        Input.Release(KeyCode.R);
        Engine.Frame();
        Assert.False(ultimate.activeSelf);
        Engine.Run(7.5f);
        // The ultimate's cooldown icon stays on from 7.5 to 8 s after release.
        Assert.True(icon.activeSelf);
        Engine.Run(0.5f);
        Assert.False(icon.activeSelf);

        Input.Press(KeyCode.R);
        Engine.Run(1.9f);
        // Holding R, the ultimate must stop by itself between 1.9 and 2.1 s.
        Assert.True(ultimate.activeSelf);
        Engine.Run(0.2f);
        Assert.False(ultimate.activeSelf);
    }

    [Fact]
    public void TimerCountsDownAsMinutesAndSecondsThenShowsThePortalToTheBossFight()
    {
        Play.Load("Boss_fight");
        Engine.Run(0.5f);
        // "01:59" after 0.5 s and "00:13" after 1.5 s in lvl_1 fit a 120 s and a 15 s start shown
        // as whole seconds rounded down.
        Assert.Equal("01:59", Play.Get<TextMeshProUGUI>("timer").text);

        Play.Load("lvl_1");
        var timer = Play.Get<TextMeshProUGUI>("timer");
        var portal = Play.Obj("portal");
        Engine.Run(1.5f);
        Assert.Equal("00:13", timer.text);
        Assert.False(portal.activeSelf);
        Engine.Run(13.6f);
        Assert.Equal("00:00", timer.text);
        Assert.True(portal.activeSelf);

        Input.Press(KeyCode.S);
        Engine.Run(1);
        // Holding S for a second after the portal appears must load Boss_fight.
        Assert.Equal("Boss_fight", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeFreezesTimeAndBlocksFiringUntilResumeAndTheMenuButtonsLoadScenes()
    {
        Play.Load("lvl_1");
        var controller = Play.Get<GameController>("GameController");
        var timer = Play.Get<TextMeshProUGUI>("timer");
        Play.Tap(KeyCode.Q);
        Play.Tap(KeyCode.Escape);
        Assert.True(Play.Obj("pause menu").activeSelf);
        string frozen = timer.text;
        float time = Time.time;
        Play.Tap(KeyCode.Mouse0);
        Engine.Run(2);
        Assert.Equal(frozen, timer.text);
        // While paused, both the game clock and the timer text stay frozen, and a Mouse0 tap
        // spends no round.
        Assert.Equal(time, Time.time);
        Assert.Equal(12, Play.Get<Gun>("gun").clip);

        // Called directly on the controller in place of a UI click.
        controller.ResumeButton();
        Assert.False(Play.Obj("pause menu").activeSelf);
        Play.Tap(KeyCode.Mouse0);
        Assert.Equal(11, Play.Get<Gun>("gun").clip);
        Engine.Run(1);
        Assert.NotEqual(frozen, timer.text);

        var player = Play.Obj("player");
        controller.RestartButton();
        // SceneManager.LoadScene only records Engine.pending, so the reload shows only after the
        // next frame, with a new player object.
        Engine.Frame();
        Assert.Equal("lvl_1", SceneManager.GetActiveScene().name);
        Assert.NotSame(player, Play.Obj("player"));
        Play.Get<GameController>("GameController").MainMenu();
        Engine.Frame();
        Assert.Equal("Main_Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EnemiesAndAttacksCostOneWithAShortImmunityAndAtZeroTheGameIsOver()
    {
        Play.Load("lvl_1");
        var player = Play.Obj("player");
        var hitbox = player.GetComponent<PlayerHitbox>();
        var bar = Play.Get<Slider>("hp");
        var purple = Play.Get<EnemySpawn>("EnemySpawn").enemies[1].GetComponent<Leimer>().purple;
        Engine.Frame();
        Play.Spawn(0, 0.9f, 0);
        Engine.Frame();
        // The first contact costs one, mirrored on the slider, and tints the sprite with green at
        // 0.
        Assert.Equal(9, hitbox.hp);
        Assert.Equal(9, bar.value);
        Assert.Equal(0, player.GetComponent<SpriteRenderer>().color.g);

        Play.Hit(purple, player);
        // A second hit inside the immunity window changes nothing; after 0.5 s the tint has
        // cleared and the next hit lands.
        Assert.Equal(9, hitbox.hp);
        Engine.Run(0.5f);
        Assert.Equal(1, player.GetComponent<SpriteRenderer>().color.g);
        Play.Hit(purple, player);
        Assert.Equal(8, hitbox.hp);

        while (hitbox.hp > 0)
        {
            // Waits out the immunity before each hit so that every hit counts.
            Engine.Run(0.5f);
            Play.Hit(purple, player);
        }
        Assert.False(Play.Obj("timer").activeSelf);
        Assert.True(Play.Obj("game over").activeSelf);
        Engine.Run(0.2f);
        // At 0 hp the timer hides and game over shows, and the player is removed within 0.2 s.
        Assert.True(Play.Gone(player));
    }
}
