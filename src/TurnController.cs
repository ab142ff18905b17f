/*
 * Keeps the match flags that the menu reads. Setting singleplayer start to true also sets
 * menuController.choosedAction to 1000; false is only stored.
 */
using UnityEngine;

public class TurnController : MonoBehaviour {
	public MenuController menuController;
	public bool drawResultScreen = false;
	public bool drawLostPlayerGUI = false;
	public bool coopMode = false;
	private bool spStart = false;

	public bool GetSPStart () {
		return spStart;
	}

	public void SetSPStart (bool start) {
		spStart = start;
		if (spStart) {
			menuController.choosedAction = 1000;
		}
	}

	public void SetCoopMode (bool coop) {
		coopMode = coop;
	}
}
