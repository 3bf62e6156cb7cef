/*
 * Scene-level tests drive the game through the Play and Engine helpers: they load a scene, fetch
 * objects or components by name, tap keys and advance simulated seconds, then check the active
 * scene, object state, text and positions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests
{
    [Fact]
    public void MainMenuStartsTheCutsceneAndQuits()
    {
        Play.Load("Main_Menu");
        Play.Get<GameController>("Menu").StartGame();
        Engine.Frame();
        Assert.Equal("Entry_cutscene", SceneManager.GetActiveScene().name);

        Play.Load("Main_Menu");
        Play.Get<GameController>("Menu").QuitGame();
        Assert.True(Engine.Ended);
    }

    [Fact]
    public void CutsceneStopsAtTheFirstBarrierTypesEachSentenceAndRunsOnToTheLevel()
    {
        Play.Load("Entry_cutscene");
        var player = Play.Obj("player").transform;
        var dialogue = Play.Obj("dialogue");
        var text = Play.Get<TextMeshProUGUI>("text");
        Engine.Run(2);
        float stop = player.position.x;
        // Two seconds in, the player must have halted within 0.1 of x = -3, at the first barrier.
        Assert.InRange(stop, -3.1f, -2.9f);
        Assert.True(dialogue.activeSelf);

        foreach (var sentence in Play.Get<DialogueController>("dialogue").sentences)
        {
            Play.Tap(KeyCode.Space);
            // StartsWith takes the expected prefix first, so the shown text must be a prefix of
            // the sentence that is not yet complete.
            Assert.StartsWith(text.text, sentence);
            Assert.InRange(text.text.Length, 1, sentence.Length - 1);
            // A second tap, then one second of run, must leave the whole sentence shown.
            Play.Tap(KeyCode.Space);
            Engine.Run(1);
            Assert.Equal(sentence, text.text);
        }
        Assert.Equal(stop, player.position.x);

        Play.Tap(KeyCode.Space);
        Assert.False(dialogue.activeSelf);
        Assert.True(Play.Obj("portal").activeSelf);
        Play.Tap(KeyCode.Space);
        Assert.Equal("", text.text);
        Engine.Run(1);
        // Within one second the player must be more than 2 units past the stop.
        Assert.True(player.position.x > stop + 2);
        Engine.Run(3);
        Assert.Equal("lvl_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimelinePauseHoldsTheTimelineTimeAndThePlayersPlace()
    {
        Play.Load("Entry_cutscene");
        var manager = Play.Get<timelinePauseManeger>("timeline");
        var director = Play.Get<PlayableDirector>("timeline");
        var player = Play.Obj("player").transform;
        Engine.Run(0.5f);
        manager.PauseTimeline();
        double held = director.time;
        float place = player.position.x;
        Engine.Run(0.5f);
        // While paused, the director time must stay exactly at the held value.
        Assert.Equal(held, director.time);

        manager.ContinueTimeline();
        Assert.Equal(place, player.position.x);
        Engine.Run(0.5f);
        // After resuming, 0.5 s of run must add between 0.45 and 0.55 s.
        Assert.InRange(director.time - held, 0.45, 0.55);
    }
}
