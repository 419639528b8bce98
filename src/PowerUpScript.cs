/*
 * Shows a random sprite from the array each time the object is enabled, and deactivates the object
 * when a collider tagged "Player" enters its trigger, so re-enabling it reuses it with a fresh
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpScript : MonoBehaviour
{
    public Sprite[] sprites;
    private SpriteRenderer spriteRenderer;
    public int points = 1;

    private void Awake()
    {
        // Awake runs before OnEnable, so the renderer is cached before assignSprite needs it.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void OnEnable()

    {
        assignSprite();
    }

    private void Destroy() {
        this.gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Player") {
            Destroy();
        }
    }

        private void assignSprite() {
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // to Length - 1.
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }


}
