/*
 * Types out a list of sentences one character at a time, starting a sentence on each Space press.
 * When the list is exhausted, it closes the dialogue, clears the cutscene's blabla flag, sets the
 * run animation and opens the portal.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UIElements;

public class DialogueController : MonoBehaviour
{
    public timelinePauseManeger timelineManager;
    private bool dialogueEnded = false;

    public TextMeshProUGUI dialogueText;
    public string[] sentences;
    private int index;
    private bool typing;
    public float dialogueSpeed;
    public cutscene cutscene;

    public GameObject canva;


    public Animator anim;
    public GameObject portal;

    void Start()
    {
        
    }

    
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            NextSentences();
        }
    }

    void NextSentences()
    {
        // A press while a sentence is still typing is ignored, so one coroutine types at a time.
        if(typing)
        {
            return;
        }
        // index advances only after WriteSentences finishes typing, so each press shows the next
        // sentence only once the previous one is complete.
        if(index <= sentences.Length - 1)
        {
            dialogueText.text = "";
            StartCoroutine(WriteSentences());
        }
        else
        {
            // dialogueEnded makes the ending steps run once; later presses do nothing.
            if(!dialogueEnded)
            {
                // Clearing blabla lets the cutscene's FixedUpdate move its character again.
                cutscene.blabla = false;

                dialogueEnded = true;
                dialogueText.text = "";
                canva.SetActive(false);
                anim.SetBool("run", true);
                portal.SetActive(true);
            }
            
        }
    }
    IEnumerator WriteSentences()
    {
        typing = true;
        foreach (char letter in sentences[index].ToCharArray())
        {
            dialogueText.text += letter;
            // With dialogueSpeed 0.05, a 20-letter sentence takes about one second to type.
            yield return new WaitForSeconds(dialogueSpeed);
        }
        index += 1;
        typing = false;
    }
}
