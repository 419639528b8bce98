/*
 * Swaps an enemy's sprite when the player's trigger touches it: a hit sprite at once, then a dead
 * sprite a quarter second later through Invoke, each picked to match the enemy's current sprite
 * variant.
 */
using UnityEngine;

// Culprit of the player's death, will blow up when near the player.
public class EnemyScript : MonoBehaviour 
{
	public Sprite[] defaultSprites;
	public Sprite[] hitSprites;
	public Sprite[] deadSprites;

	private SpriteRenderer spriteRenderer;
	private string spritePrefix = "E0101";


	void Awake() 
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	void Destroy()
	{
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
        // Keeps the first characters of the current sprite name, as many as the default prefix
        // has, so later picks stay on this enemy's variant.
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
		// A random pick is kept if its name starts with the prefix; otherwise the first matching
		// sprite replaces it, and if none matches the random one stays.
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
