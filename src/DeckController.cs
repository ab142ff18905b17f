/*
 * Holds the deck editor's state: the chosen hero's name, the PlayerPrefs key of the deck being
 * edited and up to five reserved card textures. EditDeck fills that state from a saved deck, and
 * Reset clears it. DrawCards reads Event.current and uses GUILayout, so it must be called from
 * OnGUI. The class has no Unity messages of its own; other code calls it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckController : MonoBehaviour {

	public GUIStyle scrollStyle;
	public Texture[] cards;
	public Texture[] heroesTextures;
	public GameObject GUIHeroes;
	public Transform deckChoosedHero;
	public Transform deckChoosedHeroElement;

	public bool drawCards = false;
	public string choosedHero = string.Empty;
	public string editingDeckKey = string.Empty;
	public List<Texture> reservedCards = new List<Texture>();
	// 0: no card's info; else the card's index + 1.
	public int drawCardInfoIndex = 0;

	public bool HaveDeck () {
		return PlayerPrefs.GetInt("PlayerDecks") > 0;
	}

	public void EditDeck (string number, string hero) {
		// For number "2" the key is "dhero_2", and the cards are read from "dhero_2_c0" to
		// "dhero_2_c4".
		editingDeckKey = "dhero_" + number;
		choosedHero = hero;
		reservedCards = new List<Texture>();
		for (int i = 0; i < 5; i++) {
			// A missing key gives the empty string, which matches no card name, so that slot adds
			// nothing; a name stored twice is reserved twice.
			string cardName = PlayerPrefs.GetString(editingDeckKey + "_c" + i.ToString());
			for (int h = 0; h < cards.Length; h++) {
				if (cards[h].name == cardName) {
					reservedCards.Add(cards[h]);
				}
			}
		}
		drawCards = true;
	}

	// The hero is picked by clicking it in the scene (ChooseHero): MenuController calls Reset right
	// after this in every frame of the hero step.
	public void DrawHeroes () {
		GUIHeroes.SetActive(true);
		deckChoosedHero.gameObject.SetActive(false);
		deckChoosedHeroElement.gameObject.SetActive(false);
	}

	public void DrawCards () {
		GUIHeroes.SetActive(false);
		deckChoosedHero.gameObject.SetActive(true);
		deckChoosedHeroElement.gameObject.SetActive(true);
		GUILayout.BeginArea(new Rect(Screen.width * 0.3f, 10, Screen.width * 0.7f - 10, Screen.height - 20), scrollStyle);
		GUILayout.BeginHorizontal(scrollStyle);
		for (int i = 0; i < cards.Length; i++) {
			if (GUILayout.Button(cards[i], scrollStyle)) {
				// Button 1, the right button, only selects the card whose info is shown and never
				// reserves it. For i = 6, drawCardInfoIndex becomes 7 and card7 is shown. Any
				// other button reserves the card, but only if it is not reserved yet and fewer
				// than five are.
				if (Event.current.button == 1) {
					drawCardInfoIndex = i + 1;
				} else if (!reservedCards.Contains(cards[i]) && reservedCards.Count < 5) {
					reservedCards.Add(cards[i]);
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(scrollStyle);
		// The copy lets Remove run inside the loop without breaking the enumeration.
		foreach (Texture card in reservedCards.ToArray()) {
			if (GUILayout.Button(card, scrollStyle) && Event.current.button == 0) {
				reservedCards.Remove(card);
			}
		}
		GUILayout.EndHorizontal();
		if (drawCardInfoIndex > 0) {
			GUILayout.Label(cards[drawCardInfoIndex - 1]);
			GUILayout.Label(cards[drawCardInfoIndex - 1].name);
		}
		GUILayout.EndArea();
	}

	public void Reset () {
		drawCards = false;
		choosedHero = string.Empty;
		editingDeckKey = string.Empty;
		reservedCards = new List<Texture>();
	}
}
