// A solo round's salvage, periscope, radar, screens and weather, played through the example's "terrain2" scene.
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class RoundScreenTests
	{
		/// <summary>
		/// Reads the player object from PlayerManager on every use, so it follows the sub of
		/// whichever round is running instead of keeping one from an earlier test.
		/// </summary>
		static GameObject Sub { get { return PlayerManager.instance.player; } }

		/// <summary>Puts the sub at p, heading north and at rest (where a player would have steered it).</summary>
		static void Place(Vector3 p)
		{
			Sub.transform.position = p;
			Sub.transform.rotation = Quaternion.identity;
			// Clearing velocity keeps the sub from drifting off the placed spot during the waits
			// that follow.
			Sub.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		[Fact]
		public void StayingAgainstACrateHandsOutItsItemsAndMovingAwaySaves()
		{
			Host host = Round();
			PlayerManager pm = PlayerManager.instance;
			// Health is set to a known value before the baseline is taken, so the sum below starts
			// from a fixed figure.
			pm.setHealth(100);
			// Torpedo counts and health are folded into one figure, so the final check holds
			// whichever of the three the crate's items went to; for example 6 + 4 + 100 gives 110,
			// and a last shown quantity of 5 must leave 115.
			int before = pm.torpedo1 + pm.torpedo2 + pm.health, shown = 0;
			Place(new Vector3(250f, 0f, 245f));	// nose against crate1
			host.Wait(1f);
			Assert.True(On("hudSalvage"));
			Assert.Contains("salvage: hudSalvageBar", Host.Show());
			// At most 40 half-second waits, so salvaging gets up to 20 s of game time; shown keeps
			// the last quantity read, which the sum check expects to equal everything handed out.
			for (int i = 0; i < 40 && !On("hudSalvageComplete"); i++)
			{
				host.Wait(0.5f);
				if (On("hudSalvageQty")) shown = int.Parse(GameObject.Find("hudSalvageQty").GetComponent<TextMesh>().text);
			}
			Assert.True(On("hudSalvageComplete"));
			Assert.True(shown > 0);
			Assert.Equal(before + shown, pm.torpedo1 + pm.torpedo2 + pm.health);

			// Full reverse backs the sub off the crate for up to 10 s until the salvage HUD goes
			// away, then the axis is zeroed so the sub stops pushing; leaving is expected to copy
			// the torpedo counts into aa.instance's ppsub1 fields.
			Input.SetAxis("Vertical", -1f);
			for (int i = 0; i < 20 && On("hudSalvage"); i++) host.Wait(0.5f);
			Input.SetAxis("Vertical", 0f);
			Assert.False(On("hudSalvage"));
			Assert.Equal(pm.torpedo1, aa.instance.ppsub1_torp1);
			Assert.Equal(pm.torpedo2, aa.instance.ppsub1_torp2);
			Play.NoErrors();
		}

		[Fact]
		public void ABoobyTrappedGoldCrateBlowsUpPartwayAndDamagesTheSub()
		{
			Host host = Round();
			GameObject crate = GameObject.Find("goldcrate1");
			// the trap the crate rolls at random (29%): blow up once two slots are handled
			foreach (var f in new[] { ("boobyTrap", (object)true), ("boobyNumber", 2) })
				typeof(salvage).GetField(f.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crate.GetComponent<salvage>(), f.Item2);
			// The spot sits against goldcrate1 in the opposite corner of the map from crate1.
			Place(new Vector3(-250f, 0f, -255f));
			host.Wait(3f);
			Assert.True(On("hudSalvage"));
			host.Wait(5f);
			// Unity's bool conversion on an object is false once it has been destroyed, so this
			// checks the crate is gone even though the reference is still held.
			Assert.False(crate);
			Assert.False(On("hudSalvage"));
			Assert.Equal(200, PlayerManager.instance.health);
			Play.NoErrors();
		}

		[Fact]
		public void PeriscopeZoomsNamesWhatIsAheadAndAimsTheHomingTorpedo()
		{
			Host host = Round();
			Camera cam = Camera.main;
			Place(new Vector3(230f, 0f, -60f));	// looking north at destroyer1, 60 units off
			// The first tap narrows the view to 50, parents the camera to the sub and swaps the
			// radar button for the zoom button.
			host.Tap("hudbtnPeriscope");
			Assert.Equal(50f, cam.fieldOfView);
			Assert.Equal(Sub.transform, cam.transform.parent);
			Assert.False(On("hudbtnRadar"));
			Assert.True(On("hudbtnZoomPeriscope"));
			// Each tap steps the view from 50 to 34, 26, 18 and 10, and the fifth wraps back to
			// 50; every step plays the zoom sound.
			foreach (float fov in new[] { 34f, 26f, 18f, 10f, 50f })
			{
				host.Tap("hudbtnZoomPeriscope");
				Assert.Equal(fov, cam.fieldOfView);
				Assert.True(Playing("zoomPeriscope"));
			}
			host.Wait(1.1f);
			Assert.Equal("Destroyer", GameObject.Find("periscopeText").GetComponent<TextMesh>().text);
			Assert.True(On("periscopeAimer"));
			// Marks the log length so only lines written after the fire tap are searched for the
			// homing target.
			int from = Engine.Lines.Count;
			host.Tap("hudbtnFireLeft");
			Assert.Contains("homing target=destroyer1", Engine.Lines.Skip(from));

			// A second tap restores the normal 60 view, frees the camera from the sub and brings
			// the radar button back.
			host.Tap("hudbtnPeriscope");
			Assert.Equal(60f, cam.fieldOfView);
			Assert.Null(cam.transform.parent);
			Assert.True(On("hudbtnRadar"));
			Assert.False(On("hudbtnZoomPeriscope"));
			Play.NoErrors();
		}

		[Fact]
		public void RadarCameraFollowsAboveTheSubTurnedWithIt()
		{
			Host host = Round();
			Assert.False(On("cameraRadar"));
			host.Tap("hudbtnRadar");
			// Full right input for a second turns the sub, and the short settle after releasing it
			// gives the radar camera time to catch up.
			Input.SetAxis("Horizontal", 1f);
			host.Wait(1f);
			Input.SetAxis("Horizontal", 0f);
			host.Wait(0.2f);
			GameObject radar = GameObject.Find("cameraRadar");
			Assert.NotNull(radar);
			Vector3 main = Camera.main.transform.position;
			// The radar camera is expected 1500 above, within 2 units of the main camera across
			// the water, with a yaw matching the sub's to one decimal place.
			Assert.Equal(1500f, radar.transform.position.y);
			Assert.True(new Vector2(main.x - radar.transform.position.x, main.z - radar.transform.position.z).magnitude < 2f);
			// Requiring a real turn keeps the yaw match from passing just because both angles are
			// still zero.
			Assert.True(Sub.transform.eulerAngles.y > 10f);
			Assert.Equal(Sub.transform.eulerAngles.y, radar.transform.eulerAngles.y, 1);
			host.Tap("hudbtnRadar");
			Assert.False(On("cameraRadar"));
			Play.NoErrors();
		}

		[Fact]
		public void ScreensOpenCloseSettingsSaveAndMenusFreezeTime()
		{
			Host host = Round();
			// Escape toggles the pause screen, and the fire button is hidden while it is open.
			host.Do("key escape");
			Assert.True(On("hudscreenPause"));
			Assert.False(On("hudbtnFireRight"));
			host.Do("key escape");
			Assert.False(On("hudscreenPause"));
			Assert.True(On("hudbtnFireRight"));

			// Each entry is an open button, its screen and its close button; the screen name is
			// passed as the assert message so a failure names the screen.
			foreach (var (open, screen, close) in new[] { ("hudbtnOptions", "hudscreenOptions", "hudbtnCloseScreenOptions"),
				("hudbtnInventory", "hudscreenInventory", "hudbtnCloseScreenInventory"), ("hudbtnPlayers", "hudscreenPlayers", "hudbtnCloseScreenPlayers") })
			{
				host.Tap(open);
				Assert.True(On(screen), screen);
				if (screen == "hudscreenPlayers") Assert.Contains("text playerName1: \"" + aa.instance.ppplayerName + "\"", Host.Show());
				host.Tap(close);
				Assert.False(On(screen), screen);
			}

			host.Tap("hudbtnOptions");
			host.Tap("hudbtnChangeSettings");
			// All three boxes start ticked; clearing gauges and weapons and closing the screen is
			// expected to write both to aa.instance and to the encrypted prefs, where the -1
			// default tells a missing key apart from a saved 0.
			Assert.Contains("cbGuagesOn [x], cbHudOn [x], cbWeaponsOn [x]", Host.Show());
			host.Tap("cbGuagesOn");
			host.Tap("cbWeaponsOn");
			host.Tap("hudbtnCloseScreenSettings");
			Assert.False(On("hudscreenSettings"));
			Assert.Equal(0, aa.instance.ppguagesOn);
			Assert.Equal(0, aa.instance.ppweaponsOn);
			Assert.Equal(0, EncryptedPlayerPrefs.GetInt("weaponsOn", -1));
			// Gauges off hides hudGui and weapons off hides the right fire button.
			Assert.False(On("hudGui"));
			Assert.False(On("hudbtnFireRight"));
			host.Tap("hudbtnOptions");
			host.Tap("hudbtnChangeSettings");
			Assert.Contains("cbGuagesOn [ ], cbHudOn [x], cbWeaponsOn [ ]", Host.Show());
			host.Tap("hudbtnCloseScreenSettings");

			// With menus freezing time, the pause screen sets timeScale to 0, so a full second of
			// waiting leaves Time.time unchanged; closing it puts timeScale back to 1.
			GameManager.instance.freezeTimeOnMenus = true;
			host.Do("key escape");
			float t = Time.time;
			host.Wait(1f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(t, Time.time);
			host.Do("key escape");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(On("hudGui"));	// back to play, the gauges stay as the settings say
			Play.NoErrors();
		}

		[Fact]
		public void DayNightAndFogButtonsAndTheMastersTimedFlip()
		{
			Host host = Round();
			WeatherManager wm = WeatherManager.instance;
			Camera cam = Camera.main;
			Assert.True(wm.dayTime);
			Assert.Equal("mediumMist", wm.fogStyle);
			// Switching to night swaps the water objects, uses nightSkycolor for the camera
			// background and moves the fog start to -11.
			host.Tap("hudbtnDayNight");
			Assert.False(wm.dayTime);
			Assert.True(On("waterLQnight") && On("waterUnderNightTime") && !On("waterLQday"));
			Assert.Equal(GameManager.instance.nightSkycolor, cam.backgroundColor);
			Assert.Equal(-11f, RenderSettings.fogStartDistance);
			// The fog button steps mediumMist to heavyFog to noMistNoFog, and heavyFog turns on
			// the far and night mists and plays the foghorn.
			host.Tap("hudbtnFog");
			Assert.Equal("heavyFog", wm.fogStyle);
			Assert.True(On("mistFar") && On("mistNearNight") && !On("camFogDay"));
			Assert.True(Playing("foghorn"));
			host.Tap("hudbtnFog");
			Assert.Equal("noMistNoFog", wm.fogStyle);
			Assert.False(On("mistNearNight"));
			host.Tap("hudbtnOptions");
			// The options screen has separate day and night buttons; the last tap leaves it day
			// before resuming.
			host.Tap("hudbtnDaytime");
			Assert.True(wm.dayTime);
			Assert.Equal(GameManager.instance.skycolor, cam.backgroundColor);
			host.Tap("hudbtnNighttime");
			Assert.False(wm.dayTime);
			host.Tap("hudbtnDaytime");
			host.Tap("hudbtnResumeGame");
			Assert.False(On("hudscreenOptions"));

			// the master's clock: a bell 6 s before, then day and night flip together for everyone
			bool bell = false;
			Time.fixedDeltaTime = 0.1f;	// coarser physics while the sub idles through the minutes
			// Each quarter-second step ORs in whether the bell is playing, so a short sound is
			// caught even if it has stopped by the time the loop ends.
			while (Time.time < 146f) { Engine.Step(0.25f); bell |= Playing("bellboy"); }
			Assert.True(bell);
			while (Time.time < 153f) Engine.Step(0.25f);
			// Between 146 s and 153 s the timed flip turns the round to night, even though day was
			// the last choice, and is expected to light both lighthouses and set destroyer1's fire
			// distance to 80.
			Assert.False(wm.dayTime);
			Assert.True(On("lightHouse1") && On("lightHouse2"));
			Assert.Equal(GameManager.instance.nightSkycolor, cam.backgroundColor);
			Assert.Equal(80f, GameObject.Find("destroyer1").GetComponent<networkShip>().maxFireDistance);
			Play.NoErrors();
		}
	}
}
