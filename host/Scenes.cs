/*
 * Builds each scene in code. Register gives the engine one setup method per scene name, and each
 * setup creates objects with Obj, Trigger, Circle and Art and fills the scripts' fields directly.
 * Level1 and BossFight share Arena, which builds the player, weapons, HUD and GameController and
 * returns the player transform and HUD for later references. Objects passed to Engine.Prefab leave
 * the scene list and serve only as templates that Instantiate copies. The engine sends Awake only
 * after a setup method returns, so every reference is already in place when scripts wake.
 */
using System.Collections.Generic;
using System.Reflection;
using Cainos.PixelArtTopDown_Basic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the objects of each scene that the scripts reference, wired as the inspector
/// would. There are no scene files; art is a blank placeholder sprite named after its object.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Main_Menu", MainMenu);
        Engine.AddScene("Entry_cutscene", EntryCutscene);
        Engine.AddScene("lvl_1", Level1);
        Engine.AddScene("Boss_fight", BossFight);
        Engine.AddScene("PixelArtTopDown_Basic", PixelArt);
        LayerMask.names[0] = "Default";
        LayerMask.names[8] = "Layer 1";
        LayerMask.names[9] = "Layer 2";
    }

    static void MainMenu()
    {
        MainCamera(null);
        // The menu object starts inactive, and the engine sends Awake, Start and Update only to
        // objects active in the hierarchy, so this GameController stays idle until the object is
        // switched on.
        Obj("Menu", active: false).AddComponent<GameController>();
    }

    static void EntryCutscene()
    {
        var player = Obj("player", x: -6, tag: "Player");
        var rig = player.AddComponent<Rigidbody2D>();
        var anim = player.AddComponent<Animator>();
        Art(player);
        var canvas = Obj("dialogue", active: false);
        // The player's circle is solid, as are the barriers'. Reaching one sends
        // OnCollisionEnter2D to both sides, and the engine zeroes the player's Rigidbody2D
        // velocity unless it is kinematic.
        var scene = player.AddComponent(new cutscene { player = player.transform, coll = Circle(player, 0.5f, false), speed = 3, rig = rig, canva = canvas, anim = anim });
        // This Player starts disabled, so it gets no Start or Update during the cutscene. Contact
        // messages still reach it, because the engine sends them to every component of the object.
        player.AddComponent(new Player { enabled = false, cutscene = scene, anim = anim });
        var portal = Obj("portal", x: 4, active: false);
        Art(portal);
        var dialogue = canvas.AddComponent(new DialogueController
        {
            dialogueText = Obj("text", canvas).AddComponent<TextMeshProUGUI>(),
            sentences = new[] { "Where am I?", "A gate opens.", "Go on." },
            dialogueSpeed = 0.05f,
            cutscene = scene,
            canva = canvas,
            anim = anim,
            portal = portal
        });
        var timeline = Obj("timeline");
        var director = timeline.AddComponent<PlayableDirector>();
        director.Play();
        timeline.AddComponent(new timelinePauseManeger { director = director, dialogueController = dialogue, player = player.transform });
        // A radius of 0.5 against the player's 0.5 means contact once the centres are under 1 unit
        // apart. Starting at x -6, the player meets barrier 1 when it passes x -3.
        Circle(Obj("barrier 1", x: -2, tag: "barrer 1"), 0.5f, false);
        Circle(Obj("barrier 2", x: 7, tag: "barrer 2"), 0.5f, false);
    }

    /// <summary>The player, its weapons and the HUD that lvl_1 and Boss_fight share.</summary>
    static (Transform player, GameObject hud) Arena(float countdown)
    {
        // The bullet leaves the scene list at once and becomes the template Gun copies. The
        // Rigidbody2D added after that is still copied with it, because Prefab only removes the
        // object from the list.
        var bullet = Engine.Prefab(Trigger("bullet", 0.2f, "bullet"));
        bullet.AddComponent<Rigidbody2D>();
        var hud = Obj("HUD");
        var icons = new GameObject[5];
        for (int i = 0; i < icons.Length; i++)
            Art(icons[i] = Obj("icon " + (i + 1), hud, active: false));
        var portal = Trigger("portal", 1, "portal", y: -4);
        portal.SetActive(false);
        // The fields that point at the player are filled in at the end of Arena, once the player
        // exists.
        var gc = Obj("GameController").AddComponent(new GameController
        {
            slider = Obj("hp", hud).AddComponent<Slider>(),
            countdownTime = countdown,
            timer = Obj("timer", hud).AddComponent<TextMeshProUGUI>(),
            inCooldown1 = icons[0],
            incooldown2 = icons[1],
            incooldown3 = icons[2],
            incooldown4 = icons[3],
            incooldown5 = icons[4],
            pauseMenu = Obj("pause menu", hud, active: false).transform,
            gameOver = Obj("game over", hud, active: false),
            portal = portal
        });

        var player = Obj("player", tag: "Player");
        var rig = player.AddComponent<Rigidbody2D>();
        var col = Circle(player, 0.5f, false);
        var anim = player.AddComponent<Animator>();
        var render = Art(player);
        // The katana and the other weapons are children of the player and share its root. The
        // engine pairs only colliders of different roots, so weapon circles never touch the
        // player's own circle.
        var katana = Obj("katana", player, 0.6f, tag: "katana");
        var blade = Art(katana);
        var katanaDirection = katana.AddComponent(new katanaDirection
        {
            render = blade,
            swordPivot = katana.transform,
            swingAngle = 120,
            swingDuration = 0.2f,
            swingCooldown = 0.5f,
            swingSprite = new Sprite { name = "katana swing" },
            normalSprite = blade.sprite,
            swingtrail = katana.AddComponent(new TrailRenderer { enabled = false }),
            DSTcooldown = 3,
            DSTdistance = 4,
            Ptrans = player.transform,
            slashEfect = Engine.Prefab(Trigger("slash", 0.5f, "katana")),
            coll = Circle(katana, 1.2f, true),
            flySlash = Engine.Prefab(Trigger("fly-slash", 1, "katana")),
            gameController = gc,
            incooldown1 = icons[0]
        });
        katanaDirection.coll.enabled = false;
        var gunObj = Obj("gun", player, 0.6f, active: false);
        Obj("gun", gunObj, 0.5f);
        var gunArt = Art(gunObj);
        var gun = gunObj.AddComponent(new Gun
        {
            render = gunArt,
            fireSprite = new Sprite { name = "gun fire" },
            normalSprite = gunArt.sprite,
            bullet = bullet,
            force = 15,
            ClipColldown = 2,
            explosion = Engine.Prefab(Trigger("explosion", 1.5f, "bullet")),
            explocollwon = 1,
            gameController = gc
        });
        var ultimate = Obj("ultimate", player, active: false);
        // The beam trigger, radius 2, sits 3 units out inside the inactive ultimate object. It
        // makes no contacts until ultimate is activated, because inactive colliders are left out
        // of the contact pass.
        Trigger("beam", 2, "ultimate", ultimate, 3);
        ultimate.AddComponent(new Ultimate { render = Art(ultimate), gameController = gc });
        var particle = Engine.Prefab(Obj("dash particle"));
        Art(particle);
        var script = player.AddComponent(new Player
        {
            anim = anim,
            dashParticle = particle,
            katana = katana,
            gun = gunObj,
            ultimate = ultimate,
            katanaDirection = katanaDirection,
            col = col,
            hp = 10,
            render = render,
            ultCooldown = 8,
            ultDuration = 2,
            gameController = gc
        });
        // rig and speed are private on Player, so they are written by reflection. A name that
        // doesn't match makes GetField return null, and SetValue then throws during scene setup.
        Set(script, "rig", rig);
        Set(script, "speed", 5f);
        var hitbox = player.AddComponent(new PlayerHitbox { col = col, hp = 10, render = render, flashDuration = 0.5f, katanaDirection = katanaDirection, gameController = gc });
        // The controller was created before the player, so its links back to the player are set
        // only now.
        gc.katanaDirection = katanaDirection;
        gc.gun = gun;
        gc.player = script;
        gc.playerObj = player;
        gc.playerHitbox = hitbox;
        MainCamera(player.transform);
        // BossFight aims the boss at this transform and passes the HUD to the defeat cutscene.
        return (player.transform, hud);
    }

    static void Level1()
    {
        // The argument is the GameController countdown: 15 here and 120 in the boss fight.
        Arena(15);
        var noctespina = Obj("Noctespina", tag: "enemy");
        noctespina.AddComponent<Rigidbody2D>();
        Circle(noctespina, 0.5f, false);
        Art(noctespina);
        noctespina.AddComponent<Animator>();
        noctespina.AddComponent(new Noctespina { speed = 2, hp = 4, Cooldown = 2 });

        var purple = Engine.Prefab(Trigger("purple", 0.3f, "attack"));
        purple.AddComponent<Rigidbody2D>();
        var leimer = Obj("Leimer");
        // Only the child hitbox carries the enemy tag and a solid circle. Leimer's own radius-4
        // trigger shares the same root, so the two never report contact with each other.
        var leimerHitbox = Obj("hitbox", leimer, tag: "enemy");
        Circle(leimerHitbox, 0.5f, false);
        leimerHitbox.AddComponent(new LeimerHitbox { hp = 3, leimer = leimer, render = Art(leimerHitbox) });
        leimer.AddComponent(new Leimer
        {
            rig = leimer.AddComponent<Rigidbody2D>(),
            coll = Circle(leimer, 4, true),
            speed = 2,
            anim = leimer.AddComponent<Animator>(),
            Cooldown = 1.5f,
            purple = purple,
            force = 6
        });

        var warning = Engine.Prefab(Obj("warning"));
        Art(warning);
        var tesser = Obj("TesserBlow");
        var tesserHitbox = Obj("hitbox", tesser, tag: "enemy");
        tesserHitbox.AddComponent(new Tessserhitbox
        {
            hp = 3,
            coll = Circle(tesserHitbox, 0.5f, false),
            tesserblow = tesser,
            sr = Art(tesserHitbox),
            transfor = tesserHitbox.transform
        });
        tesser.AddComponent(new TesserBlow
        {
            speed = 1.5f,
            rb = tesser.AddComponent<Rigidbody2D>(),
            hp = 1,
            area = Circle(tesser, 3, true),
            cooldown = 2,
            laser = Engine.Prefab(Trigger("laser", 3.5f, "attack")),
            destroytime = 0.5f,
            laserAlarm = warning
        });
        // Each enemy built above is pulled out of the scene here, so none is live at the start.
        // The spawner at (10, 8) receives all three as templates, with spawnInterval 5.
        var enemies = new[] { Engine.Prefab(noctespina), Engine.Prefab(leimer), Engine.Prefab(tesser) };
        Obj("EnemySpawn", x: 10, y: 8).AddComponent(new EnemySpawn { enemies = enemies, spawnInterval = 5 });
    }

    static void BossFight()
    {
        var (player, hud) = Arena(120);
        var boss = Obj("Boss", y: 6);
        boss.AddComponent<Rigidbody2D>();
        Circle(boss, 1, false);
        boss.AddComponent<PlayableDirector>();
        var sprite = Obj("sprite", boss);
        var script = boss.AddComponent(new Boss
        {
            LHand = Obj("LHand", boss, -0.15f, 0.1f).transform,
            RHand = Obj("RHand", boss, 0.165f, 0.1f).transform,
            player = player,
            speed = 1.5f,
            rotationSpeed = 90,
            force = 8,
            middlePoint = Obj("middlePoint", boss).transform,
            bossprite = sprite.transform,
            rotationDuration = 1,
            spinHitbox = Trigger("spin", 2, "boss", boss),
            punchHitbox = Trigger("punch", 1.5f, "boss", boss, 0, -1.5f),
            dashHitbox = Trigger("dash", 1.5f, "boss", boss, 0, -1),
            attacksColldown = 3,
            hp = 20,
            sr = Art(sprite),
            slider = Obj("boss hp").AddComponent<Slider>()
        });
        // Trigger builds these hitboxes active, so they are switched off right after the boss
        // script holds them. The punch hitbox sits 1.5 below the boss and the dash hitbox 1 below.
        script.spinHitbox.SetActive(false);
        script.punchHitbox.SetActive(false);
        script.dashHitbox.SetActive(false);
        var defeat = Obj("defeat", active: false);
        var effects = Obj("effects", active: false);
        Art(defeat);
        Art(effects);
        Obj("Bossdefeatcustsence").AddComponent(new Bossdefeatcustsence
        {
            BossScript = script,
            boss = boss,
            bossSprite = defeat,
            effects = effects,
            canvas = hud,
            EndPanel = Obj("end panel", active: false)
        });
    }

    static void PixelArt()
    {
        var hero = Obj("PF Player");
        Art(hero);
        hero.AddComponent<Animator>();
        hero.AddComponent<Rigidbody2D>();
        Circle(hero, 0.4f, false);
        hero.AddComponent(new TopDownCharacterController { speed = 3 });
        MainCamera(hero.transform);
        Trigger("stairs", 1, "Untagged", y: 3).AddComponent(new LayerTrigger { layer = "Layer 2", sortingLayer = "Layer 2" });
        var altar = Trigger("altar", 1.5f, "Untagged", x: 4);
        var runes = new List<SpriteRenderer>();
        // Two runes sit at local (-0.5, 1) and (0.5, 1) on the altar and start with alpha 0, fully
        // transparent. runes[^1] is the rune just added.
        foreach (var x in new[] { -0.5f, 0.5f })
        {
            runes.Add(Art(Obj("rune", altar, x, 1)));
            runes[^1].color = new Color(0.3f, 0.8f, 1, 0);
        }
        altar.AddComponent(new PropsAltar { runes = runes, lerpSpeed = 3 });
        var lamp = Obj("lamp", x: -4);
        Art(lamp);
        // With three evenly spread keys, time 0.5 gives orange: place = 0.5 × 2 = 1, so key 1 is
        // taken with no blend toward key 2.
        lamp.AddComponent(new SpriteColorAnimation { gradient = new Gradient { colorKeys = new[] { Color.white, new Color(1, 0.5f, 0), Color.white } }, time = 2 });
    }

    static void MainCamera(Transform target)
    {
        var go = Obj("Main Camera");
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<Camera>();
        if (target != null)
            go.AddComponent(new CameraFollow { target = target, lerpSpeed = 5 });
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        // Positions are local: for a child, x and y are offsets from the parent, and with no
        // parent they are world positions. The active flag is applied last.
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static GameObject Trigger(string name, float radius, string tag, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = Obj(name, parent, x, y, tag);
        Art(go);
        Circle(go, radius, true);
        return go;
    }

    static Collider2D Circle(GameObject go, float radius, bool trigger) => go.AddComponent(new Collider2D { radius = radius, isTrigger = trigger });

    /// <summary>
    /// Each sprite is named after its object, so show prints that name after "sprite".
    /// </summary>
    static SpriteRenderer Art(GameObject go) => go.AddComponent(new SpriteRenderer { sprite = new Sprite { name = go.name } });

    // The inspector sets private serialized fields too.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
