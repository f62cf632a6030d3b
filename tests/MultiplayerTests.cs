/*
 * Tests for two players. One is this process, started with Play.Start; the other is a Peer
 * process, and both talk to the in-process server from Play.Server. Creator drives the peer
 * through its menu to create the room Pacific as Bravo. Joiner then drives this game to join a
 * random room as Alpha, so a test calls Creator before Joiner. Menu reads private mainMenu fields
 * by reflection. Drawn checks the recorded immediate-mode GUI calls. At parses coordinates from
 * the peer's show output. Passing a host to a Peer call keeps this game stepping while the peer
 * works; passing null leaves it still.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	// Two players: this process (Play.Start) and a second example process (Peer), through the in-process server.
	public class MultiplayerTests
	{
		/// <summary>
		/// The value comes back through ToString, so counts compare as text, such as "1".
		/// </summary>
		static string Menu(string field) { return typeof(mainMenu).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mainMenu.instance).ToString(); }
		/// <summary>
		/// True only if an item with this kind and exactly this text was drawn.
		/// </summary>
		static bool Drawn(string kind, string text) { return GUI.Drawn.Any(i => i.Kind == kind && i.Text == text); }

		/// <summary>The second player, Bravo in an Astute, creates the room Pacific through its menu and plays seconds alone.</summary>
		static Peer Creator(Host host, float seconds = 1f)
		{
			var peer = new Peer();
			// 11 s covers the peer's menu intro. "Joined Lobby" shows its connection is ready
			// before any multiplayer tap.
			peer.Do(host, "wait 11");
			peer.Await(host, "OK...Joined Lobby");
			// With no room open, the multiplayer tap goes straight to naming a new room. After the
			// player name, the third Fwd moves the sub screen from sub 1 to sub 2 before Select.
			peer.Do(host, "wait 0.1\ntap hudbtnMultiEnabled\nwait 0.1\ntype Pacific\ntap hudbtnFwd\ntype Bravo\ntap hudbtnFwd\ntap hudbtnFwd\ntap hudbtnSelectSub");
			peer.Await(host, "End initGame");
			// The peer plays alone for seconds after its round is up, while host (or nothing, if
			// null) steps.
			peer.Do(host, "wait " + seconds);
			return peer;
		}

		/// <summary>This player, Alpha in a Shang, joins a random room through the menu and waits for its round.</summary>
		static Host Joiner()
		{
			Host host = Play.Start();
			host.Wait(11f);
			// Waiting for exactly one listed room means join random can only find the peer's room.
			Assert.True(Play.Until(host, () => On("hudbtnMultiEnabled") && Menu("numroomsavailable") == "1"));
			host.Tap("hudbtnMultiEnabled");
			host.Tap("hudbtnJoinGame");
			host.Do("type Alpha");
			host.Tap("hudbtnFwd");
			host.Tap("hudbtnSelectSub");
			// 10000 frames, not the default 3000, because the connection and scene load take wall
			// time between frames.
			Assert.True(Play.Until(host, () => Engine.Lines.Contains("============= GameManager.End initGame ============="), 10000));
			return host;
		}

		/// <summary>The first (x, y, z) or (x, z) in a line that the peer's show printed.</summary>
		static Vector3 At(string line)
		{
			// Takes the first parenthesised list of numbers joined by ", ". For example, "(1.5, 0,
			// -3)" gives (1.5, 0, -3), and a pair "(2, 7)" gives (2, 0, 7), with y set to 0.
			float[] f = Regex.Match(line, @"\((-?[\d.]+(, )?)+\)").Value.Trim('(', ')').Split(", ").Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return f.Length == 3 ? new Vector3(f[0], f[1], f[2]) : new Vector3(f[0], 0f, f[1]);
		}

		[Fact]
		public void MenuOffersANewGameAloneAndListsTheOtherPlayersRoom()
		{
			using var server = Play.Server();
			Host host = Play.Start();
			host.Wait(11f);
			Assert.True(Play.Until(host, () => On("hudbtnMultiEnabled")));
			Assert.False(On("hudbtnMultiDisabled"));
			host.Tap("hudbtnMultiEnabled");	// no room yet: a new game, named at random, from the next frame
			host.Step();
			string room = Menu("newRoomName");
			Assert.Equal("create new room", Menu("menustate"));
			// The random name is what the text field draws, and it isn't empty.
			Assert.True(Drawn("TextField", room) && room != "");
			host.Tap("hudbtnFwd");
			Assert.True(Drawn("Label", "Enter your Name"));
			host.Do("type Alpha");
			host.Tap("hudbtnFwd");
			Assert.Equal("Alpha", aa.instance.ppplayerName);
			Assert.True(On("hudscreenSelectSub") && On("hudbtnSelectSub"));
			Assert.Equal(new[] { "MultiPlayer", "create room", room }, new[] { aa.instance.gameMode, aa.instance.photonIntent, aa.instance.photonRoomName });
			host.Tap("hudbtnBack");
			// Two Back taps leave sub selection and then the name screen.
			host.Tap("hudbtnBack");
			Assert.Equal("create new room", Menu("menustate"));	// the multi screen with no room goes on to a new game
			host.Tap("hudbtnBack");
			// The third Back leaves the new-room screen for the start screen.
			Assert.Equal("start", Menu("menustate"));

			// Disposing the peer at the end of this block closes its input and ends its process.
			using (Peer peer = Creator(host))
			{
				Assert.True(Play.Until(host, () => Menu("numroomsavailable") == "1"));
				host.Tap("hudbtnMultiEnabled");
				Assert.True(On("hudscreenMultiButtons") && On("hudbtnNewGame") && On("hudbtnJoinGame"));
				host.Tap("hudbtnViewGames");
				// The room button shows the name, then players present out of the room's maximum.
				Assert.True(Drawn("Button", "Pacific\n1/10 players"));
				host.Do("click Pacific\\n1/10 players");
				// Picking a listed room asks for a name and records a join of that room by name.
				Assert.Equal(new[] { "player name", "join room", "Pacific" }, new[] { Menu("menustate"), aa.instance.photonIntent, aa.instance.photonRoomName });
				host.Tap("hudbtnBack");
				Assert.Equal("multi", Menu("menustate"));
				host.Tap("hudbtnJoinGame");
				Assert.Equal(new[] { "player name", "join random" }, new[] { Menu("menustate"), aa.instance.photonIntent });
				host.Tap("hudbtnBack");
				host.Tap("hudbtnNewGame");
				// Back from the new-game screen returns to the multiplayer screen, because a room
				// now exists.
				host.Tap("hudbtnBack");
				Assert.Equal("multi", Menu("menustate"));
				host.Tap("hudbtnBack");
				Assert.True(On("hudbtnSolo"));
			}
			Play.NoErrors();
		}

		[Fact]
		public void JoiningARoundSetsThePlayersPropertiesAndTheOtherSeesTheNewPlayer()
		{
			// The server starts first so PHOTON_SERVER is set before the Peer process starts and
			// inherits the variable.
			using var server = Play.Server();
			using Peer peer = Creator(null);
			Host host = Joiner();
			// Bravo created Pacific, so Bravo is master. Alpha makes the count 2 of a maximum of
			// 10, and Alpha isn't master.
			Assert.Equal(new object[] { "Pacific", 2, 10, "day", false }, new object[] { PhotonNetwork.room.name, PhotonNetwork.room.playerCount,
				PhotonNetwork.room.maxPlayers, PhotonNetwork.room.customProperties["daynight"], PhotonNetwork.isMasterClient });
			var mine = PhotonNetwork.player.customProperties;
			// Alpha's starting properties: model 1, health 1000, no kills or deaths, its nickname,
			// and active 1.
			Assert.Equal(new object[] { 1, 1000, 0, 0, "Alpha", 1 }, new[] { "model", "health", "kills", "deaths", "nickname", "active" }.Select(k => mine[k]));
			Assert.Equal("Pacific", PlayerManager.instance.hudguitextRoom.text);
			peer.Await(host, "text hudguitextNewPlayerName: \"Alpha\"");	// rpc_newPlayer, sent to the others, ran there

			host.Tap("hudbtnPlayers");
			Assert.True(On("hudscreenPlayers"));
			// The creator is listed first, each name beside its sub.
			Assert.Equal(new[] { "Bravo", "Astute", "Alpha", "Shang" }, new[] { "playerName1", "playerSub1", "playerName2", "playerSub2" }
				.Select(n => GameObject.Find(n).GetComponent<TextMesh>().text));
			Play.NoErrors();
		}

		[Fact]
		public void EachSeesTheOthersSubMoveTheMastersShipsAndItsTorpedo()
		{
			using var server = Play.Server();
			using Peer peer = Creator(null, 40f);	// the master's ships go 120 degrees round before this player comes
			Host host = Joiner();
			// Steps this game while the peer runs, so the other's sub gets its first update.
			peer.Do(host, "wait 0.5");	// the first update puts the other's sub where it is
			Transform other = null;
			// Waits until the other's sub exists here and has been placed off the origin.
			Assert.True(Play.Until(host, () => (other = GameObject.Find("playerID1")?.transform) != null && other.position != Vector3.zero));
			// The peer drives forward for 3 s and stops. Its show then prints where it ended.
			string shown = peer.Do(null, "axis Vertical 1\nwait 3\naxis Vertical 0\nwait 3");	// this game reads its moves after
			Vector3 there = At(shown.Split('\n').First(l => l.StartsWith("player playerID1")));
			// start is how far the copy here must still go, and jump is the largest move in any
			// single frame.
			float start = Vector3.Distance(other.position, there), jump = 0f;
			Assert.True(Play.Until(null, () =>
			{
				Vector3 was = other.position;
				host.Step();
				jump = Mathf.Max(jump, Vector3.Distance(was, other.position));
				return Vector3.Distance(other.position, there) < 0.5f;
			}, 1000));
			// For example, if start is 20, no frame may move the copy more than 2 units.
			Assert.True(start > 15f && jump < start / 10f, start + " " + jump);	// eased there, not jumped

			string ships = peer.Do(host, "wait 11").Split('\n').First(l => l.StartsWith("ships: "));
			networkShip ship = GameObject.Find("destroyer1").GetComponent<networkShip>();
			// Both ship positions are taken relative to ship.center and compared on the horizontal
			// plane, so the copy here lies within 45 degrees of the master's.
			Vector3 master = At(ships.Substring(ships.IndexOf("destroyer1"))) - ship.center.position, here = ship.transform.position - ship.center.position;
			Assert.InRange(Vector3.Angle(new Vector3(master.x, 0f, master.z), new Vector3(here.x, 0f, here.z)), 0f, 45f);

			peer.Do(host, "tap hudbtnFireRight");
			NetworkMissile torpedo = null;
			// The peer's shot appears here as an active NetworkMissile named torpedo1_1.
			Assert.True(Play.Until(host, () => (torpedo = UnityEngine.Object.FindObjectsOfType<NetworkMissile>().FirstOrDefault(m => m.isActive && m.name == "torpedo1_1")) != null));
			Vector3 from = torpedo.transform.position;
			host.Wait(0.1f);
			// More than 1 unit in 0.1 s shows the copy here is moving.
			Assert.True(Vector3.Distance(from, torpedo.transform.position) > 1f);
			Play.NoErrors();
		}

		[Fact]
		public void TheOthersTorpedoesBurnAndSinkThisSubForTheShootersScoreAndLeaveAWreckForBoth()
		{
			using var server = Play.Server();
			using Peer peer = Creator(null);
			Host host = Joiner();
			PlayerManager pm = PlayerManager.instance;
			Transform me = pm.player.transform, other = null;
			peer.Do(host, "wait 0.5");
			Assert.True(Play.Until(host, () => (other = GameObject.Find("playerID1")?.transform) != null && other.position != Vector3.zero));

			salvage crate = GameObject.Find("goldcrate1").GetComponent<salvage>();	// trapped, it blows up at its second item
			// The private fields are set by reflection so that this crate explodes.
			typeof(salvage).GetField("boobyTrap", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crate, true);
			typeof(salvage).GetField("boobyNumber", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crate, 2);
			me.position = crate.transform.position;
			// Moving onto the crate triggers the explosion, which takes health from 1000 down to
			// 200.
			Assert.True(Play.Until(host, () => pm.health == 200, 1000));
			peer.Do(host, "wait 0.2");
			Assert.Contains("MMMMMMM booby explosion\n", peer.Output);

			NetworkRBplayer sub = pm.player.GetComponent<NetworkRBplayer>();
			// Each hit takes 100: 200 after the crate, then 100, then 0, which sinks the sub.
			for (int shot = 1; shot <= 2; shot++)
			{
				me.position = other.position + other.forward * 60f + other.right * 0.4f;	// in line with its right tube, beyond its blast
				me.rotation = other.rotation;
				// Zeroing both velocities keeps the sub where it was placed, in line with the
				// shot.
				pm.player.GetComponent<Rigidbody>().velocity = pm.player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				peer.Do(host, "wait 3");
				peer.Do(host, "tap hudbtnFireRight\nwait 1");
				Assert.True(Play.Until(host, () => pm.health == 200 - 100 * shot, 600));
				if (shot == 1)
				{
					Assert.Equal(1.01f, pm.hudHealthBar.transform.localScale.x, 3);
					Assert.True(sub.fire1.activeSelf);
					Assert.Contains(", fires 1", peer.Do(host, "wait 0.5"));
				}
			}
			// The sunk screen names the shooter, and the sub goes inactive.
			Assert.True(Play.Until(host, () => pm.hudKilledByName.gameObject.activeInHierarchy, 200));
			Assert.Equal("Sunk by Bravo", pm.hudKilledByName.text);
			Assert.Equal("inactive", sub.state);
			// The wreck can be salvaged here, and the peer's output shows both its kill count and
			// the wreck.
			Assert.True(UnityEngine.Object.FindObjectOfType<networkDestroyed>().GetComponent<salvage>().salvagable);
			string shown = peer.Do(host, "wait 0.5");
			Assert.Contains("text hudguitextKills: \"1\"", shown);
			Assert.Contains("wreck at (", shown);
			Assert.True(Play.Until(host, () => Engine.Lines.Contains("RPC:networkDestroyed rpc_syncState  receive destroyed position..."), 200));
			Play.NoErrors();
		}
	}
}
