/*
 * Runs the boss defeat sequence. Each frame it checks the boss's hp, and once hp is zero or below
 * it destroys the boss, shows the defeat sprite and effects, hides the canvas, and shows the end
 * panel four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bossdefeatcustsence : MonoBehaviour
{
    public GameObject blackPanel;

    public Boss BossScript;

    public GameObject spawns;

    public GameObject effects;

    public GameObject boss;

    public GameObject bossSprite;

    public GameObject sla;

    public GameObject canvas;

    public GameObject velho;

    public GameObject purple;

    public GameObject EndPanel;


    void Start()
    {
        
    }

    
    void Update()
    {
        // Starts a new coroutine every frame. While hp is positive, each one ends at once. After
        // defeat, each one repeats the activation and schedules its own end panel reveal.
        StartCoroutine(bossDefeated());

        // Keeps the defeat sprite and effects glued to the boss while it is there; once it is
        // destroyed they stay where it fell.
        if(boss)
        {
            bossSprite.transform.position = boss.transform.position;
            bossSprite.transform.rotation = boss.transform.rotation;
        }

        effects.transform.position = bossSprite.transform.position;

        
    }

    IEnumerator bossDefeated()
    {
        if(BossScript.hp <= 0)
        {
            // The boss object is removed here, so the block above stops copying its transform and
            // the sprite stays where it fell.
            Destroy(boss);
            bossSprite.SetActive(true);
            canvas.SetActive(false);
            effects.SetActive(true);

            yield return new WaitForSeconds(4f);

            EndPanel.SetActive(true);
        }
    }
}
