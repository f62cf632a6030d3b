using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	// Weather, master client, losing the server, and the extra scene's network scripts: this process (Play.Start) and a
	// second example process (Peer). A null host leaves this game still while the peer plays.
	public class MultiplayerMasterTests
	{
		const string RoundUp = "============= GameManager.End initGame =============", Tries = "GameManager.connectToPhoton...";
		static string Text(string name) { return GameObject.Find(name)?.GetComponent<TextMesh>().text; }

		/// <summary>This player, Alpha, creates room through the menu and waits for its round (serverGoes: the server stops as the round loads).</summary>
		static Host Create(string room, string platform = "editor", bool serverGoes = false)
		{
			Host host = Play.Start("menu2", platform);
			host.Wait(11f);
			Assert.True(Play.Until(host, () => On("hudbtnMultiEnabled")));
			host.Tap("hudbtnMultiEnabled");
			host.Do("type " + room);
			host.Tap("hudbtnFwd");
			host.Do("type Alpha");
			host.Tap("hudbtnFwd");
			host.Tap("hudbtnSelectSub");
			if (serverGoes) PhotonServer.LoopbackServer.Stop();
			Assert.True(Play.Until(host, () => Engine.Lines.Contains(RoundUp)));
			return host;
		}

		/// <summary>This player, Alpha, joins the peer's room (join random) through the menu (leaving: that room's only player,
		/// who leaves before this round connects).</summary>
		static void Join(Host host, Peer leaving = null)
		{
			Assert.True(Play.Until(host, () => PhotonNetwork.GetRoomList().Length == 1 && On("hudbtnMultiEnabled")));
			host.Tap("hudbtnMultiEnabled");
			host.Tap("hudbtnJoinGame");
			host.Do("type Alpha");
			host.Tap("hudbtnFwd");
			leaving?.Dispose();
			host.Tap("hudbtnSelectSub");
			Assert.True(Play.Until(host, () => Engine.Lines.Contains(RoundUp)));
		}

		/// <summary>The second player, Bravo: once its menu offers multiplayer, runs taps (which end in a round) and waits for the round.</summary>
		static Peer Bravo(Host host, string taps)
		{
			var peer = new Peer();
			peer.Do(host, "wait 11");
			peer.Await(host, "hudbtnMultiEnabled");	// shown once its menu is in the lobby
			peer.Do(host, taps.Replace("NAME", "type Bravo\ntap hudbtnFwd") + "\ntap hudbtnSelectSub");
			peer.Await(host, RoundUp);
			return peer;
		}

		[Fact]
		public void MastersWeatherReachesTheOtherAndAJoinerGetsIt()
		{
			using var server = Play.Server();
			Host host = Create("Atlantic");
			host.Tap("hudbtnDayNight");
			host.Tap("hudbtnFog");
			Assert.Equal("heavyFog", WeatherManager.instance.fogStyle);
			using Peer peer = Bravo(null, "tap hudbtnMultiEnabled\ntap hudbtnJoinGame\nNAME");
			Assert.True(Play.Until(host, () => Engine.Lines.Contains("new player connected...")));
			Assert.Contains("night, fog heavyFog", peer.Do(null, "wait 0.5"));	// the joiner takes the master's weather

			host.Wait(150f);	// the master's clock turns night to day, for everyone
			Assert.True(WeatherManager.instance.dayTime);
			Assert.Contains("day, fog " + WeatherManager.instance.fogStyle, peer.Do(null, "wait 0.5"));
			Assert.Contains("weather rpc dayt=1", peer.Output);
			Play.NoErrors();
		}

		[Fact]
		public void WhenTheMasterLeavesTheOtherTakesOverTheRoomAndTheWeather()
		{
			using var server = Play.Server();
			Host host = Play.Start();
			using Peer peer = Bravo(null, "tap hudbtnMultiEnabled\ntype Pacific\ntap hudbtnFwd\nNAME");
			Join(host);
			Assert.False(PhotonNetwork.isMasterClient);
			float joined = Time.time;
			peer.Dispose();	// the master quits

			Assert.True(Play.Until(host, () => PhotonNetwork.isMasterClient));
			host.Wait(1f);
			int switched = Engine.Lines.FindIndex(l => l.StartsWith("GameManager.OnMasterClientSwitched"));
			Assert.Equal("MasterManager.setID " + PhotonNetwork.player.ID, Engine.Lines[switched + 1]);
			Assert.Equal("Pacific", Text("hudguitextRoom"));
			Assert.Equal("Bravo", Text("hudguitextOldPlayerName"));	// the old-player toast, down on the screen
			Assert.Equal(1.5f, GameObject.Find("hudOldPlayerToast").transform.position.y, 2);
			host.Wait(150f - (Time.time - joined));	// now this player's clock turns day to night
			Assert.False(WeatherManager.instance.dayTime);
			Assert.Contains("weather rpc dayt=0", Engine.Lines);
			Play.NoErrors();
		}

		[Fact]
		public void AnAndroidMasterThatPausesHandsTheRoomOverAndLeaves()
		{
			using var server = Play.Server();
			Host host = Create("Arctic", "android");
			using Peer peer = Bravo(null, "tap hudbtnMultiEnabled\ntap hudbtnJoinGame\nNAME");
			Assert.True(Play.Until(host, () => PhotonNetwork.playerList.Length == 2));
			host.Wait(1f);
			host.Do("pause on");
			Assert.Contains("MasterManager.masterPaused: master client goes to player 2", Engine.Lines);
			Assert.True(Play.Until(host, () => Engine.ActiveScene == "menu2" && On("mainMenu")));

			peer.Await(null, "OnPhotonPlayerDisconnected");
			string seen = peer.Output;
			int switched = seen.IndexOf("GameManager.OnMasterClientSwitched: #02");
			Assert.InRange(switched, 0, seen.IndexOf("OnPhotonPlayerDisconnected"));	// handed over, then left
			Assert.Contains("MasterManager.setID 2", seen.Substring(switched));
			Play.NoErrors();
		}

		[Fact]
		public void JoinGameWhoseRoomEmptiedCreatesARoomNamedFromTheWordListsThatTheNextJoinGameJoins()
		{
			using var server = Play.Server();
			Host host = Play.Start();
			Join(host, Bravo(null, "tap hudbtnMultiEnabled\ntype Pacific\ntap hudbtnFwd\nNAME"));
			Assert.Contains("GameManager.OnPhotonRandomJoinFailed", Engine.Lines);
			Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+ ?$", PhotonNetwork.room.name);
			using Peer second = Bravo(host, "tap hudbtnMultiEnabled\ntap hudbtnJoinGame\nNAME");
			Assert.True(Play.Until(host, () => PhotonNetwork.room.playerCount == 2));
			Play.NoErrors();
		}

		[Fact]
		public void LosingTheServerRetriesThenPlaysSoloAsDoesARoundThatCannotConnect()
		{
			using (Play.Server())
			{
				Host host = Create("Pacific");
				int lost = Engine.Lines.Count;
				PhotonServer.LoopbackServer.Stop();
				Assert.True(Play.Until(host, () => On("hudscreenDisconnected")));
				Assert.Equal("Reconnecting...", Text("reconnecting"));
				Assert.True(Play.Until(host, () => Text("hudguitextRoom") == "Solo Explore"));
				Assert.Equal(6, Engine.Lines.Skip(lost).Count(l => l.StartsWith(Tries)));	// more than five failed tries
				Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom && On("hudbtnFireRight"));
				Assert.False(On("hudscreenDisconnected"));
				Play.NoErrors();
			}
			using (Play.Server())	// the menu was online, but the server is gone when the round starts
			{
				Create("Indian", "editor", true);
				Assert.Equal("Solo Explore", Text("hudguitextRoom"));
				Assert.Equal(6, Engine.Lines.Count(l => l.StartsWith(Tries)));
				Assert.Equal("SinglePlayer", aa.instance.gameMode);
				Play.NoErrors();
			}
		}

		[Fact]
		public void NetworkManAndNetworkParentShowTheMastersStateOnTheOther()
		{
			using var server = Play.Server();
			Host host = Play.Start("extra");
			Assert.Contains("joined Lab as player 1", host.Do("join Lab"));
			using var peer = new Peer("extra");
			peer.Do(host, "join Lab");
			Assert.Contains("joined Lab as player 2", peer.Output);
			host.Wait(4f);	// the master sends its test message every 3 s and its body ten times a second
			string seen = peer.Do(null, "wait 0.5");

			string sent = Text("networkManText");
			Assert.StartsWith("send at ", sent);
			Assert.Contains("text networkManText: \"rpc from master: " + sent.Substring(8) + "\"", seen);
			Vector3 p = GameObject.Find("networkParent").transform.position;
			Assert.True(p.z > -19f);	// it moved on the master, and the other's copy follows to its last sent place
			string there = seen.Split('\n').Single(l => l.StartsWith("networkParent at ("));
			Assert.Equal(p.z, float.Parse(there.Split(',')[2].TrimEnd(')'), System.Globalization.CultureInfo.InvariantCulture), 0.3f);
			Transform body = GameObject.Find("networkParent").transform;
			body.rotation = Quaternion.Euler(0f, 90f, 0f);	// turned, it goes along its own forward
			p = body.position;
			host.Wait(1f);
			Assert.True(body.position.x - p.x > 1.5f && Mathf.Abs(body.position.z - p.z) < 0.1f);
			Play.NoErrors();
		}
	}
}
