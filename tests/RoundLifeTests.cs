/*
 * Tests for a solo round, mostly on terrain2 through Play.Round, which waits until the player's
 * sub has spawned. Input axes, HUD taps and host commands drive the round. The checks read
 * GameManager, SoundManager, RenderSettings and the profile in aa.instance. OneShots finds the
 * temporary TempAudio objects made for one-shot sounds, to check that they appear and are removed.
 * Tests that reload use a named preferences file, so the next start reads what the round saved.
 */
using System.Linq;
using Example;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class RoundLifeTests
	{
		static AudioSource[] OneShots(string clip)
		{
			// Only active objects named TempAudio whose clip has this name.
			return Engine.Active<AudioSource>().Where(a => a.name == "TempAudio" && a.clip != null && a.clip.name == clip).ToArray();
		}

		[Fact]
		public void DivingSwitchesTheUnderwaterLookAndSoundAndTheGaugesWarnNearTheBottom()
		{
			Host host = Round();
			GameManager gm = GameManager.instance;
			SoundManager sm = SoundManager.instance;
			Assert.False(gm.underwater);
			// Above the water the fog runs from 11 to 444. Diving switches it to -33 to 333.
			Assert.Equal(11f, RenderSettings.fogStartDistance);
			Assert.Equal(444f, RenderSettings.fogEndDistance);
			float farAbove = gm.cameraMain.farClipPlane;
			Assert.True(sm.soundSources[0].isPlaying);

			Input.SetAxis("Dive", -1f);
			host.Wait(5f);
			Transform sub = gm.player.transform;
			Assert.True(gm.underwater);
			Assert.Equal(-33f, RenderSettings.fogStartDistance);
			Assert.Equal(333f, RenderSettings.fogEndDistance);
			// Underwater the camera's far plane is 5 shorter than above the water.
			Assert.Equal(farAbove - 5f, gm.cameraMain.farClipPlane, 3);
			Assert.Equal(gm.seacolor, gm.cameraMain.backgroundColor);
			Assert.Equal(gm.seacolor, RenderSettings.fogColor);
			// Light fades with depth and has a floor. At y = -30 it is 1 - 0.3 = 0.7; at y = -95
			// it would be 0.05, which is clamped to 0.1.
			Assert.Equal(Mathf.Clamp(1f - Mathf.Abs(sub.position.y) / 100f, 0.1f, 1f), gm.lightMain.intensity, 2);
			Assert.True(gm.waterParticles.activeSelf);
			// Light rays only show shallower than 15 units.
			Assert.Equal(sub.position.y > -15f, gm.waterRays.activeSelf);
			Assert.False(gm.outsideFog.activeSelf);
			Assert.True(sm.soundSources[1].isPlaying);
			host.Wait(1f);
			Assert.InRange(sm.soundSources[0].volume, 0f, 0.05f);
			Assert.Equal(0.8f, sm.soundSources[1].volume, 3);	// up, though faded out above the water after the spawn

			hudGUI gauges = Object.FindObjectOfType<hudGUI>();
			// Depth is shown as an absolute value with two decimals, so y = -12.3 gives "12.30".
			Assert.Equal(Mathf.Abs(sub.position.y).ToString("F2"), gauges.textDepth.text);
			Assert.Equal(Mathf.Abs(gm.depthToBottom).ToString("F2"), gauges.textDepthToBottom.text);
			// The bottom starts 50 to 53 units below the sub. For example, at y = -10
			// depthToBottom lies between 40 and 43.
			Assert.InRange(gm.depthToBottom, sub.position.y + 50f, sub.position.y + 53f);
			Assert.Equal(Color.green, gauges.textDepthToBottom.color);
			Input.SetAxis("Dive", 0f);
			GameObject.Find("terrain").transform.position += Vector3.up * 10f;	// the bottom rises under the sub, moving level
			sub.GetComponent<Rigidbody>().velocity = new Vector3(3f, 0f, 0f);
			host.Wait(1f);
			// The terrain rose by 10, so the range shrinks by 10.
			Assert.InRange(gm.depthToBottom, sub.position.y + 40f, sub.position.y + 43f);
			Assert.Equal(Mathf.Abs(gm.depthToBottom).ToString("F2"), gauges.textDepthToBottom.text);
			Input.SetAxis("Dive", -1f);
			// Dives for at most 1800 frames, stopping once the bottom is nearer than 5. Then the
			// gauge turns red and warning sound 4 plays.
			for (int i = 0; i < 30 * 60 && gm.depthToBottom >= 5f; i++) host.Step();
			host.Wait(0.2f);
			Assert.Equal(Color.red, gauges.textDepthToBottom.color);
			Assert.True(sm.soundSources[4].isPlaying);

			Input.SetAxis("Dive", 1f);
			// Rises for at most 3600 frames until the sub leaves the water, which restores the
			// surface settings.
			for (int i = 0; i < 60 * 60 && gm.underwater; i++) host.Step();
			Input.SetAxis("Dive", 0f);
			Assert.False(gm.underwater);
			Assert.Equal(11f, RenderSettings.fogStartDistance);
			Assert.Equal(farAbove, gm.cameraMain.farClipPlane, 3);
			Assert.Equal(gm.skycolor, gm.cameraMain.backgroundColor);
			Assert.False(gm.waterParticles.activeSelf);
			Assert.False(gm.waterRays.activeSelf);
			Assert.False(sm.soundSources[4].isPlaying);
			host.Wait(2f);	// the wind, faded out below, fades in again
			Assert.True(sm.soundSources[0].isPlaying);
			Assert.Equal(0.2f, sm.soundSources[0].volume, 3);
			Play.NoErrors();
		}

		[Fact]
		public void StorePacksAndBundleChangeNothingUnpaidAndPayWithAPayingMarket()
		{
			string prefs = Play.NewPrefs();
			// A named preferences file, so the reload at the end reads what the purchases saved.
			Host host = Round("editor", prefs);
			PlayerManager pm = PlayerManager.instance;
			aa p = aa.instance;
			int sub4 = p.ppsub4_torp1, sub6 = p.ppsub6_torp1;
			host.Tap("hudbtnInventory");
			// With the default market none of the three purchases changes torpedoes or subs, and
			// no success sound plays.
			foreach (string b in new[] { "hudbtnPurchase2000", "hudbtnPurchase1000", "hudbtnPurchaseSpecial" }) host.Tap(b);
			Assert.Equal(100, pm.torpedo1);
			Assert.Equal(50, pm.torpedo2);
			Assert.Equal("123", p.ppsubsUnlocked);
			Assert.False(GameManager.instance.IABpurchasing);
			Assert.Empty(OneShots("purchaseSucceed"));

			SoomlaStore.Market = new PayingMarket();
			host.Tap("hudbtnPurchase2000");
			// 100 + 2000 = 2100 torpedoes, also shown on the HUD.
			Assert.Equal(2100, pm.torpedo1);
			Assert.Equal("2100", pm.hudguitextTorpedo1.text);
			Assert.Single(OneShots("purchaseSucceed"));
			host.Tap("hudbtnPurchase1000");
			// 50 + 1000 = 1050.
			Assert.Equal(1050, pm.torpedo2);
			host.Tap("hudbtnPurchaseSpecial");
			Assert.Equal("123456", p.ppsubsUnlocked);
			// The special offer also adds 1000 and 2000 torpedoes to subs 4 and 6 and sets sub 6's
			// extra weapon.
			Assert.Equal(sub4 + 1000, p.ppsub4_torp1);
			Assert.Equal(sub6 + 2000, p.ppsub6_torp1);
			Assert.Equal(1, p.ppsub6_extr2);
			Assert.False(GameManager.instance.IABpurchasing);
			Play.NoErrors();

			// A new engine on the same file reads the bought counts back.
			Play.Start("menu2", "editor", prefs).Step();
			Assert.Equal(2100, aa.instance.ppsub1_torp1);
			Assert.Equal(1050, aa.instance.ppsub1_torp2);
			Assert.Equal("123456", aa.instance.ppsubsUnlocked);
		}

		[Fact]
		public void ReplayGivesAFreshSubMainMenuLoadsTheMenuAndExitSavesAndQuits()
		{
			string prefs = Play.NewPrefs();
			Host host = Round("editor", prefs);
			GameObject old = GameManager.instance.player;
			// A 5000-damage hit against 1000 health sinks the sub.
			PlayerManager.instance.registerHit("shipMissile", "cannon", 5000, 0, "cruiser", PhotonNetwork.player.ID, "player");
			host.Wait(1.5f);
			Assert.True(On("hudscreenDead"));
			host.Tap("hudbtnReplayMission");
			host.Wait(2f);
			GameObject sub = GameManager.instance.player;
			// Unity's equality treats a destroyed Object as null, so the old sub has gone.
			Assert.True(old == null);
			Assert.True(sub.activeInHierarchy);
			Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
			Assert.Empty(GameObject.FindGameObjectsWithTag("salvage"));
			Assert.Equal(1000, PlayerManager.instance.health);
			// The camera follows the new sub.
			Assert.Equal(sub.transform, Camera.main.GetComponent<SmoothFollowCS>().target);
			Assert.False(On("hudscreenDead"));
			Assert.True(On("hudControls"));

			host.Do("key space");
			host.Do("key escape");
			host.Tap("hudbtnMainMenu");
			Assert.Equal("menu2", Engine.ActiveScene);
			// One below the 100 a new profile starts with, read back by the menu after the round.
			Assert.Equal(99, aa.instance.ppsub1_torp1);

			host = Round("editor", prefs);
			float played = aa.instance.pptottimeplayed;
			host.Do("key escape");
			host.Tap("hudbtnExitGame");
			host.Wait(2f);
			Assert.True(Engine.QuitRequested);
			// The fader is fully opaque when the game quits.
			Assert.Equal(1f, GameManager.instance.blackFader.GetComponent<Renderer>().material.color.a);
			Play.NoErrors();
			Play.Start("menu2", "editor", prefs).Step();
			// The time played while exiting, within a margin, is saved to the profile.
			Assert.InRange(aa.instance.pptottimeplayed, played + 2.5f, played + 4f);
		}

		[Fact]
		public void OnAndroidLosingFocusOrPausingShowsThePauseScreenAndResumeAsksForAnAd()
		{
			Host host = Round("android");
			host.Do("focus on");
			// Losing focus shows the pause screen.
			host.Do("focus off");
			Assert.True(On("hudscreenPause"));
			host.Tap("hudbtnContinueGame");
			Assert.False(On("hudscreenPause"));
			Assert.True(On("hudControls"));
			host.Do("pause on");
			Assert.True(On("hudscreenPause"));
			// Resuming from pause tries to show an ad; with no ad network here it only logs.
			Assert.Contains("Ads: no ad network here; no ad shown", host.Do("pause off"));
			Play.NoErrors();
		}

		[Fact]
		public void OneShotSoundsArePlacedOrParentedAndRemovedLoopsFadeIn()
		{
			Host host = Play.Start("terrain2");
			while (GameManager.instance.player == null) host.Step();
			SoundManager sm = SoundManager.instance;
			AudioSource wind = sm.soundSources[0];
			while (!wind.isPlaying) host.Step();
			host.Step();
			Assert.InRange(wind.volume, 0.001f, 0.05f);
			host.Wait(1.2f);
			Assert.Equal(0.2f, wind.volume, 3);

			host.Tap("hudbtnRadar");
			// A button click plays one short-lived sound at the SoundManager's position. It is
			// gone 0.3 s later.
			AudioSource click = Assert.Single(OneShots("buttonClick"));
			Assert.Equal(0.3f, click.volume);
			Assert.Equal(1f, click.pitch);
			Assert.Equal(sm.transform.position, click.transform.position);
			host.Wait(0.3f);
			Assert.Empty(OneShots("buttonClick"));
			sm.playSound("jump");	// a name with no clip: nothing plays and its object goes
			host.Step();
			Assert.DoesNotContain(Engine.Active<AudioSource>(), a => a.name == "TempAudio" && a.clip == null);

			GameObject ship = GameObject.Find("destroyer1");
			ExplosionMan.instance.makeFire("shipFireMedium", 6f, ship, ship.transform.position);
			// Two fires on the same ship still leave a single mediumFire sound, parented to the
			// ship.
			ExplosionMan.instance.makeFire("shipFireMedium", 6f, ship, ship.transform.position);
			host.Wait(2.1f);
			AudioSource fire = Assert.Single(OneShots("mediumFire"));
			Assert.Equal(ship.transform, fire.transform.parent);
			Assert.True(fire.isPlaying);
			host.Wait(4f);
			Assert.Empty(OneShots("mediumFire"));

			// The salvaging loop fades in near a crate and fades out and stops away from it.
			AudioSource salvaging = sm.soundSources[7];
			Transform sub = GameManager.instance.player.transform;
			sub.rotation = Quaternion.identity;
			// Zero velocity and rotation keep the sub where each step puts it.
			sub.GetComponent<Rigidbody>().velocity = Vector3.zero;
			sub.position = new Vector3(250f, 0f, 245f);	// nose against crate1: the salvaging loop fades in
			host.Wait(1.5f);
			sub.position = new Vector3(250f, 0f, 200f);	// away: it fades out and stops
			host.Wait(2.5f);
			Assert.False(salvaging.isPlaying);
			sub.position = new Vector3(250f, 0f, 245f);	// back: it fades in again
			host.Wait(0.3f);
			Assert.True(salvaging.isPlaying);
			Assert.InRange(salvaging.volume, 0.1f, 0.5f);
			Play.NoErrors();
		}
	}
}
