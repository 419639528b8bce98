using UnityEngine;
using System.Collections.Generic;

// Basic script that allows a mesh to have repetitive tiles while changing the background
// picture to show an illusion of speed and movement.
public class OffsetScrollerScript : MonoBehaviour 
{

	public float scrollSpeed;
	public GameObject player;
	public float yOffset = -0.03f;

	private PlayerScript playerScript;
	private Renderer scrollerRenderer;
	
	public List<Texture> Textures = new List<Texture>();


	void Awake()
	{
		playerScript = player.GetComponent<PlayerScript>();
		scrollerRenderer = GetComponent<Renderer>();
		
		if(Textures.Count > 0) {
			// Sets the shared material, so every renderer using it gets this texture.
			scrollerRenderer.sharedMaterial.mainTexture = Textures[Random.Range(0, Textures.Count)];
		}
	}

	void Update () 
	{
		// The background freezes once the player dies.
		if (playerScript.dead == false) 
		{
			// Wraps into [0, 1); e.g. 7.5 s at speed 0.2 gives 0.5.
			float x = Mathf.Repeat(Time.time * scrollSpeed, 1);
			Vector2 offset = new Vector2(x, yOffset);
			scrollerRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
		}
	}
}
