/*
 * Pins this object's x to the player's x minus an offset fixed at startup, keeping y and z
 * constant.
 */
using UnityEngine;

public class WorldScript : MonoBehaviour
{
	public Transform Player;
	float camHalfWidth;
	float xOffset = 14f;
	float y = 0f;
	float z = -10f;

	void Start()
	{
		// The screen's left-edge x minus the main camera's x is negative, so subtracting it in
		// Update places this object ahead of the player.
		xOffset = (Camera.main.ScreenToWorldPoint (Vector3.zero).x - Camera.main.transform.position.x) / 1.5f;
	}

	void Update()
	{
		this.transform.position = new Vector3 (Player.position.x - xOffset, y, z);
	}
}
