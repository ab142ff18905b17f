/*
 * Runs the game's front end: the main menu, single-player and multiplayer setup, the deck list and
 * deck editor, the options screen, the first-run profile prompt and the in-game pause menu. The
 * integer choosedAction selects which screen OnGUI draws each frame, and the buttons on each
 * screen change it to move between screens. Decks and the profile name are kept in PlayerPrefs,
 * and display and audio settings are kept in a settings.ini text file that Start reads and
 * SaveSettings writes. Most screens draw in a 1280x720 layout space, scaled to the real screen by
 * a SetMatrix/RestoreMatrix pair.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// Reads and writes PlayerPrefs under the keys "PlayerDecks" (the deck count), "dhero_N" (the hero
/// of deck N, counted from 1) and "dhero_N_cK" (card K of deck N, with K from 0 to 4).
/// </summary>
public class MenuController : MonoBehaviour {

	public Texture2D cursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	public Font guiFont;

	/// <summary>
	/// Screen selector: 0 is the main menu, 1 multiplayer, 2 the deck list, 3 options, 4
	/// single-player and 21 the deck editor. At 1000 the menus are hidden and only the pause
	/// controls are drawn.
	/// </summary>
	public int choosedAction = 0;

	public NetworkManager networkManager;
	public DeckController deckController;
	public TurnController turnController;

	public GUISkin wwSkin;
	public Texture areaTexture;
	public Texture wwLogo;

	private Vector3 scale;
	private Matrix4x4 svMat;
	public GUIStyle mainMenuStyle;

	/// <summary>
	/// Reference resolution for the layout space; SetMatrix scales by the real screen size divided
	/// by these values.
	/// </summary>
	public float originalWidth = 1280;
	public float originalHeight = 720;

	public	float mainMenuWidth = Screen.width / 3;
	public float buttonWidth = 250;
	public float buttonHeight = 30;
	public float buttonSpace = 10;
	public float mainMenuStartX = 10;
	public float mainMenuStartY = 200;

	/// <summary>
	/// Number of the chosen deck as text, such as "3". An empty string means no deck is chosen yet,
	/// and the single-player Start button stays hidden.
	/// </summary>
	public string selectedDeck = string.Empty;

	public Vector2 scrollPositionDecks;
    public Vector2 scrollPlayDecks;
	/// <summary>
	/// With both flags set, the deck list works as a picker that fills selectedDeck. With both
	/// clear, a click on a deck opens it in the editor instead.
	/// </summary>
	public bool drawPlayersDecks = false;
	public bool chooseFromDecks = false;

	private List<int> coopTeamsPlayers = new List<int>();
	public List<string> coopTeamsPlayersStr = new List<string>();
	public int coopPlayers = 0;

	public string[] mpGridGames = new String[] { "skirmish", "co-op" };
	public string[] mpSkirmishGames = new String[] { "2", "3", "4" };
	public string[] spGridGames = new String[] { "deathmatch", "horde" };
	public string[] spDifficulties = new String[] { "easy", "normal", "hard" };
	public string[] mpCoopGames = new String[] { "1 VS 2", "2 VS 2", "1 VS 3" };
	public string teamsString = "2";
	public string skirmishPlayersString = "2";
	public int players = 2;
	public string coopGameName = "Co-op";
	public Vector2 scrollHosts;
	public int selectedMPGridInt = 0;
	public int selectedSkirmishGridInt = 0;
	public int selectedSPGridInt = 0;
	public int selectedDifficulty = 1;
	public int selectedCoopGridInt = 0;

	public GameObject mainMenuBlock;

	public bool pauseMenu = false;

	public bool profileMenu = false;
	public string profileName = string.Empty;
	public string settings = string.Empty;
	public float ambianceLevel = 1.0f;
	public bool fullscreen = true;
	/// <summary>
	/// Parallel arrays: index i of the label list matches width i and height i, and settings.ini
	/// stores only the index.
	/// </summary>
	private string[] optionsResolutions = new string[] {"640x480", "720x480", "1024x600", "1280x720", "1600x900"};
	private int[] optionsResolutionsWidth = new int[] {640, 720, 1024, 1280, 1600};
	private int[] optionsResolutionsHeight = new int[] {480, 480, 600, 720, 900};
	public string[] optionsQuality;
	public int selectedOptionsResolution = 0;
	public int selectedOptionsQuality = 0;
    public string gameComment = string.Empty;

	void Start () {
		optionsQuality = QualitySettings.names;
		// Uses a quarter of the width of the screen that is actually running.
		mainMenuWidth = Screen.width / 4;
		ResetCoop();
		if (mainMenuBlock) {
			mainMenuBlock.SetActive(false);
		}
		// With no settings file, settings stays empty and the loop below finds no known key, so
		// the engine defaults are kept.
		if (System.IO.File.Exists("settings.ini")) {
			settings = System.IO.File.ReadAllText("settings.ini");
		}
		// Each line has the form key=value, split on CRLF as SaveSettings writes it. Unknown keys
		// are skipped.
		string[] settingsArr = Regex.Split(settings, "\r\n");
		for(int i=0; i<settingsArr.Length; i++) {
            string[] setting = Regex.Split(settingsArr[i], "=");
            if (setting[0] == "ambiance")
            {
                ambianceLevel = float.Parse(setting[1]);
                AudioListener.volume = ambianceLevel;
            }
            else if (setting[0] == "fullscreen")
            {
                // bool.ToString writes "True", which is what SaveSettings stores. The lowercase
                // form is accepted as well.
                if (setting[1] == "True" || setting[1] == "true")
                {
                    fullscreen = true;
                }
                else
                {
                    fullscreen = false;
                }
                Screen.fullScreen = fullscreen;
            }
            else if (setting[0] == "screenresolution")
            {
                // The index is applied only when it fits the table, so "screenresolution=3" gives
                // 1280x720 and "screenresolution=9" changes nothing. SaveSettings writes
                // fullscreen before this line, so the fullscreen flag passed here is already the
                // loaded one.
                int resolution = int.Parse(setting[1]);
                if (optionsResolutions.Length > resolution)
                {
                    Screen.SetResolution(optionsResolutionsWidth[resolution], optionsResolutionsHeight[resolution], fullscreen);
                    selectedOptionsResolution = resolution;
                }
            }
            else if (setting[0] == "quality")
            {
                int quality = int.Parse(setting[1]);
                // The index is checked against the quality levels the project defines, which Start
                // reads from QualitySettings.names above.
                if (optionsQuality.Length > quality)
                {
                    QualitySettings.SetQualityLevel(quality);
                    selectedOptionsQuality = quality;
                }
            }
		}
        if (PlayerPrefs.HasKey("profile_name"))
        {
            profileName = PlayerPrefs.GetString("profile_name", string.Empty);
            // Gives a saved profile a default game name for the multiplayer lobby, for example
            // "Ann's Game".
            gameComment = profileName + "'s Game";
        }
	}

	void Update () {
		// Escape pauses only during play, and not while the result screen or the lost-player
		// screen is up. Time is frozen only in a single-player game, and a pause already open is
		// left as it is.
		if(choosedAction == 1000 && !turnController.drawResultScreen && !turnController.drawLostPlayerGUI && Input.GetKey(KeyCode.Escape)) 
		{
			if(!pauseMenu) {
				if (turnController.GetSPStart()) {
					Time.timeScale = 0;
				}
				pauseMenu = true;
			}
		}
        else if (!PlayerPrefs.HasKey("profile_name") && !profileMenu)
        {
            profileMenu = true;
        }
	}

	/// <summary>
	/// Clears the co-op choice. DrawMPSettings calls this every frame before it recomputes the
	/// values from the current grid selection.
	/// </summary>
	private void ResetCoop() {
		coopPlayers = 0;
		coopTeamsPlayers = new List<int>();
		coopTeamsPlayersStr = new List<string>();
		coopGameName = "Co-op";
	}

	void OnGUI () {
		if(choosedAction != 1000) 
		{
            if (profileMenu)
            {
                GUI.skin = wwSkin;
                GUI.skin.font = guiFont;
                GUILayout.BeginArea(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 200), deckController.scrollStyle);
                GUILayout.BeginHorizontal();
                GUILayout.Label("Create profile");
                GUILayout.EndHorizontal();
                GUILayout.Space(20);
                GUILayout.BeginHorizontal(deckController.scrollStyle);
                GUILayout.Label("Name:");
                profileName = GUILayout.TextField(profileName, 10);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                Event e = Event.current;
                // Either the Save button or a Return key event saves, and nothing happens while
                // the name is empty.
                if (GUILayout.Button("Save") || e.keyCode == KeyCode.Return)
                {
                    if (profileName != string.Empty)
                    {
                        PlayerPrefs.SetString("profile_name", profileName);
                        // GetInt gives 0 when the key is missing, so on a fresh install the
                        // starter deck becomes deck 1.
                        int decksamount = PlayerPrefs.GetInt("PlayerDecks") + 1;
                        string[] heroes = new string[] { "erghar", "therius", "rothal", "arkvahl" };
                        PlayerPrefs.SetInt("PlayerDecks", decksamount);
                        PlayerPrefs.SetString("dhero_" + decksamount.ToString(), heroes[UnityEngine.Random.Range(0, heroes.Length)]);

                        Texture[] cards = deckController.cards;
                        List<Texture> usedCards = new List<Texture>();
                        // Draws five distinct card textures by redrawing until an unused one comes
                        // up, so deckController.cards must hold at least five different textures.
                        for (int i = 0; i < 5; i++)
                        {
                            int card = UnityEngine.Random.Range(0, cards.Length);
                            while (usedCards.Contains(cards[card]))
                            {
                                card = UnityEngine.Random.Range(0, cards.Length);
                            }
                            PlayerPrefs.SetString("dhero_" + decksamount.ToString() + "_c" + i.ToString(), cards[card].name);
                            usedCards.Add(cards[card]);
                        }
                        PlayerPrefs.Save();

                        // Closing the prompt lets the main menu draw from the next frame on.
                        profileMenu = false;
                    }
                }
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
            else
            {
                // Menu screens: the block is shown while any of them is up and hidden again during
                // play.
                if (mainMenuBlock)
                {
                    mainMenuBlock.SetActive(true);
                }
                GUI.skin = wwSkin;
                GUI.skin.font = guiFont;
                if (choosedAction == 0)
                {
                    DrawDefaultMenu();
                }
                else if (choosedAction == 1)
                {
                    DrawMPSettings();
                }
                else if (choosedAction == 2)
                {
                    DrawDecksEdit();
                }
                else if (choosedAction == 3)
                {
                    DrawOptions();
                }
                else if (choosedAction == 4)
                {
                    DrawSPSettings();
                }
                else if (choosedAction == 21)
                {
                    DrawNewDeck();
                }
                // Drawn after the current screen so the deck picker that the single-player Choose
                // deck button opens appears over it.
                if (drawPlayersDecks)
                {
                    DrawPlayersDecks();
                }
            }
		} 
		else 
		{
			if (mainMenuBlock) {
				mainMenuBlock.SetActive(false);
			}
			if(pauseMenu) {
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;

	            GUILayout.BeginArea(new Rect(Screen.width/2 - 150, Screen.height/2 - 100, 300, 200), deckController.scrollStyle);
	            GUILayout.BeginHorizontal();
				GUILayout.Label("Pause menu");
				GUILayout.EndHorizontal();
				GUILayout.Space(20);
				GUILayout.BeginHorizontal(deckController.scrollStyle);
				if (GUILayout.Button("Continue game")) {
					pauseMenu = false;
					if (turnController.GetSPStart()) {
						Time.timeScale = 1; //back to normal
					}
				}
				// Restores normal time before leaving the level, then drops any network session
				// and master-server listing and reloads the current scene, which returns to the
				// menu.
				if (GUILayout.Button("Exit game")) {
					if (turnController.GetSPStart()) {
						Time.timeScale = 1;
					}
					Network.Disconnect();
					MasterServer.UnregisterHost();
					Application.LoadLevel(Application.loadedLevel);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			} else {
				GUI.skin = wwSkin;
				GUI.skin.font = guiFont;
				// A small pause button in the bottom-right corner, 65 pixels from the right edge
				// and 40 from the bottom.
				GUILayout.BeginArea(new Rect(Screen.width - 65, Screen.height - 40, 60, 35), deckController.scrollStyle);
					GUILayout.BeginHorizontal();
					if (GUILayout.Button("pause")) {
						if (turnController.GetSPStart()) {
							Time.timeScale = 0;
						}
						pauseMenu = true;
					}
					GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}

	/// <summary>
	/// Five stacked buttons in layout space, one step apart. With the defaults a step is 40, so the
	/// buttons sit at y 200, 240, 280, 320 and 360.
	/// </summary>
	private void DrawDefaultMenu() {
		SetMatrix();
		float y = buttonHeight + buttonSpace;
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY, buttonWidth, buttonHeight), "Singleplayer", mainMenuStyle)) {
			choosedAction = 4;
		}
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + y, buttonWidth, buttonHeight), "Multiplayer", mainMenuStyle)) {
			choosedAction = 1;
		}
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + 2 * y, buttonWidth, buttonHeight), "Create/Edit Deck", mainMenuStyle)) {
			choosedAction = 2;
		}
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + 3 * y, buttonWidth, buttonHeight), "Options", mainMenuStyle)) {
			choosedAction = 3;
		}
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + 4 * y, buttonWidth, buttonHeight), "Quit", mainMenuStyle)) {
			Application.Quit();
		}
		RestoreMatrix();
	}

	private void DrawSPSettings() {
		SetMatrix();
		DrawBackButton(0);
		RestoreMatrix();
		// This is the skin's own label style and not a copy, so the left alignment also applies to
		// later labels that use the skin.
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		float wUp = Screen.width / originalWidth;
		float areaStartX = Screen.width * 0.3f + 10;
		float areaStartY = 10;
		float areaWidth = Screen.width - areaStartX - 10;



		// Example: on a 1280 wide screen the panel starts at x 394, y 10, and is 876 wide.
		GUILayout.BeginArea(new Rect(areaStartX, areaStartY, areaWidth, Screen.height - 20), deckController.scrollStyle);
		// The mode choice is hidden while the deck picker is open or while a network session
		// exists.
		if (!drawPlayersDecks && !Network.isClient && !Network.isServer) {
			GUILayout.BeginHorizontal();
			GUILayout.Label("Choose mode");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(deckController.scrollStyle);
			selectedSPGridInt = GUILayout.SelectionGrid(selectedSPGridInt, spGridGames, 1);
			GUILayout.EndHorizontal();
            if (selectedSPGridInt != 2)
            {
                if (selectedSPGridInt == 0)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Difficulty");
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal(deckController.scrollStyle);
                    // Difficulty index 0 to 2. The Start button below passes it plus one, so easy,
                    // normal and hard reach SpawnAISPBots as 1, 2 and 3.
                    selectedDifficulty = GUILayout.SelectionGrid(selectedDifficulty, spDifficulties, 1);
                    GUILayout.EndHorizontal();
                    GUILayout.Space(5);
                    GUIStyle greenButton = new GUIStyle(GUI.skin.button);
                    greenButton.normal.textColor = Color.green;
                    greenButton.hover.textColor = Color.green;
                    if (selectedDeck != string.Empty)
                    {
                        GUILayout.BeginHorizontal(deckController.scrollStyle);
                        if (GUILayout.Button("Start game", greenButton))
                        {
                            // Deathmatch: the local player plus three bots at the chosen
                            // difficulty. SetSPStart(true) marks the game as single-player, which
                            // the pause code checks before freezing time.
                            networkManager.SpawnSPPlayer(0);
                            networkManager.SpawnAISPBots(3, selectedDifficulty + 1);
                            networkManager.spMode = "dm";
                            turnController.SetSPStart(true);
                        }
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal(deckController.scrollStyle);
                        if (GUILayout.Button("Choose deck", greenButton))
                        {
                            drawPlayersDecks = true;
                            chooseFromDecks = true;
                        }
                        GUILayout.EndHorizontal();
                    }
                }
                else if (selectedSPGridInt == 1)
                {
                    GUIStyle greenButton = new GUIStyle(GUI.skin.button);
                    greenButton.normal.textColor = Color.green;
                    greenButton.hover.textColor = Color.green;
                    if (selectedDeck != string.Empty)
                    {
                        GUILayout.BeginHorizontal(deckController.scrollStyle);
                        if (GUILayout.Button("Start game", greenButton))
                        {
                            // Horde: the local player against one bot at difficulty 1, with the
                            // horde values preset to 1.
                            networkManager.horderBotsAmount = 1;
                            networkManager.horderBotsDifficulty = 1;
                            networkManager.SpawnSPPlayer(0);
                            networkManager.SpawnAISPBots(1, 1);
                            networkManager.spMode = "horde";
                            turnController.SetSPStart(true);
                        }
                        GUILayout.EndHorizontal();
                    }
                    else
                    {
                        GUILayout.BeginHorizontal(deckController.scrollStyle);
                        if (GUILayout.Button("Choose deck", greenButton))
                        {
                            drawPlayersDecks = true;
                            chooseFromDecks = true;
                        }
                        GUILayout.EndHorizontal();
                    }
                }
            }
		}
		GUILayout.EndArea();
	}

	private void DrawMPSettings() {
		SetMatrix();
		DrawBackButton(0);
		RestoreMatrix();
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		float wUp = Screen.width / originalWidth;
		float areaStartX = Screen.width * 0.3f + 10;
		float areaStartY = 10;
		float areaWidth = Screen.width - areaStartX - 10;
		
		GUILayout.BeginArea(new Rect(areaStartX, areaStartY, areaWidth, Screen.height - 20), deckController.scrollStyle);
		// Game creation is shown only when not connected as a client or a server, and not while
		// the deck picker is open.
		if (!drawPlayersDecks && !Network.isClient && !Network.isServer) {
			GUILayout.BeginHorizontal();
			GUILayout.Label("Create game");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(deckController.scrollStyle);
			selectedMPGridInt = GUILayout.SelectionGrid(selectedMPGridInt, mpGridGames, 2);
			GUILayout.EndHorizontal();
			if (selectedMPGridInt == 0) {
				// Skirmish clears any co-op choice and turns co-op mode off. This repeats every
				// frame while skirmish is selected.
				ResetCoop();
				turnController.SetCoopMode(false);
				GUILayout.Space(5);
				GUILayout.BeginHorizontal(deckController.scrollStyle);
				GUILayout.Label("How many players?");
				selectedSkirmishGridInt = GUILayout.SelectionGrid(selectedSkirmishGridInt, mpSkirmishGames, 3);
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(deckController.scrollStyle);
				GUILayout.Label("Game name:", labelStyle);
				gameComment = GUILayout.TextField(gameComment, 20, GUILayout.Width(200));
				GUILayout.EndHorizontal();
				// Grid index 0, 1 or 2 maps to 2, 3 or 4 players, matching the labels in
				// mpSkirmishGames.
				if (selectedSkirmishGridInt == 0) {
					players = 2;
				}
				else if (selectedSkirmishGridInt == 1) {
					players = 3;
				}
				else if (selectedSkirmishGridInt == 2) {
					players = 4;
				}
				if (players > 1) {
					GUIStyle greenButton = new GUIStyle(GUI.skin.button);
					greenButton.normal.textColor = Color.green;
					greenButton.hover.textColor = Color.green;
					GUILayout.BeginHorizontal(deckController.scrollStyle);
					if (GUILayout.Button("Create game", greenButton)) {
						networkManager.PrepareMpGame(players, "Skirmish", gameComment);
					}
					GUILayout.EndHorizontal();
				}
			}
			else if (selectedMPGridInt == 1) {
				ResetCoop();
				turnController.SetCoopMode(true);
				GUILayout.Space(5);
				GUILayout.BeginHorizontal(deckController.scrollStyle);
				GUILayout.Label("Game Type");
				selectedCoopGridInt = GUILayout.SelectionGrid(selectedCoopGridInt, mpCoopGames, 3);
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal(deckController.scrollStyle);
				GUILayout.Label("Game name:", labelStyle);
				gameComment = GUILayout.TextField(gameComment, 20, GUILayout.Width(200));
				GUILayout.EndHorizontal();

				// Co-op layouts: "1 VS 2" needs 3 players, while "2 VS 2" and "1 VS 3" need 4. The
				// name also labels the Create button and goes to PrepareMpGame as the game type.
				if (selectedCoopGridInt == 0) {
					coopGameName = "1vs2 Co-op";
					coopPlayers = 3;
				}
				if (selectedCoopGridInt == 1) {
					coopGameName = "2vs2 Co-op";
					coopPlayers = 4;
				}
				if (selectedCoopGridInt == 2) {
					coopGameName = "1vs3 Co-op";
					coopPlayers = 4;
				}

				if (coopPlayers > 2) {
					GUIStyle greenButton = new GUIStyle(GUI.skin.button);
					greenButton.normal.textColor = Color.green;
					greenButton.hover.textColor = Color.green;
					GUILayout.BeginHorizontal(deckController.scrollStyle);
					if (GUILayout.Button("Create " + coopGameName, greenButton)) {
						networkManager.PrepareMpGame(coopPlayers, coopGameName, gameComment);
					}
					GUILayout.EndHorizontal();
				}
			}
		}
		// Listed only while not in a session.
		if (!Network.isClient && !Network.isServer) {
			GUILayout.Space(20);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Public hosts");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(deckController.scrollStyle);
			scrollHosts = GUILayout.BeginScrollView(scrollHosts);
			// Asks for a fresh host list on every frame the lobby is drawn, and the rows below
			// read networkManager.hostData as it stands at that moment.
			networkManager.RefreshHostList();
			if (networkManager.hostData != null && networkManager.hostData.Length > 0) {
				for (int i = 0; i < networkManager.hostData.Length; i++) {
					GUILayout.Space(2);
					GUILayout.BeginHorizontal(deckController.scrollStyle);
					GUILayout.Label(networkManager.hostData[i].gameName);
					GUILayout.Label(networkManager.hostData[i].connectedPlayers.ToString() + "/" + networkManager.hostData[i].playerLimit.ToString());
					GUILayout.Label(networkManager.hostData[i].comment);
					// Join appears only while a game has free slots, so a 4/4 game shows "Full".
					if (networkManager.hostData[i].connectedPlayers < networkManager.hostData[i].playerLimit) {
						if (GUILayout.Button("Join")) {
							networkManager.JoinGame(networkManager.hostData[i]);
						}
					} else {
						GUILayout.Label("Full");
					}
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndScrollView();
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();
	}

	private void DrawDecksEdit() {
		SetMatrix();
		DrawBackButton(0);
		// Hides the hero picker objects that the editor uses, so they do not stay on screen over
		// the deck list.
		deckController.GUIHeroes.SetActive(false);
		deckController.deckChoosedHero.gameObject.SetActive(false);
		deckController.deckChoosedHeroElement.gameObject.SetActive(false);
		DrawPlayersDecks();
		// Sits one step below the Back button in layout space.
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + buttonHeight + buttonSpace, buttonWidth, buttonHeight), "New deck", mainMenuStyle)) {
			choosedAction = 21;
		}
		RestoreMatrix();
	}

	private void DrawPlayersDecks() {
		// Draws in real screen pixels rather than layout space. It ends any scaling the caller set
		// and applies the scaling again before returning, so the caller's RestoreMatrix still
		// pairs up.
		if (deckController.HaveDeck()) {
			RestoreMatrix();
			float wUp = Screen.width / originalWidth;
			float buttonWidth = 200 * wUp;
            float buttonHeight = 250 * wUp;
			float areaWidth = 850 * wUp;
            float areaHeight = Screen.height - 20;
			// Sizes scale with the width only. At 1280 wide wUp is 1, the panel is 850 wide and
			// starts at 384 - 425 + 445 = 404. At 1920 wide wUp is 1.5, the panel is 1275 wide and
			// starts at 576 - 637.5 + 667.5 = 606.
			float areaStartX = (Screen.width * 0.3f) - areaWidth / 2 + 445 * wUp;
			float areaStartY = 10;
            // The content height is one row per deck number, including numbers whose deck was
            // deleted.
            scrollPositionDecks = GUI.BeginScrollView(new Rect(areaStartX, areaStartY, areaWidth, areaHeight), scrollPositionDecks, new Rect(0, 0, areaWidth - 20, buttonHeight * (PlayerPrefs.GetInt("PlayerDecks"))));
            for (int i = 1; i <= PlayerPrefs.GetInt("PlayerDecks"); i++)
            {
                string hero = PlayerPrefs.GetString("dhero_" + i.ToString());

                // A deleted deck leaves its number behind with no hero key, and GetString returns
                // an empty string for it, so that row is skipped.
                if (hero != string.Empty)
                {
                    int heroTexture = 0;
                    GUILayout.BeginHorizontal(deckController.scrollStyle);
                    // Hero name to portrait index. An unknown name keeps index 0.
                    if (hero == "erghar")
                    {
                        heroTexture = 0;
                    }
                    else if (hero == "therius")
                    {
                        heroTexture = 1;
                    }
                    else if (hero == "rothal")
                    {
                        heroTexture = 2;
                    }
                    else if (hero == "arkvahl")
                    {
                        heroTexture = 3;
                    }
                    GUILayout.Space(20 * wUp);
                    GUILayout.BeginVertical();
                    GUILayout.Space(10 * wUp);
                    // A click on the portrait, on the edit or choose button or on any card does
                    // the same thing: it opens the deck in the editor (screen 21) when the list is
                    // in edit mode, and otherwise it picks the deck and closes the picker.
                    if (GUILayout.Button(deckController.heroesTextures[heroTexture], mainMenuStyle, GUILayout.Width(120 * wUp), GUILayout.Height(160 * wUp)))
                    {
                        if (!chooseFromDecks && !drawPlayersDecks)
                        {
                            deckController.EditDeck(i.ToString(), hero);
                            choosedAction = 21;
                        }
                        else
                        {
                            selectedDeck = i.ToString();
                            chooseFromDecks = false;
                            drawPlayersDecks = false;
                        }
                    }
                    GUILayout.Space(10 * wUp);
                    GUILayout.EndVertical();

                    GUILayout.Space(60 * wUp);
                    GUILayout.BeginVertical();
                    GUILayout.Space(10 * wUp);
                    if (!chooseFromDecks && !drawPlayersDecks)
                    {
                        if (GUILayout.Button("edit", mainMenuStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                        {
                            deckController.EditDeck(i.ToString(), hero);
                            choosedAction = 21;
                        }
                    }
                    else
                    {
                        if (GUILayout.Button("choose", mainMenuStyle, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
                        {
                            selectedDeck = i.ToString();
                            chooseFromDecks = false;
                            drawPlayersDecks = false;
                        }
                    }
                    GUILayout.Space(15 * wUp);
                    GUILayout.BeginHorizontal();
                    for (int j = 0; j < 5; j++)
                    {
                        string cardName = PlayerPrefs.GetString("dhero_" + i + "_c" + j);
                        // Looks up each stored card name among the known card textures, and the
                        // loop stops at the first match. A name with no match draws no button.
                        for (int h = 0; h < deckController.cards.Length; h++)
                        {
                            if (cardName == deckController.cards[h].name)
                            {
                                if (GUILayout.Button(deckController.cards[h], mainMenuStyle, GUILayout.Width(120 * wUp), GUILayout.Height(120 * wUp))) 
                                {
                                    if (!chooseFromDecks && !drawPlayersDecks)
                                    {
                                        deckController.EditDeck(i.ToString(), hero);
                                        choosedAction = 21;
                                    }
                                    else
                                    {
                                        selectedDeck = i.ToString();
                                        chooseFromDecks = false;
                                        drawPlayersDecks = false;
                                    }
                                }

                                break;
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                    GUILayout.Space(1000);
                    GUILayout.EndHorizontal();
                    GUILayout.Space(1);
                }
            }
			GUI.EndScrollView();
			SetMatrix();
		}
	}

	private void DrawNewDeck() {
		SetMatrix();
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleLeft;
		// Two steps: first the player picks a hero, then once deckController.drawCards is set the
		// player picks cards.
		if (!deckController.drawCards) 
		{
			DrawBackButton(2);
			GUI.Label(new Rect(mainMenuStartX, mainMenuStartY + buttonHeight + buttonSpace, buttonWidth, buttonHeight), "Please choose your hero");
			RestoreMatrix();
			deckController.DrawHeroes();
			deckController.Reset();
			SetMatrix();
		} 
		else 
		{
			// Back is passed 21 here. DrawBackButton turns that into 2 when an existing deck is
			// being edited, so the player returns to the deck list.
			DrawBackButton(21);
			GUI.Label(new Rect(mainMenuStartX, mainMenuStartY + buttonHeight + buttonSpace, buttonWidth, buttonHeight * 7), "Now select 5 cards to your deck. You can't have same card in the deck. Left mouse click on card will add that card to your deck. Right click will show info about the card. To remove card from deck, simply left click on card in your deck.");
			// Save and Delete appear only once exactly five cards are chosen.
			if (deckController.reservedCards.Count == 5) {
				if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + 205, buttonWidth, buttonHeight), "Save Deck", mainMenuStyle)) {
					deckController.drawCardInfoIndex = 0;
					// An empty editingDeckKey means a new deck, which takes the next number after
					// the count. Otherwise the hero and cards are written over the keys of the
					// deck being edited.
					if (deckController.editingDeckKey == string.Empty) {
						int decksamount = PlayerPrefs.GetInt("PlayerDecks") + 1;
						PlayerPrefs.SetInt("PlayerDecks", decksamount);
						PlayerPrefs.SetString("dhero_" + decksamount.ToString(), deckController.choosedHero);
						for (int i=0; i<deckController.reservedCards.Count; i++) {
							PlayerPrefs.SetString("dhero_" + decksamount.ToString() + "_c" + i.ToString(), deckController.reservedCards[i].name);
						}
					} else {
						PlayerPrefs.SetString(deckController.editingDeckKey, deckController.choosedHero);
						for (int i=0; i<deckController.reservedCards.Count; i++) {
							PlayerPrefs.SetString(deckController.editingDeckKey + "_c" + i.ToString(), deckController.reservedCards[i].name);
						}
					}
					PlayerPrefs.Save();

					deckController.Reset();
					choosedAction = 2;
				}
				if (deckController.editingDeckKey != string.Empty) {
					if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + 205 + buttonHeight + buttonSpace, buttonWidth, buttonHeight), "Delete Deck", mainMenuStyle)) {
						deckController.drawCardInfoIndex = 0;
						// Removes the hero key and one card key for each chosen card, but leaves
						// "PlayerDecks" unchanged, so the number stays as an empty slot that the
						// deck list skips.
						PlayerPrefs.DeleteKey(deckController.editingDeckKey);
						for (int i=0; i<deckController.reservedCards.Count; i++) {
							PlayerPrefs.DeleteKey(deckController.editingDeckKey + "_c" + i.ToString());
						}
						PlayerPrefs.Save();
						
						deckController.Reset();
						choosedAction = 2;
					}
				}
			}
			RestoreMatrix();
			// The card grid is drawn in real pixels, so the scaling is taken off around it and put
			// back afterwards.
			deckController.DrawCards();
			SetMatrix();
		}
		RestoreMatrix();
	}

	/// <summary>
	/// The back button for every screen, always at the top of the menu column. It clears the card
	/// info view, closes the deck picker, hides the hero picker objects and leaves any network
	/// session before it moves to backAction.
	/// </summary>
	private void DrawBackButton(int backAction) {
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY, buttonWidth, buttonHeight), "Back", mainMenuStyle)) {

			deckController.drawCardInfoIndex = 0;
			// Deck screens reset the deck controller. Example: editing deck 2 with "dhero_2" as
			// the key, Back from the card step passes 21 and lands on 2, while a new deck stays on
			// 21.
			if (backAction == 2 || backAction == 21) {
				if (deckController.editingDeckKey != string.Empty) {
					backAction = 2;
				}
				deckController.Reset();
			} else if (backAction == 0) {
				// Going back to the main menu always turns co-op mode off.
				turnController.SetCoopMode(false);
			}
			choosedAction = backAction;
			deckController.GUIHeroes.SetActive(false);
			chooseFromDecks = false;
			drawPlayersDecks = false;
			if (Network.isServer || Network.isClient) {
				networkManager.Disconnect();
			}
		}
	}

	public void DrawOptions() {
		SetMatrix();
		DrawBackButton(0);
		// Applies and stores the options, writes settings.ini and then reloads the current scene.
		if (GUI.Button(new Rect(mainMenuStartX, mainMenuStartY + buttonHeight + buttonSpace, buttonWidth, buttonHeight), "Save options", mainMenuStyle)) {
			// The indices come from the selection grids below, and each is checked against its
			// table before use.
			if (optionsResolutions.Length > selectedOptionsResolution) {
				Screen.SetResolution(optionsResolutionsWidth[selectedOptionsResolution], optionsResolutionsHeight[selectedOptionsResolution], fullscreen);
			}
			if (optionsQuality.Length > selectedOptionsQuality) {
				QualitySettings.SetQualityLevel(selectedOptionsQuality);
			}
			Screen.fullScreen = fullscreen;
            if (profileName != string.Empty)
            {
                PlayerPrefs.SetString("profile_name", profileName);
            }
            PlayerPrefs.Save();
			SaveSettings();
			Application.LoadLevel(Application.loadedLevel);
			choosedAction = 0;
		}
		RestoreMatrix();
		GUI.skin = wwSkin;
		GUI.skin.font = guiFont;
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		labelStyle.alignment = TextAnchor.MiddleLeft;
        GUILayout.BeginArea(new Rect(Screen.width * 0.3f + 5, 5, Screen.width - Screen.width * 0.3f - 10, Screen.height - 10), deckController.scrollStyle);
        GUILayout.BeginHorizontal();
		GUILayout.Label("Options menu");
		GUILayout.EndHorizontal();
		GUILayout.Space(5);
        GUILayout.BeginHorizontal(deckController.scrollStyle);
		GUILayout.Label("Name:", labelStyle);
		profileName = GUILayout.TextField(profileName, 10, GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.Space(1);
        GUILayout.BeginHorizontal(deckController.scrollStyle);
		// Shows the slider as a whole percent, with 100 as the cap. A level of 0.756 shows "Volume
		// 75%".
		GUILayout.Label("Volume " + Mathf.Min(100, (int)(ambianceLevel * 100)).ToString() + "%", labelStyle);
		ambianceLevel = GUILayout.HorizontalSlider(ambianceLevel, 0.0f, 1.0f, GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.Space(1);
        GUILayout.BeginHorizontal(deckController.scrollStyle);
		GUILayout.Label("Fullscreen: ", labelStyle);
		GUILayout.Space(1);
		fullscreen = GUILayout.Toggle(fullscreen, "fullscreen", GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.Space(1);
        GUILayout.BeginHorizontal(deckController.scrollStyle);
		GUILayout.Label("Quality", labelStyle);
		selectedOptionsQuality = GUILayout.SelectionGrid(selectedOptionsQuality, optionsQuality, 1, GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.Space(1);
        GUILayout.BeginHorizontal(deckController.scrollStyle);
		GUILayout.Label("Resolution", labelStyle);
		selectedOptionsResolution = GUILayout.SelectionGrid(selectedOptionsResolution, optionsResolutions, 1, GUILayout.Width(200));
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		// Sets the volume every frame, so the slider changes the volume at once, before the
		// options are saved.
		AudioListener.volume = ambianceLevel;
	}

	/// <summary>
	/// Scales the GUI from the 1280x720 layout space to the screen. On 1920x1080 the scale is 1.5
	/// on both axes, so a button at x 10 is drawn at 15. Only one previous matrix is kept, in
	/// svMat, so each call must be followed by RestoreMatrix before the next SetMatrix.
	/// </summary>
	private void SetMatrix() {
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		svMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
	}

	private void RestoreMatrix() {
		GUI.matrix = svMat;
	}

	/// <summary>
	/// Writes four key=value lines, joined by CRLF, in the form Start reads back. Resolution and
	/// quality are stored as table indices, not as sizes or names.
	/// </summary>
	public void SaveSettings() {
		string settingsStr = "ambiance=" + ambianceLevel.ToString();
		settingsStr = settingsStr + "\r\nfullscreen=" + fullscreen.ToString();
		settingsStr = settingsStr + "\r\nscreenresolution=" + selectedOptionsResolution.ToString();
		settingsStr = settingsStr + "\r\nquality=" + selectedOptionsQuality.ToString();
		// StreamWriter creates or overwrites settings.ini in the working directory, and the using
		// block closes the file once it is written.
		using (StreamWriter outfile = new StreamWriter("settings.ini"))
		{
			outfile.Write(settingsStr);
		}
	}
}
