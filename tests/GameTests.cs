/*
 * End-to-end tests that run the example scene with typed commands and check the printed frames and
 * the files the game writes. Each test gets a new temporary folder as its current directory, so
 * PlayerPrefs.txt, settings.ini and masterserver.txt start absent. They carry over only between
 * the Play calls inside one test. Each Play call is a separate Engine.Run, which clears the
 * scene's objects and gives the run a new copyId. That is how one test can act as several copies
 * of the game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static and each run uses the current folder: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	public GameTests () {
		// xUnit builds a new instance for each test, so each test gets its own folder. The engine
		// reads and writes its files relative to this folder.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
	}

	// Runs the example's scene on these commands; screens[n] is frame n's screen. A click's
	// result is drawn in the frame after the click.
	private static string[] Play (params string[] commands) {
		StringWriter output = new StringWriter();
		// The input ends after the last command, so Run stops when ReadLine returns null. An empty
		// command parses as no command and only draws one more frame; it shows the result of the
		// click before it.
		Engine.Run(Program.LoadScene, new StringReader(string.Join("\n", commands) + "\n"), output);
		// Element 0 is the empty text before the first header, so element n is frame n, starting
		// with "n: ". Frame 1 is the scene's start, and command k gives frame k + 1. A level
		// reload adds one more frame.
		return output.ToString().Split("== frame ");
	}

	private static string Last (params string[] commands) {
		return Play(commands).Last();
	}

	private static string Pref (string key) {
		// Reads the file rather than the prefs in memory, so only values written by Save are seen.
		// First throws when the key is absent.
		return File.ReadAllLines("PlayerPrefs.txt").First(line => line.StartsWith(key + "=")).Substring(key.Length + 1);
	}

	private static string[] DeckCards (int deck) {
		return Enumerable.Range(0, 5).Select(i => Pref("dhero_" + deck + "_c" + i)).ToArray();
	}

	private static List<Hero> Heroes () {
		return Engine.objects.Select(o => o.GetComponent<Hero>()).Where(hero => hero != null).ToList();
	}

	private static void Profile () {
		Play("type 1 Alice", "click Save");
	}

	private static string StartMatch (params string[] commands) {
		// The final empty command adds a frame that draws the match after the Start game click.
		return Last(new[] { "click Singleplayer" }.Concat(commands).Concat(new[] { "click Choose deck", "click choose", "click Start game", "" }).ToArray());
	}

	[Fact]
	public void FirstStartCreatesProfileAndStarterDeck () {
		Assert.Contains("Label \"Create profile\"", Last("click Save", ""));
		Assert.False(File.Exists("PlayerPrefs.txt"));
		Assert.Contains("Button \"Singleplayer\"", Last("type 1 Alice", "key Return", ""));
		Assert.Equal("Alice", Pref("profile_name"));
		Assert.Equal("1", Pref("PlayerDecks"));
		string[] cards = DeckCards(1);
		Assert.Equal(5, cards.Distinct().Count());
		string list = Last("click Create/Edit Deck", "");
		Assert.Contains("Button [" + Pref("dhero_1") + "]", list);
		Assert.All(cards, card => Assert.Contains("Button [" + card + "]", list));
	}

	[Fact]
	public void MainMenuOpensEachScreenAndBackReturns () {
		Profile();
		string[] screens = Play("click Singleplayer", "", "click Back", "click Multiplayer", "", "click Back", "click Create/Edit Deck", "", "click Back", "click Options", "", "click Back", "");
		Assert.Contains("Label \"Choose mode\"", screens[3]);
		Assert.Contains("Label \"Create game\"", screens[6]);
		Assert.Contains("Button \"New deck\"", screens[9]);
		Assert.Contains("Label \"Options menu\"", screens[12]);
		Assert.All(new[] { 5, 8, 11, 14 }, frame => Assert.Contains("Button \"Singleplayer\"", screens[frame]));
		// Quit ends Run after its frame, so "click Options" is never read. The output holds
		// element 0 and frames 1 and 2.
		Assert.Equal(3, Play("click Quit", "click Options").Length);
	}

	[Fact]
	public void DeckEditorMakesADeckOfFiveDifferentCards () {
		Profile();
		// Trace: the first click card1 in frame 6 reserves it, and the second in frame 10 is
		// refused as a duplicate. After card5 in frame 12, five are reserved. rclick card7 in
		// frame 13 only shows its info. card2#2 hits the second card2 button, in the reserved row,
		// and removes card2. card6 refills the fifth slot, and card7 is then refused because five
		// are reserved.
		string[] screens = Play("click Create/Edit Deck", "click New deck", "", "mousedown therius", "click card1", "click card2", "click card3", "click card4", "click card1", "",
			"click card5", "rclick card7", "click card2#2", "click card6", "click card7", "click Save Deck", "");
		Assert.Contains("Now select 5 cards", screens[6]);
		Assert.DoesNotContain("Save Deck", screens[11]);
		// Splitting on the text and subtracting one counts it: card1 appears once in the row of
		// all cards and once in the reserved row.
		Assert.Equal(2, screens[11].Split("Button [card1]").Length - 1);
		Assert.Contains("Button \"Save Deck\"", screens[13]);
		Assert.Contains("Label [card7]\n[20] Label \"card7\"", screens[14]);
		Assert.Contains("Button [therius]", screens[18]);
		Assert.Equal("therius", Pref("dhero_2"));
		Assert.Equal(new[] { "card1", "card3", "card4", "card5", "card6" }, DeckCards(2));
	}

	[Fact]
	public void EditingADeckOverwritesItAndDeleteRemovesIt () {
		Profile();
		string[] cards = DeckCards(1);
		// The first card from card1 to card10 that deck 1 lacks.
		string other = Enumerable.Range(1, 10).Select(i => "card" + i).First(card => !cards.Contains(card));
		// cards[0]#2 is its reserved-row button, so it is removed, and other is appended. The
		// saved order is therefore the other four cards, then other.
		Play("click Create/Edit Deck", "click edit", "click " + cards[0] + "#2", "click " + other, "click Save Deck");
		Assert.Equal(cards.Skip(1).Append(other), DeckCards(1));
		Assert.Equal("1", Pref("PlayerDecks"));
		string[] screens = Play("click Create/Edit Deck", "click edit", "", "click Delete Deck", "");
		Assert.Contains("Button \"Delete Deck\"", screens[4]);
		Assert.DoesNotContain("edit", screens[6]);
		Assert.DoesNotContain("dhero_1=", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void OptionsAreSavedAppliedAndReadBack () {
		Profile();
		string screen = Last("click Options", "type 1 Carol", "slide 1 0.5", "click fullscreen", "select 1 2", "select 2 0", "click Save options");
		// Seven commands give frames 2 to 8, so frame 9 shows that saving the options reloaded the
		// scene.
		Assert.StartsWith("9: 640x480 windowed, quality Simple, volume 0.5, timeScale 1", screen);
		Assert.Equal("ambiance=0.5\r\nfullscreen=False\r\nscreenresolution=0\r\nquality=2", File.ReadAllText("settings.ini"));
		screen = Last("click Options", "");
		Assert.StartsWith("3: 640x480 windowed, quality Simple, volume 0.5", screen);
		Assert.Contains("TextField \"Carol\"", screen);
	}

	[Fact]
	public void SingleplayerStartsWithTheChosenDeckAndBots () {
		Profile();
		// Start game is not offered before a deck is chosen.
		Assert.DoesNotContain("Start game", Play("click Singleplayer", "")[3]);
		string screen = StartMatch("select 2 2");
		Assert.Matches("\\[1\\] Button \"pause\"\nobjects:", screen);
		Assert.All(DeckCards(1), card => Assert.Contains(card + " (", screen));
		List<Hero> heroes = Heroes();
		Assert.Equal(Pref("dhero_1"), heroes.Single(hero => hero.isLocal).gameObject.name);
		Assert.Equal(new[] { 3, 3, 3 }, heroes.Where(hero => !hero.isLocal).Select(hero => hero.difficulty));
		// This is a new run, so Heroes sees only the second match's bots.
		StartMatch("select 1 1");
		Assert.Equal(new[] { 1 }, Heroes().Where(hero => !hero.isLocal).Select(hero => hero.difficulty));
	}

	[Fact]
	public void PauseFreezesSingleplayerAndExitReturnsToMenu () {
		Profile();
		string[] screens = Play("click Singleplayer", "click Choose deck", "click choose", "click Start game", "key Escape", "click Continue game", "", "click pause", "", "click Exit game");
		// Escape in frame 5 is drawn as the pause menu in frame 6, with time stopped.
		Assert.Contains("timeScale 0\n[1] Label \"Pause menu\"", screens[6]);
		Assert.Contains("timeScale 1\n[1] Button \"pause\"", screens[8]);
		Assert.Contains("timeScale 0\n[1] Label \"Pause menu\"", screens[10]);
		Assert.Contains("timeScale 1\n[1] Button \"Singleplayer\"", screens[12]);
		Assert.EndsWith("objects: Menu (0, 0, 0)\n", screens[12]);
	}

	[Fact]
	public void CardLetGoOverTheDropZoneLiesThere () {
		Profile();
		string card = DeckCards(1)[0];
		// mousedown in frame 6 activates the zone, so it is listed in that frame. enter sends
		// OnTriggerEnter to DropZone with the card's collider. mouseup in frame 8 moves the card
		// to (0, 0, 5) and hides the zone again.
		string[] screens = Play("click Singleplayer", "click Choose deck", "click choose", "click Start game", "mousedown " + card, "enter DropZone " + card, "mouseup " + card);
		Assert.DoesNotContain("DropZone", screens[5]);
		Assert.Contains("DropZone (0, 0, 5)", screens[6]);
		Assert.Contains(card + " (0, 0, 5)", screens[8]);
		Assert.DoesNotContain("DropZone", screens[8]);
	}

	[Fact]
	public void CardNotInTheActiveZoneStaysWhereItWas () {
		Profile();
		string[] cards = DeckCards(1);
		string screen = Last("click Singleplayer", "click Choose deck", "click choose", "click Start game",
			"enter DropZone " + cards[0], "mousedown " + cards[0], "mouseup " + cards[0],
			"mousedown " + cards[1], "enter DropZone " + cards[1], "exit DropZone " + cards[1], "mouseup " + cards[1]);
		Assert.DoesNotContain("(0, 0, 5)", screen);
	}

	[Fact]
	public void MultiplayerGameIsHostedListedAndJoined () {
		Profile();
		string screen = Last("click Multiplayer", "type 1 Alice game", "click Create game", "");
		Assert.DoesNotContain("Create game", screen);
		Assert.DoesNotContain("Public hosts", screen);
		// This new run finds the game that the earlier run saved in masterserver.txt.
		string[] screens = Play("click Multiplayer", "click Join", "", "click Back", "click Multiplayer", "");
		Assert.Contains("[10] Label \"Skirmish\"\n[11] Label \"1/2\"\n[12] Label \"Alice game\"\n[13] Button \"Join\"", screens[3]);
		Assert.DoesNotContain("Public hosts", screens[4]);
		Assert.Contains("Label \"1/2\"", screens[7]);
	}

	[Fact]
	public void HostListOffersNoJoinToAFullGameAndDropsALeftGame () {
		Profile();
		// Each Play is a new copy with its own copyId. The first Skirmish game is joined by the
		// next run and becomes 2/2, and the co-op game stays at 1/3. The last run's game is
		// removed when Back disconnects, because UnregisterHost drops games with that run's
		// copyId.
		Play("click Multiplayer", "click Create game");
		Play("click Multiplayer", "click Join");
		Play("click Multiplayer", "select 1 1", "click Create 1vs2 Co-op");
		Play("click Multiplayer", "click Create game", "", "click Back");
		string screen = Last("click Multiplayer", "");
		Assert.Contains("Label \"Skirmish\"\n[11] Label \"2/2\"\n[12] Label \"Alice's Game\"\n[13] Label \"Full\"", screen);
		Assert.Contains("Label \"1vs2 Co-op\"\n[15] Label \"1/3\"\n[16] Label \"Alice's Game\"\n[17] Button \"Join\"", screen);
		// Only one Skirmish entry is left after that removal.
		Assert.Single(screen.Split("Skirmish").Skip(1));
	}
}
