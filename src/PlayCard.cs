using UnityEngine;

public class PlayCard : MonoBehaviour {
	public Hero mainHero;
	public bool dropZoneThrow = false;
	public Vector3 defaultDropZonePosition;
	public GameObject dropZone;

	void OnMouseDown () {
		dropZone.SetActive(true);
	}

	void OnMouseUp () {
		// Let go over the zone, the card lies at the zone.
		if (dropZoneThrow) {
			transform.position = defaultDropZonePosition;
		}
		dropZone.SetActive(false);
	}
}
