/*
 * Tests for the main menu scene. Each test starts a fresh engine through Play with its own
 * preferences file. The menu's mode is read from mainMenu's private menustate field by reflection.
 * The screen is judged by which HUD objects are active. Profile values come from aa.instance. Menu
 * waits 11 s because the intro is still running at 9 s and the start screen is up by 11 s.
 * Purchases fail until the test swaps SoomlaStore.Market for a PayingMarket.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Example;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class MenuTests
	{
		/// <summary>
		/// FindObjectOfType runs again on every read, so after a scene reload M is the new menu,
		/// never a destroyed one.
		/// </summary>
		static mainMenu M { get { return UnityEngine.Object.FindObjectOfType<mainMenu>(); } }
		/// <summary>
		/// Reflection on the non-public instance field menustate of whichever mainMenu M finds at
		/// the moment.
		/// </summary>
		static string State() { return (string)typeof(mainMenu).GetField("menustate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(M); }

		/// <summary>The menu after its intro, at the start screen.</summary>
		static Host Menu(string platform = "editor", string prefs = null)
		{
			Host host = Play.Start("menu2", platform, prefs);
			host.Wait(11f);
			return host;
		}

		/// <summary>
		/// Taps run in the order given, each one a separate host.Tap.
		/// </summary>
		static void Taps(Host host, params string[] names) { foreach (string n in names) host.Tap(n); }

		[Fact]
		public void AndroidProfileIsATabletFromSixInches()
		{
			Host host = Play.Start("menu2", "android");
			// Set after Start and before the first frame, so the profile reads this DPI. The 1024
			// x 768 screen has a 1280-pixel diagonal, and 1280 / 160 = 8 inches.
			AndroidJavaObject.Dpi = 160f; // 1024 x 768 pixels: 8 inches
			host.Wait(0.1f);
			Assert.Equal("android", aa.instance.platform);
			Assert.Equal(8f, aa.instance.displaySize, 3);
			Assert.Equal("tablet", aa.instance.deviceType);
			Assert.Contains("Analytics: screen main menu", Engine.Lines);

			// Restarting gives a fresh engine, so the first run's device type doesn't carry over.
			// One Step is enough for the profile to classify 1280 / 320 = 4 inches.
			host = Play.Start("menu2", "android");
			AndroidJavaObject.Dpi = 320f; // 4 inches
			host.Step();
			Assert.Equal("phone", aa.instance.deviceType);
			Play.NoErrors();
		}

		[Fact]
		public void IntroEndsOnTheStartScreenAndRetriesTheConnection()
		{
			string server = Environment.GetEnvironmentVariable("PHOTON_SERVER");
			// Port 0 makes the system pick a free port. The listener is stopped at once, so
			// PHOTON_SERVER points at a loopback port that refuses connections.
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
			closed.Stop();
			try
			{
				Host host = Play.Start();
				host.Wait(9f);
				Assert.Equal("intro", State());
				Assert.False(On("hudbtnSolo"));
				host.Wait(2f);
				Assert.Equal("start", State());
				// On the start screen the multiplayer button stays disabled and the spinner shows
				// while the connection is still being tried.
				Assert.True(On("hudbtnSolo") && On("hudbtnRate") && On("hudbtnRefresh") && On("hudbtnMultiDisabled") && On("hudnetworkspinner"));
				Assert.False(On("hudbtnMultiEnabled"));
				AudioSource[] sounds = M.GetComponents<AudioSource>();
				Assert.Equal(new[] { 0.2f, 1f, 1f }, sounds.Select(s => s.volume));
				// Network failure arrives in wall time, so this sleeps 5 ms between frames: at
				// most 200 frames, about one second.
				for (int i = 0; i < 200 && !Engine.Lines.Contains("network connection error"); i++) { System.Threading.Thread.Sleep(5); host.Step(); }
				// Waiting one more tryConnectTime lets the menu log a second trytoconnect() after
				// the error.
				host.Wait(M.tryConnectTime);
				Assert.Contains("network connection error", Engine.Lines);
				Assert.True(Engine.Lines.Count(l => l == "trytoconnect()") >= 2);
				Assert.True(On("hudbtnMultiDisabled"));
				Play.NoErrors();
			}
			finally { Environment.SetEnvironmentVariable("PHOTON_SERVER", server); }
		}

		[Fact]
		public void SoloStepsThroughTheSubsAndBackToTheStart()
		{
			Host host = Menu();
			host.Tap("hudbtnSolo");
			Assert.Equal("select sub", State());
			Assert.Equal(new[] { "x 100", "x 50", "$ 5000" }, new[] { M.hudTextTorpedo1, M.hudTextTorpedo2, M.hudTextGold }.Select(t => t.text));
			GameObject[] buy = { M.hudSub4Buy, M.hudSub5Buy, M.hudSub6Buy };
			// Subs 1 to 3 share the free label; 4, 5 and 6 each show their own buy panel. Extra
			// weapon 1 shows from sub 4 and extra weapon 2 only on sub 6. For sub 5: free off, buy
			// panels {off, on, off}, extra 1 on, extra 2 off.
			for (int sub = 1; sub <= 6; sub++)
			{
				if (sub > 1) host.Tap("hudbtnFwd");
				Assert.True(M.subScreens[sub - 1].activeSelf);
				Assert.Equal(sub < 4, M.hudFree123.activeSelf);
				Assert.Equal(new[] { sub == 4, sub == 5, sub == 6 }, buy.Select(b => b.activeSelf));
				Assert.True(M.hudSpecialOffer.activeSelf);
				Assert.Equal(sub >= 4, M.hudWeaponExtra1.activeSelf);
				Assert.Equal(sub == 6, M.hudWeaponExtra2.activeSelf);
			}
			Assert.False(On("hudbtnFwd"));
			// Five Back taps walk sub 6 down to sub 1, and the sixth leaves the sub screen for the
			// start screen.
			for (int sub = 6; sub >= 1; sub--) host.Tap("hudbtnBack");
			Assert.Equal("start", State());
			Assert.True(On("hudbtnSolo"));
			Assert.False(On("hudbtnSpecial") || On("hudbtnSelectSub"));
			Play.NoErrors();
		}

		[Fact]
		public void SelectOnAFreeSubStartsASoloRound()
		{
			Host host = Menu();
			// One Fwd moves to sub 2, which is free, so Select starts the round without a
			// purchase.
			Taps(host, "hudbtnSolo", "hudbtnFwd", "hudbtnSelectSub");
			Assert.Equal("loading level", State());
			Assert.True(On("hudscreenLoading"));
			host.Wait(0.5f);
			Assert.Equal("terrain2", Engine.ActiveScene);
			Assert.Equal(2, aa.instance.ppcurrentSub);
			Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom);
			PlayerManager player = UnityEngine.Object.FindObjectOfType<PlayerManager>();
			Assert.Equal(2, player.modelNumber);
			Assert.Equal(100, player.torpedo1);
			Play.NoErrors();
		}

		[Fact]
		public void LockedSubAndSpecialOfferUnlockOnlyWhenTheMarketPays()
		{
			// A named preferences file, so the purchase can be checked in EncryptedPlayerPrefs
			// below.
			string prefs = Play.NewPrefs();
			Host host = Menu("editor", prefs);
			Assert.Equal("$0.99", SoomlaManager.Me.getPriceByItemId("subborei"));
			// Three Fwd taps reach sub 4, which is locked. With the default market the purchase
			// doesn't go through, so the menu stays on select sub.
			Taps(host, "hudbtnSolo", "hudbtnFwd", "hudbtnFwd", "hudbtnFwd", "hudbtnSelectSub");
			Assert.Equal("123", aa.instance.ppsubsUnlocked);
			Assert.False(GameManager.instance.IABpurchasing);
			Assert.Equal("select sub", State());
			Assert.True(M.hudSub4Buy.activeSelf);

			// Only a market that pays turns the next Select into an unlock of sub 4, with its 1000
			// and 500 torpedoes.
			SoomlaStore.Market = new PayingMarket();
			host.Tap("hudbtnSelectSub");
			Assert.Equal("1234", aa.instance.ppsubsUnlocked);
			Assert.Equal(new[] { 1000, 500 }, new[] { aa.instance.ppsub4_torp1, aa.instance.ppsub4_torp2 });
			Assert.False(GameManager.instance.IABpurchasing);
			Assert.Equal("1234", EncryptedPlayerPrefs.GetString("subsUnlocked"));
			// the one exception allowed: the purchase flag makes a GameManager in the menu, whose boot fails
			Assert.All(Engine.Errors, e => Assert.Contains("GameManager.boot", e));

			// A new menu with no prefs argument gets an empty profile. The special offer there
			// unlocks subs 4, 5 and 6 together.
			host = Menu();
			SoomlaStore.Market = new PayingMarket();
			Taps(host, "hudbtnSolo", "hudbtnSpecial");
			Assert.Equal("123456", aa.instance.ppsubsUnlocked);
			Assert.Equal("123456", EncryptedPlayerPrefs.GetString("subsUnlocked"));

			// back at the menu from a round, a bought sub still reaches the menu now on screen
			host = Menu();
			// A round on the free sub 1, then escape and Main Menu. The 11 s wait covers the
			// menu's intro again before the locked-sub purchase.
			Taps(host, "hudbtnSolo", "hudbtnSelectSub");
			host.Wait(3f);
			host.Do("key escape");
			host.Tap("hudbtnMainMenu");
			host.Wait(11f);
			SoomlaStore.Market = new PayingMarket();
			Taps(host, "hudbtnSolo", "hudbtnFwd", "hudbtnFwd", "hudbtnFwd", "hudbtnSelectSub");
			Assert.Equal("1234", aa.instance.ppsubsUnlocked);
			Assert.Equal(1000, aa.instance.ppsub4_torp1);
		}

		[Fact]
		public void RefreshRestoresRateShowsItsPanelAndExitEndsTheMenu()
		{
			Host host = Menu();
			host.Tap("hudbtnRefresh");
			Assert.Contains("Store: no billing here; no transactions to restore", Engine.Lines);
			host.Tap("hudbtnRate");
			Assert.Equal("rate", State());
			Assert.True(M.hudscreenRate.activeSelf);
			// Exit puts the menu into exiting, and host.Quit records the quit request.
			host.Tap("hudBtnExit");
			Assert.Equal("exiting", State());
			Assert.True(host.Quit);	// no ad to show: the exit goes on to Application.Quit at once
			host.Tap("hudBtnExit");	// a second tap while exiting does nothing more
			// Exactly one end-of-game line proves the second tap didn't run the exit again.
			Assert.Single(Engine.Lines, l => l.Contains("END OF GAME FROM MAIN MENU"));
			Play.NoErrors();
		}

		[Fact]
		public void StaticVarsKeepsThroughTheRoundAndNamesARoom()
		{
			Host host = Menu("windows");
			StaticVars vars = UnityEngine.Object.FindObjectOfType<StaticVars>();
			Assert.Equal("windows", vars.PLATFORM);
			// Two capitalised words with an optional trailing space.
			Assert.Matches("^[A-Z][a-z]+ [A-Z][a-z]+ ?$", vars.roomNameCreateNew);
			Taps(host, "hudbtnSolo", "hudbtnSelectSub");
			host.Wait(0.5f);
			Assert.Equal("terrain2", Engine.ActiveScene);
			// Unity's bool conversion of an Object: true while it hasn't been destroyed, so
			// StaticVars survived the load of terrain2.
			Assert.True(vars);
			Assert.Same(vars, UnityEngine.Object.FindObjectOfType<StaticVars>());
			Play.NoErrors();
		}
	}
}
