/*
 * Turns the ultimate to point at the mouse cursor every frame, and holds its aim while the game
 * controller is paused.
 */
using UnityEngine;

public class Ultimate : MonoBehaviour
{
    private Vector2 direction;
    private float angle;
    private Vector3 mousePos;
    public SpriteRenderer render;
    public GameController gameController;
    void Start()
    {
        
    }

    void Update()
    {
        if (gameController.isPause)
            return;
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        direction = (mousePos - transform.position).normalized;
        // A cursor straight above gives direction (0,1) and an angle of 90 degrees.
        angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
