/*
 * Spawns the singleplayer match's objects and hosts, lists, joins and leaves multiplayer games
 * through Unity's legacy Network and MasterServer. Heroes sit ten units apart on x by seat. The
 * local player takes the seat passed to SpawnSPPlayer, and bots take seats 1 to amount. Hosting
 * and listing both use gameType "CardGame".
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour {

	public MenuController menuController;
	public GameObject dropZone;
	public string spMode = string.Empty;
	public int horderBotsAmount = 0;
	public int horderBotsDifficulty = 0;
	public HostData[] hostData;
	public string gameType = "CardGame";
	public int port = 25000;

	private string[] heroes = new string[] { "erghar", "therius", "rothal", "arkvahl" };

	// The local player's hero and the five cards of the deck chosen in the menu.
	public void SpawnSPPlayer (int seat) {
		// The deck key holds the hero's name, and the key plus "_c0" to "_c4" holds the card
		// names.
		string deck = "dhero_" + menuController.selectedDeck;
		Hero hero = SpawnHero(PlayerPrefs.GetString(deck), seat);
		hero.isLocal = true;
		for (int i = 0; i < 5; i++) {
			GameObject card = new GameObject(PlayerPrefs.GetString(deck + "_c" + i.ToString()));
			// At seat 0 the cards lie at x -4, -2, 0, 2 and 4 with z -3, in front of the hero at x
			// 0, z -5.
			card.transform.position = new Vector3(seat * 10 + i * 2 - 4, 0, -3);
			card.AddComponent<BoxCollider>();
			PlayCard playCard = card.AddComponent<PlayCard>();
			playCard.mainHero = hero;
			playCard.dropZone = dropZone;
		}
	}

	public void SpawnAISPBots (int amount, int difficulty) {
		for (int seat = 1; seat <= amount; seat++) {
			// The integer Range excludes its maximum, so any of the four names can be picked,
			// repeats included.
			SpawnHero(heroes[Random.Range(0, heroes.Length)], seat).difficulty = difficulty;
		}
	}

	private Hero SpawnHero (string heroName, int seat) {
		GameObject hero = new GameObject(heroName);
		hero.transform.position = new Vector3(seat * 10, 0, -5);
		return hero.AddComponent<Hero>();
	}

	public void PrepareMpGame (int players, string gameName, string comment) {
		// The host is itself a player, so 2 players gives 1 connection.
		Network.InitializeServer(players - 1, port, false);
		MasterServer.RegisterHost(gameType, gameName, comment);
	}

	public void RefreshHostList () {
		MasterServer.RequestHostList(gameType);
		hostData = MasterServer.PollHostList();
	}

	public void JoinGame (HostData host) {
		Network.Connect(host);
	}

	public void Disconnect () {
		Network.Disconnect();
		MasterServer.UnregisterHost();
	}
}
