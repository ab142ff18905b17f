/*
 * Marks a PlayCard as droppable while its collider is inside this trigger, recording the zone's
 * position, and unmarks it on exit, but only for a locally owned view or local hero.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {
	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}
	
	void OnTriggerEnter(Collider other ) {
		PlayCard mycard = other.gameObject.GetComponent<PlayCard> ();
		if (mycard != null) {
			if( networkView.isMine || mycard.mainHero.isLocal ) {
				mycard.dropZoneThrow = true;
				mycard.defaultDropZonePosition = gameObject.transform.position;
			}
		}
	}
	
	void OnTriggerExit(Collider other ) {
		PlayCard mycard = other.gameObject.GetComponent<PlayCard> ();
		if (mycard != null) {
			if( networkView.isMine || mycard.mainHero.isLocal ) {
				// The saved position is kept on exit; only the flag is cleared.
				mycard.dropZoneThrow = false;
			}
		}
	}
}
