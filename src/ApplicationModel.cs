/*
 * Holds two static flags, readable without an instance; autoplay starts false.
 */
using UnityEngine;

public class ApplicationModel : MonoBehaviour
{
	public static bool playbeep;
	public static bool autoplay = false;
}
