using UnityEngine;

// Destroys all Gameobjects that leave the game area and that are not part of the
// object pool (in this case, they are only being deactivated so that they can be 
// reactivated later).
public class DestroyerScript : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D other) 
	{
	    if (other.tag == "Pool") 
		{
	        other.gameObject.SetActive(false);
			return;
	    }
		GameObject thGame = other.gameObject;
		// A child collider reaching the zone destroys its parent, so the whole compound object
		// goes with it.
		if(thGame.transform.parent)
			Destroy(thGame.transform.parent.gameObject);
		else
		   Destroy(thGame);
	}
}
