/*
 * Builds the game's scene in code and runs it with Engine.Run, which reads commands from standard
 * input and writes each frame to standard output. LoadScene puts the four menu behaviours on one
 * Menu object and links them to each other. It gives the deck editor ten card textures and four
 * hero textures, and makes one clickable hero object per hero under a parent that starts inactive.
 * It also adds a trigger drop zone at (0, 0, 5) that networkManager hands to spawned cards. Main
 * passes LoadScene itself so that Engine can call it again when a level reload is asked.
 */
using System;
using UnityEngine;

public class Program {

	// The objects that the game's scene holds, with blank placeholder art.
	public static void LoadScene () {
		GameObject menu = new GameObject("Menu");
		MenuController menuController = menu.AddComponent<MenuController>();
		DeckController deckController = menu.AddComponent<DeckController>();
		NetworkManager networkManager = menu.AddComponent<NetworkManager>();
		TurnController turnController = menu.AddComponent<TurnController>();
		menuController.deckController = deckController;
		menuController.networkManager = networkManager;
		menuController.turnController = turnController;
		networkManager.menuController = menuController;
		turnController.menuController = menuController;

		deckController.scrollStyle = new GUIStyle();
		deckController.cards = new Texture[10];
		for (int i = 0; i < deckController.cards.Length; i++) {
			// Names run card1 to card10; saved decks and EditDeck match cards by this name.
			deckController.cards[i] = new Texture2D { name = "card" + (i + 1).ToString() };
		}
		string[] heroes = new string[] { "erghar", "therius", "rothal", "arkvahl" };
		deckController.heroesTextures = new Texture[heroes.Length];
		deckController.GUIHeroes = new GameObject("GUIHeroes");
		for (int i = 0; i < heroes.Length; i++) {
			deckController.heroesTextures[i] = new Texture2D { name = heroes[i] };
			GameObject hero = new GameObject(heroes[i]);
			// Parenting makes all heroes follow GUIHeroes' active state.
			hero.transform.parent = deckController.GUIHeroes.transform;
			hero.AddComponent<BoxCollider>();
			hero.AddComponent<ChooseHero>().deckController = deckController;
		}
		deckController.GUIHeroes.SetActive(false);
		deckController.deckChoosedHero = new GameObject("ChoosedHero").transform;
		deckController.deckChoosedHero.gameObject.SetActive(false);
		deckController.deckChoosedHeroElement = new GameObject("ChoosedHeroElement").transform;
		deckController.deckChoosedHeroElement.gameObject.SetActive(false);

		GameObject dropZone = new GameObject("DropZone");
		dropZone.transform.position = new Vector3(0, 0, 5);
		dropZone.AddComponent<DropZone>();
		dropZone.AddComponent<NetworkView>();
		dropZone.AddComponent<BoxCollider>().isTrigger = true;
		networkManager.dropZone = dropZone;
	}

	public static void Main () {
		Engine.Run(LoadScene, Console.In, Console.Out);
	}
}
