/*
 * Clicking a hero object stores its object name as choosedHero and sets drawCards.
 */
using UnityEngine;

public class ChooseHero : MonoBehaviour {
	public DeckController deckController;

	void OnMouseDown () {
		deckController.choosedHero = gameObject.name;
		deckController.drawCards = true;
	}
}
