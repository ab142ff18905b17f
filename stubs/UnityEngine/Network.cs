// Stand-in for the Unity engine's legacy networking and for Unity's master server, neither rebuilt:
// no packets are sent. The registered games are kept in masterserver.txt in the current folder,
// so that copies of the game started from one folder see each other's games.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class HostData {
		public string gameType;
		public string gameName;
		public string comment;
		public int connectedPlayers;
		public int playerLimit;
		public string guid;
	}

	public static class Network {
		public static bool isServer { get; internal set; }
		public static bool isClient { get; internal set; }
		internal static int connections;
		private static string host;

		/// <summary>
		/// listenPort and useNat are ignored and no socket is opened. Unity's InitializeServer
		/// listens on the port and returns an error code.
		/// </summary>
		public static void InitializeServer (int connections, int listenPort, bool useNat) {
			Network.connections = connections;
			isServer = true;
		}

		public static void Connect (HostData hostData) {
			host = hostData.guid;
			isClient = true;
			MasterServer.Count(host, 1);
		}

		public static void Disconnect () {
			if (isClient) {
				MasterServer.Count(host, -1);
			}
			isServer = false;
			isClient = false;
		}
	}

	public static class MasterServer {
		private static HostData[] hostList = new HostData[0];

		public static void RegisterHost (string gameTypeName, string gameName, string comment) {
			List<HostData> games = Read();
			games.Add(new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, connectedPlayers = 1, playerLimit = Network.connections + 1, guid = Engine.copyId });
			Write(games);
		}

		public static void UnregisterHost () {
			List<HostData> games = Read();
			games.RemoveAll(game => game.guid == Engine.copyId);
			Write(games);
		}

		/// <summary>
		/// Unity fetches this list from the master server asynchronously. Here it is read from the
		/// file at once, so PollHostList sees it right away.
		/// </summary>
		public static void RequestHostList (string gameTypeName) {
			hostList = Read().FindAll(game => game.gameType == gameTypeName).ToArray();
		}

		public static HostData[] PollHostList () {
			return hostList;
		}

		internal static void Count (string guid, int change) {
			List<HostData> games = Read();
			foreach (HostData game in games) {
				if (game.guid == guid) {
					game.connectedPlayers += change;
				}
			}
			Write(games);
		}

		private static List<HostData> Read () {
			List<HostData> games = new List<HostData>();
			if (File.Exists("masterserver.txt")) {
				foreach (string line in File.ReadAllLines("masterserver.txt")) {
					string[] f = line.Split('\t');
					games.Add(new HostData { gameType = f[0], gameName = f[1], comment = f[2], connectedPlayers = int.Parse(f[3]), playerLimit = int.Parse(f[4]), guid = f[5] });
				}
			}
			return games;
		}

		private static void Write (List<HostData> games) {
			File.WriteAllLines("masterserver.txt", games.ConvertAll(game => string.Join("\t", game.gameType, game.gameName, game.comment, game.connectedPlayers, game.playerLimit, game.guid)));
		}
	}
}
