using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {
	public GameTests() {
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
	}

	public void Dispose() { File.Delete(PlayerPrefs.file); }

	static void Start(string level) {
		Program.Start(level);
		// Seed 1 makes the random falls, and so the scores asserted after long waits, the same on
		// every run.
		Program.Run("seed 1");
	}

	static void Run(params string[] commands) {
		foreach (var c in commands) Program.Run(c);
	}

	static string Show() { return Program.Run("show"); }

	/// <summary>
	/// Find sees only active objects; a missing one throws here.
	/// </summary>
	static T Script<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	static float HandX() { return GameObject.Find("hand").transform.position.x; }

	static string Score() { return Script<GUIText>("numScore").text; }

	// An item of the game's own prefab, dropped on the hand: the next frame's trigger catches it.
	static void Drop(string tag, int idMonster = 1) {
		var game = Script<GameScript>("game");
		// The item is cloned at the hand's own position, so the distance between them is 0, within
		// 0.2 + 0.3. OnTriggerEnter then fires in the next frame's trigger pass, after the tag and
		// id are set.
		var item = (GameObject)Object.Instantiate(game.itemPrefab, GameObject.Find("hand").transform.position, Quaternion.identity);
		item.tag = tag;
		item.GetComponent<MonsterScript>().gameScript = game;
		item.GetComponent<MonsterScript>().SetIdMonster(idMonster);
		Run("wait 1");
	}

	static void SaveRanking(int best) {
		// Position i gets best minus (i - 1) * 1000. For best 10000, that is 10000, 9000, down to
		// 1000 at position 10.
		for (int i = 1; i <= 10; i++) PlayerPrefs.SetInt("position_" + i, best - (i - 1) * 1000);
	}

	[Fact]
	public void RankingKeepsTheTopTenInOrderAndMarksTheNewScore() {
		SaveRanking(10000);
		var ranking = new GameObject("ranking").AddComponent<RankingScript>();
		ranking.LoadRanking();
		// 5500 goes in between 6000 and 5000 at index 5, and the old 1000 falls off the end, so
		// the worst score becomes 2000.
		ranking.InsertNewScore(5500, false);
		ranking.SaveRanking();
		ranking.LoadRanking();
		Assert.Equal(new[] { 10000, 9000, 8000, 7000, 6000, 5500, 5000, 4000, 3000, 2000 }, Enumerable.Range(0, 10).Select(ranking.GetScore));
		Assert.Equal(5, ranking.GetMarkedPosition());
		Assert.Equal(2000, ranking.GetWorstScore());
	}

	[Fact]
	public void RankingStartsEmptyAndMarksATieBelowTheOldScore() {
		var ranking = new GameObject("ranking").AddComponent<RankingScript>();
		Assert.Equal(-1, ranking.GetMarkedPosition());
		ranking.LoadRanking();
		Assert.Equal(0, ranking.GetWorstScore());
		ranking.InsertNewScore(3000, false);
		// The second 3000 lands below the tied first one, at index 1, and its win flag is saved as
		// 1.
		ranking.InsertNewScore(3000, true);
		Assert.Equal(1, ranking.GetMarkedPosition());
		Assert.Equal(1, PlayerPrefs.GetInt("win"));
	}

	[Fact]
	public void CountdownThenItemsFallAndTheHandCatchesThem() {
		Start("game");
		// The arrow key is held through 20 frames of the countdown, yet the hand stays at x 0.
		Run("wait 1", "key LeftArrow 20");
		Assert.Contains("guiTexture guiCountBack texture_3", Show());
		Assert.Equal(0, HandX());
		Run("wait 100");
		Assert.Contains("guiTexture guiCountBack texture_1", Show());
		Assert.DoesNotContain("itemMaterial", Show());
		// 23000 comes from whatever items seed 1 drops onto the hand during these frames.
		Run("wait 480");
		Assert.Equal("23000", Score());
		Assert.Contains("guiTexture miniGui(Clone) TexOff_", Show());
		Assert.Contains("object Monster itemMaterial TexOff_", Show());
		// 70 frames of LeftArrow take the hand to its left limit of -1.3.
		Run("key LeftArrow 70");
		Assert.Equal(-1.3f, HandX(), 4);

		// The monsters come from the shuffled list of those still to catch: none twice in a round's first 78.
		var ids = new Dictionary<GameObject, int>();
		for (int i = 0; i < 1500; i++) {
			Run("wait 1");
			// The ids are keyed by object, so an item seen over many frames counts once; the
			// distinct check shows that no id repeats.
			foreach (var o in Engine.objects.Where(o => o.tag == "Monster")) ids[o] = o.GetComponent<MonsterScript>().GetIdMonster();
		}
		Assert.InRange(ids.Count, 10, 78);
		Assert.Equal(ids.Count, ids.Values.Distinct().Count());

		// Without the collection object, the round plays with an empty collection.
		Start("game");
		// Taking the object out of Engine.objects, instead of destroying it, makes GameObject.Find
		// miss it.
		Engine.objects.Remove(GameObject.Find("availableMonsters"));
		Run("wait 1");
		Drop("Monster", 3);
		Assert.Equal("3000", Score());
	}

	[Fact]
	public void CaughtItemsScoreByKindAndMalusStopsAtZero() {
		Start("game");
		// SetAvailable(5) marks id 5 as already owned. In this test, an unowned monster is worth
		// 3000, an owned one 5000, Bonus 20000 and Malus minus 20000, with the score floored at 0.
		Script<AvailableMonstersScript>("availableMonsters").SetAvailable(5);
		Run("wait 1");
		Drop("Monster", 4);
		Assert.Equal("3000", Score());
		Drop("Monster", 5);
		Assert.Equal("8000", Score());
		Assert.Contains("guiTexture miniGui(Clone) TexOn_5", Show());
		Drop("Bonus");
		Assert.Equal("28000", Score());
		Drop("Malus");
		Assert.Equal("8000", Score());
		Drop("Malus");
		Assert.Equal("0", Score());
	}

	[Fact]
	public void OpportunitiesAreLostToPoisonAndComeBackUpToThree() {
		Start("game");
		Run("wait 1");
		Drop("Poison");
		Assert.Contains("guiTexture opportunity_1 redCross", Show());
		Assert.Contains("guiTexture opportunity_2 greenTick", Show());
		// After one loss, two Opport still leave three chances, so the next Poison crosses out
		// opportunity_1 again.
		Drop("Opport");
		Drop("Opport");
		Assert.Contains("guiTexture opportunity_1 greenTick", Show());
		Drop("Poison");
		Assert.Contains("guiTexture opportunity_1 redCross", Show());
	}

	[Fact]
	public void At50000TheItemsFallFasterAndALostOpportunityComesBack() {
		Start("game");
		Run("wait 1");
		// One Poison and three Bonus give 60000, past 50000. The lone Opport that falls next moves
		// 1.1 times 0.02 = 0.022 units per frame.
		Drop("Poison");
		Drop("Bonus");
		Drop("Bonus");
		Drop("Bonus");
		Run("wait 320");
		var item = Engine.objects.Single(o => o.GetComponent<MonsterScript>());
		Assert.Equal("Opport", item.tag);
		float y = item.transform.position.y;
		Run("wait 1");
		Assert.Equal(1.1f * Time.fixedDeltaTime, y - item.transform.position.y, 4);
	}

	[Fact]
	public void PauseResumeAndExit() {
		Start("game");
		// The 170 frames get past the countdown; then the tap at (900, 40) pauses the game. The
		// tap at (480, 250) falls inside the resume button (y 160 to 339), and the one at (480,
		// 450) falls inside the exit button (y 352 to 531).
		Run("wait 170", "tap 900 40", "wait 1");
		var music = Script<GameScript>("game").gameMusic;
		Assert.Contains("gui Label [0,6,960,109] texturePauseTitle", Show());
		Assert.Contains("gui Button [144,160,672,179] textureResumeButton", Show());
		Assert.Contains("gui Button [144,352,672,179] textureExitButton", Show());
		Assert.Equal(0, Time.timeScale);
		Assert.False(music.isPlaying);
		Run("tap 480 250", "wait 1");
		Assert.Contains("guiTexture guiCountBack texture_3", Show());
		Assert.True(music.isPlaying);
		Run("wait 170", "tap 900 40", "wait 1", "tap 480 450");
		Assert.Equal("menu", Engine.level);
	}

	[Fact]
	public void GameOverShowsTheRoundThenRanksIt() {
		Start("game");
		Run("wait 1");
		Drop("Monster", 7);
		// Three Poison end the round. The screen then shows the score 3000 and one monster caught,
		// and anykey moves to highScores because 3000 tops the empty ranking at index 0.
		Drop("Poison");
		Drop("Poison");
		Drop("Poison");
		string screen = Show();
		Assert.Contains("gui Label [528,141,384,45] 3000", screen);
		Assert.Contains("gui Label [528,234,384,102] 1", screen);
		Assert.Contains("guiTexture cartelPerdedor", screen);
		Assert.Contains("guiTexture miniGui(Clone) TexOff_7 (0.05, 0.38, 0.00)", screen);
		Assert.DoesNotContain("guiTexture opportunity_", screen);
		Run("anykey");
		Assert.Equal("highScores", Engine.level);
		Assert.Equal(3000, PlayerPrefs.GetInt("position_1"));
		Assert.Equal(0, PlayerPrefs.GetInt("markedPosition"));

		// Every monster caught: the winner sign, and the win goes to the ranking.
		Start("game");
		Run("wait 170");
		for (int i = 1; i <= 78; i++) Drop("Monster", i);
		Drop("Poison");
		Drop("Poison");
		Drop("Poison");
		Assert.Contains("guiTexture cartelGanador", Show());
		Assert.DoesNotContain("cartelPerdedor", Show());
		Run("anykey");
		Assert.Equal(1, PlayerPrefs.GetInt("win"));

		// With a ranking of 100000 down to 91000, a round ending at 0 does not rank, so anykey
		// returns to the menu.
		SaveRanking(100000);
		Start("game");
		Run("wait 1");
		Drop("Poison");
		Drop("Poison");
		Drop("Poison");
		Run("anykey");
		Assert.Equal("menu", Engine.level);
	}

	[Fact]
	public void HighScoresListsTheRankingWithTheNewOneBoxed() {
		SaveRanking(10000);
		PlayerPrefs.SetInt("markedPosition", 2);
		PlayerPrefs.SetInt("win", 1);
		Start("highScores");
		Run("wait 1");
		// The rows are the labels at x 480, and the fourth word of each is its score. The box at y
		// 224 marks position 2.
		var rows = Show().Split('\n').Where(l => l.StartsWith("gui Label [480,")).Select(l => l.Split(' ')[3]);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => (10000 - i * 1000).ToString()), rows);
		Assert.Contains("gui Box [432,224,480,45]", Show());
		Assert.Contains("gui Label [672,224,288,45] textureWin", Show());
		Run("tap 50 50");
		Assert.Equal("menu", Engine.level);
		Assert.False(PlayerPrefs.HasKey("markedPosition"));
	}

	static readonly int port = StartServer();

	static int StartServer() {
		// Port 0 lets the system pick a free port, which is released and then handed to the
		// server; the 500 ms sleep gives its listener time to start.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		new Thread(() => Server.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
		Thread.Sleep(500);
		return port;
	}

	static void Login(string user, string pass, int proxyPort) {
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + proxyPort);
		Start("login");
		// (500, 300) falls in the user field, y 275 to 326; (500, 375) falls in the password
		// field, y 352 to 403; (480, 550) presses enter.
		Run("wait 1", "tap 500 300", "type " + user, "tap 500 375", "type " + pass, "tap 480 550", "wait 1");
	}

	[Fact]
	public void LogInFillsTheCollectionFromTheServer() {
		Login("ana", "ana123", port);
		Assert.Equal("menu", Engine.level);
		var collection = Script<AvailableMonstersScript>("availableMonsters");
		// The test expects the server's data for "ana" to mark ids 3 and 72.
		Assert.Equal(new[] { 3, 72 }, Enumerable.Range(1, 78).Where(i => collection.availableMonsters[i - 1]));
		Assert.Equal("ana", collection.userName);
		Start("login");
		Run("wait 1");
		Assert.Contains("gui TextField [422,275,288,51] ana\n", Show());
		Assert.Contains("gui TextField [422,352,288,51] ana123\n", Show());
	}

	[Fact]
	public void LogInErrorsAndButtons() {
		Login("ana", "wrong", port);
		Assert.Contains("gui Label [288,320,384,51] WRONG USER/PASSWORD", Show());
		Assert.Contains("guiTexture errorPanel", Show());
		Run("anykey", "wait 1");
		Assert.DoesNotContain("errorPanel", Show());
		Assert.Contains("gui TextField", Show());

		// The port is bound and then released, so nothing listens on it; the proxied request
		// fails, and the collection stays empty.
		using (var closed = new TcpListener(IPAddress.Loopback, 0)) {
			closed.Start();
			int nobody = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();
			Login("ana", "ana123", nobody);
		}
		Assert.Contains("CONNECTION ERROR", Show());
		Assert.Equal(new bool[78], Script<AvailableMonstersScript>("availableMonsters").availableMonsters);

		Start("login");
		// The enter button is drawn only once both fields hold text; the tap at (830, 220) empties
		// both.
		Run("wait 1", "tap 500 300", "type ana", "wait 1");
		Assert.DoesNotContain("texBtnEnter", Show());
		Run("tap 500 375", "type x", "wait 1");
		Assert.Contains("texBtnEnter", Show());
		Run("tap 830 220", "wait 1");
		Assert.Contains("gui TextField [422,275,288,51] \n", Show());
		Assert.Contains("gui TextField [422,352,288,51] \n", Show());
		Run("tap 50 50");
		Assert.Equal("menu", Engine.level);
	}

	[Fact]
	public void TouchDragMovesTheSelectedObjectAlongX() {
		Start("drag");
		// Screen (480, 320) maps to world (0, 0), which hits obj. Moving to x 600 gives (600 / 960
		// - 0.5) * 2 * 2.4 * 1.5 = 0.9 in x, and y stays 0.
		Run("wait 1", "touch Began 480 320", "touch Moved 600 100");
		Assert.Contains("object obj   (0.90, 0.00, 0.00)", Show());
		// After Ended, a move drags nothing. The new touch at (100, 100) maps to about (-2.85,
		// -1.65), which misses obj, so it stays at 0.9.
		Run("touch Ended 600 100", "touch Moved 200 100", "touch Began 100 100", "touch Moved 300 100");
		Assert.Contains("object obj   (0.90, 0.00, 0.00)", Show());
		var loose = new GameObject("loose").AddComponent<TouchDrag>();
		Run("wait 1");
		// A TouchDrag with no target object disables itself.
		Assert.False(loose.enabled);
	}

	[Fact]
	public void TheHandFollowsATouchDragAndTheTiltUpToItsLimit() {
		Start("game");
		// Screen y 120 maps to world y -1.5, the hand's height, so the touch picks up the hand.
		Run("wait 170", "touch Began 480 120", "touch Moved 600 120");
		Assert.Equal(0.9f, HandX(), 4);
		for (int i = 0; i < 30; i++) {
			// Each tilt of 0.5 for one frame pushes the hand right, but it never passes 1.3.
			Run("tilt 0.5 1");
			Assert.True(HandX() <= 1.3f);
		}
		Assert.Equal(1.3f, HandX(), 4);
	}
}
