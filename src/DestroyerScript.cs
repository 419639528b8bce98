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
		GameObject otherObject = other.gameObject;
		// A child collider reaching the zone destroys its parent, so the whole compound object
		// goes with it.
		if(otherObject.transform.parent)
			Destroy(otherObject.transform.parent.gameObject);
		else
		   Destroy(otherObject);
	}
}
