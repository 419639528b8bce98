/*
 * Sends an enemy left at a fixed speed and, when the player's trigger touches it, stops it, shows
 * a hit sprite, then a dead sprite 0.25 seconds later, each chosen to match the current sprite's
 * name prefix.
 */
using UnityEngine;

// Culprit of the player's death, will blow up when near the player.
public class MovingEnemyScript : MonoBehaviour 
{
	public Sprite[] defaultSprites;
	public Sprite[] hitSprites;
	public Sprite[] deadSprites;

	private SpriteRenderer spriteRenderer;
	private Rigidbody2D rigidbody2d;
	
	private string spritePrefix = "E0201";
	
	private float defaultSpeed = 20f;


	void Awake() 
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		rigidbody2d = GetComponent<Rigidbody2D>();
		rigidbody2d.velocity = new Vector2(-defaultSpeed, 0);
        // Turns off collisions between layers 14 and 15 for the whole physics world, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(14, 15);
	}

	void Destroy()
	{
		rigidbody2d.velocity = new Vector2(0, 0);
		gameObject.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D other) {
	    if (other.tag == "Player") 
		{
	        Die();
	        return;
	    }
	}

	private void Die() 
	{
		rigidbody2d.velocity = new Vector2(0, 0);
        // Captured before the first swap so the hit and dead sprites match the variant shown at
        // impact.
        spritePrefix = spriteRenderer.sprite.name.Substring(0, spritePrefix.Length);
		assignSpriteFrom(hitSprites);
		Invoke("Death", 0.25f);
    }
	
	private void Death() 
	{
		assignSpriteFrom(deadSprites);
	}
	
	private void assignSpriteFrom(Sprite[] sprites)
	{
		spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
		if(spriteRenderer.sprite.name.Substring(0, spritePrefix.Length) != spritePrefix)
		{
			for(int i = 0; i < sprites.Length; i++)
			{
				if(sprites[i].name.Substring(0, spritePrefix.Length) == spritePrefix)
				{
					spriteRenderer.sprite = sprites[i];
					break;
				}
			}
		}
	}
}
