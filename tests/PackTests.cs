/*
 * Plays the PixelArtTopDown_Basic scene from held keys and checks several results: the animator
 * values set by the walking script, the lagging camera, the layer switch at the stairs, and the
 * rune and lamp colour effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PackTests
{
    [Fact]
    public void CharacterWalksWithItsAnimatorValuesTheCameraFollowsAndLeavingTheStairsChangesItsLayer()
    {
        Play.Load("PixelArtTopDown_Basic");
        var hero = Play.Obj("PF Player");
        var anim = hero.GetComponent<Animator>();
        Input.Press(KeyCode.A);
        Input.Press(KeyCode.W);
        Engine.Run(0.5f);
        // Holding A with W must give Direction 1.
        Assert.Equal(1, anim.values["Direction"]);
        // A diagonal of about 1.45 after 0.5 s.
        Assert.InRange(hero.transform.position.magnitude, 1.4f, 1.5f);
        Input.Release(KeyCode.A);
        Engine.Run(1.5f);
        Assert.Equal(true, anim.values["IsMoving"]);
        Assert.True(hero.transform.position.y > 4.4f);
        // Once past y 4.4 the hero must be on layer 9 and sort under "Layer 2".
        Assert.Equal(9, hero.layer);
        Assert.Equal("Layer 2", hero.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.InRange(Camera.main.transform.position.y, 3, hero.transform.position.y);

        Input.Release(KeyCode.W);
        Engine.Frame();
        Assert.Equal(false, anim.values["IsMoving"]);
    }

    [Fact]
    public void AltarRunesFadeInAndOutAndTheSpriteColourCycles()
    {
        Play.Load("PixelArtTopDown_Basic");
        var rune = Play.Get<SpriteRenderer>("rune");
        var lamp = Play.Get<SpriteRenderer>("lamp");
        var blues = new List<float>();
        Input.Press(KeyCode.D);
        Engine.Run(1.3f);
        Input.Release(KeyCode.D);
        // 100 single frames sample the lamp's blue channel over a full cycle, from below 0.05 to
        // above 0.95.
        for (int i = 0; i < 100; i++)
        {
            Engine.Frame();
            blues.Add(lamp.color.b);
        }
        Assert.True(rune.color.a > 0.9f);
        Assert.True(blues.Min() < 0.05f && blues.Max() > 0.95f);

        // Walking away from the altar for a second must fade the rune below 0.1 alpha.
        Input.Press(KeyCode.W);
        Engine.Run(1);
        Input.Release(KeyCode.W);
        Engine.Run(1);
        Assert.True(rune.color.a < 0.1f);
    }
}
