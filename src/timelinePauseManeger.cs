/*
 * Pauses and resumes a Timeline for the dialogue controller, and registers itself with that
 * controller at start. PauseTimeline records the director time and the player's position.
 * ContinueTimeline restores both before playing, so a pause must come first.
 */
using UnityEngine;
using UnityEngine.Playables;

public class timelinePauseManeger : MonoBehaviour
{
    public PlayableDirector director;
    public DialogueController dialogueController;
    private double pausedTime;
    private Vector3 playerpos;
    public Transform player;
   
    private void Start()
    {
        dialogueController.timelineManager = this;
    }

    private void Update()
    {
    }
    public void PauseTimeline()
    {
        playerpos = player.position;
        pausedTime = director.time;
        director.Pause();
        // Writes the saved time back so the director stays on the frame where it paused.
        director.time = pausedTime;
        Debug.Log("Timeline pausada pelo Signal!" + director.time);
        player.position = playerpos;
    }

    public void ContinueTimeline()
    {
        player.position = playerpos;
        director.time = pausedTime;
        director.Play();
    }
}
