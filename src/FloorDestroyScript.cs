using UnityEngine;

// Deactivates the Floor gameObject so that it can be reactivated when necessary.
public class FloorDestroyScript : MonoBehaviour 
{
	/// <summary>
	/// Only deactivates, so the floor keeps its state for later reuse.
	/// </summary>
	void Destroy()
	{
		gameObject.SetActive(false);
	}
}
