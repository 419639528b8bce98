/*
 * Holds a private Destroy method that deactivates the attached game object rather than destroying
 * it.
 */
using UnityEngine;

public class ScoreLine : MonoBehaviour {
    private void Destroy() {
        this.gameObject.SetActive(false);
    }
}
