/*
 * Runs the level's HUD and flow each frame. It counts a timer down and opens the portal at zero,
 * mirrors katana, gun and player cooldown values onto overlay objects, toggles pause on Escape
 * through timeScale, and shows game over once the player hitbox runs out of hp. Gun and
 * katanaDirection read isPause to skip input, and they switch some overlays on themselves, while
 * this class switches them off.
 */
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Slider slider;

    //Timer
    public float countdownTime = 10f;
    public TextMeshProUGUI timer;


    //Cooldowns
    public GameObject inCooldown1;

    public GameObject incooldown2;

    public GameObject incooldown3;

    public GameObject incooldown4;

    public GameObject incooldown5;


    //scripts and variables
    public katanaDirection katanaDirection;

    public Gun gun;

    public Player player;

    //pause menu
    public Transform pauseMenu;

    /// <summary>
    /// Read by Gun and katanaDirection to skip their input. Game over also sets it, which freezes
    /// aiming and attacks.
    /// </summary>
    public bool isPause;
    
    //gameover


    public GameObject gameOver;
    public GameObject playerObj;

    public PlayerHitbox playerHitbox;

    public GameObject portal;


    void Start()
    {
        
    }

    
    void Update()
    {
        Timer();

        Countdown();

        PauseMenu();

        ShowGameOver();

        // The portal is set active again on every frame once time runs out.
        if(countdownTime <= 0)
        {
            portal.SetActive(true);
        }
    }

    void Timer()
    {
        // Uses scaled deltaTime, so a paused game stops the clock. For 75.4 s left, minutes is 1
        // and seconds is 15, giving "01:15".
        if(countdownTime > 0)
        {
            countdownTime -= Time.deltaTime;
            int minutes = Mathf.FloorToInt(countdownTime / 60f);
            int seconds = Mathf.FloorToInt(countdownTime % 60f);
            timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        else
        {
            timer.text = "00:00";
        }
    }

    public void HpBar(float hp)
    {
        slider.value = hp;
    }

    public void SetHp(float hp)
    {
        slider.maxValue = hp;
        slider.value = hp;
    }

    void Countdown()
    {
        // A negative remaining time means the attack is ready. The swing overlay is switched both
        // ways here.
        if(katanaDirection.colltime < 0)
        {
            inCooldown1.SetActive(false);
        }
        else
        {
            inCooldown1.SetActive(true);
        }
        
        // The dash and clip overlays are only switched off here. katanaDirection and Gun switch
        // them on when charges or rounds run out.
        if(katanaDirection.colltime2 < 0)
        {
            incooldown2.SetActive(false);
        }

        if(gun.firecoll < 0)
        {
            incooldown3.SetActive(false);
        }

        if(gun.explocoll < 0)
        {
            incooldown4.SetActive(false);
        }
        else
        {
            incooldown4.SetActive(true);
        }

        // Uses <= where the other checks use <, so an ultimate cooldown of exactly zero counts as
        // ready.
        if(player.ultcoll <= 0)
        {
            incooldown5.SetActive(false);
        }
        else
        {
            incooldown5.SetActive(true);
        }
        
    }

    void PauseMenu()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The pause state comes from whether the menu is active, so Escape toggles between the
            // two states.
            if(pauseMenu.gameObject.activeSelf)
            {
                pauseMenu.gameObject.SetActive(false);
                Time.timeScale = 1f;
                isPause = false;
            }
            else
            {
                pauseMenu.gameObject.SetActive(true);
                Time.timeScale = 0f;
                isPause = true;
            }
        }
    }

    public void ResumeButton()
    {
        pauseMenu.gameObject.SetActive(false);
        Time.timeScale = 1f;
        isPause = false;
    }

    public void RestartButton()
    {
        isPause = false;
        Time.timeScale = 1f;
        // timeScale persists across scene loads, so it is reset before reloading the current scene
        // by its build index.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }


    /// <summary>
    /// timeScale persists across scene loads, so it is reset or leaving from the pause menu would
    /// carry a frozen timeScale into the menu scene.
    /// </summary>
    public void MainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main_Menu");

    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void StartGame()
    {
        // LoadScene finishes on the next frame, so the resets below still take effect before the
        // new scene runs.
        SceneManager.LoadScene("Entry_cutscene");
        isPause = false;
        Time.timeScale = 1f;
    }


    void ShowGameOver()
    {
        // Checked every frame, so the delayed Destroy is issued again each frame until the player
        // object is gone.
        if(playerHitbox.hp <= 0)
        {
            timer.gameObject.SetActive(false);

            gameOver.SetActive(true);

            isPause = true;

            Destroy(playerObj, 0.15f);
        }
    }
}
