/*
 * Marks a spawned hero: local player's or not, and its bot difficulty.
 */
using UnityEngine;

public class Hero : MonoBehaviour {
	public bool isLocal = false;
	public int difficulty = 0;
}
