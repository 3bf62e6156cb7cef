/*
 * Tracks the player's health and how the player reacts to hits. Each damaging contact lowers hp,
 * updates the controller's bar, tints the sprite red and stretches it vertically. The player then
 * stays invulnerable until flashDuration runs out in Update. Enemy collisions deal no damage while
 * the katana's executando flag is set, and triggers deal damage according to the attack, enemy or
 * boss tag.
 */
using UnityEngine;

public class PlayerHitbox : MonoBehaviour
{
    public Collider2D col;
    private bool ivul = false;
    public float hp;
    private bool isFlashing = false;
    public SpriteRenderer render;
    private float flashTimer = 0f;
    public float flashDuration;
    public katanaDirection katanaDirection;
    public GameController gameController;

    void Start()
    {
        // Sends the starting hp to the controller before any damage is reported.
        gameController.SetHp(hp);
    }

    void Update()
    {
        if (isFlashing)
        {
            flashTimer -= Time.deltaTime;
            if (flashTimer <= 0)
            {
                render.color = Color.white;
                isFlashing = false;
                // Sets y back to the x scale, undoing the 2.2 stretch from a hit. Clearing ivul
                // alongside ends the invulnerable window.
                transform.localScale = new Vector3(transform.localScale.x, transform.localScale.x, transform.localScale.z);
                ivul = false;
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (ivul == true) return;

        if (collision.gameObject.tag == "enemy")
        {
            // An enemy touched while executando is set deals no damage.
            if (!katanaDirection.executando)
            {
                hp += -1;
                gameController.HpBar(hp);
                render.color = Color.red;
                isFlashing = true;
                flashTimer = flashDuration;
                transform.localScale = new Vector3(transform.localScale.x, 2.2f, transform.localScale.z);
                ivul = true;
            }
        }
        
        // Cleared after every collision that gets past the invulnerability check, whatever its
        // tag, so the flag shields only one contact.
        katanaDirection.executando = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (ivul == true) return;

        if (collision.gameObject.tag == "attack" || collision.gameObject.tag == "enemy")
        {
            hp += -1;
            gameController.HpBar(hp);
            render.color = Color.red;
            isFlashing = true;
            flashTimer = flashDuration;
            transform.localScale = new Vector3(transform.localScale.x, 2.2f, transform.localScale.z);
            ivul = true;
        }

        if (collision.gameObject.tag == "boss")
        {
            // Boss contact costs two hp, for example 5 becomes 3.
            hp = hp - 2;
            gameController.HpBar(hp);
            render.color = Color.red;
            isFlashing = true;
            flashTimer = flashDuration;
            transform.localScale = new Vector3(transform.localScale.x, 2.2f, transform.localScale.z);
            ivul = true;
        }

    }

}
