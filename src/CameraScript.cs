/*
 * Moves the camera each frame to track the player's x at a fixed offset, keeping y at 0 until the
 * player climbs past 7, then trailing 7 below.
 */
using UnityEngine;
using UnityEngine.UI; 

public class CameraScript : MonoBehaviour
{
    public Transform Player;

    float camHalfWidth;
    float y;

    float xOffset = 14;
    float maxY = 7;

    void Start()
    {
        // Replaces the default 14 once at start, before any Update uses it.
        xOffset = (Camera.main.ScreenToWorldPoint(Vector3.zero).x - Camera.main.transform.position.x)/1.5f;
    }

    void Update()
    {

        if (Player.position.y < maxY)
        {
            y = 0;
        }
        else
        {
            y = Player.position.y - maxY;
        }

        transform.position = new Vector3(Player.position.x - xOffset, y, transform.position.z);
    }


}
