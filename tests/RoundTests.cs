/*
 * Drives solo rounds of the "terrain2" scene through Play and Host, then checks the game's own
 * singletons and scene objects. The Round helper starts a round, holds every ship's gun and parks
 * the sub, Place stops a named ship and moves it, and Flying gathers the torpedoes still in play.
 * Each test feeds input as text commands or taps, advances game time with Wait or Step, and
 * asserts on object state, the Engine log lines and the text Host.Show returns. Each test ends
 * with Play.NoErrors.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>A solo round: its start, steering, torpedoes, hits on ships, and the ships' fire that sinks the sub.</summary>
	public class RoundTests
	{
		/// <summary>A solo round three seconds in, every ship's gun held, the sub stopped at (300, 0, 300) heading north (open sea ahead).</summary>
		static Host Round(out GameObject sub, string platform = "editor")
		{
			Host host = Play.Round(platform);
			// Guns are held so that the health checks in later tests are not disturbed by stray
			// fire; the cruiser test turns one gun back on.
			foreach (networkShip s in Object.FindObjectsOfType<networkShip>()) s.shootEnabled = false;
			sub = PlayerManager.instance.player;
			sub.transform.position = new Vector3(300f, 0f, 300f);
			sub.GetComponent<Rigidbody>().velocity = Vector3.zero;
			return host;
		}

		/// <summary>The ship stopped on its circle and put at pos.</summary>
		static networkShip Place(string name, Vector3 pos)
		{
			networkShip ship = GameObject.Find(name).GetComponent<networkShip>();
			// A speed of zero keeps the ship where it is put instead of carrying on round its
			// circle.
			ship.speed = 0f;
			ship.transform.position = pos;
			return ship;
		}

		/// <summary>
		/// Filters on isActive because a spent torpedo stays in the scene, parked high up, rather
		/// than being destroyed.
		/// </summary>
		static NetworkMissile[] Flying() { return Object.FindObjectsOfType<NetworkMissile>().Where(m => m.isActive).ToArray(); }

		[Fact]
		public void ASoloRoundStartsOfflineWithTheSubSpawnedTheShipsOutAndTheHud()
		{
			// Starts the scene directly instead of through Round, so guns, the sub's spawn spot
			// and its speed are left as the game set them.
			Host host = Play.Start("terrain2");
			host.Wait(3f);
			GameManager gm = GameManager.instance;
			GameObject sub = PlayerManager.instance.player;
			Assert.True(PhotonNetwork.offlineMode);
			Assert.Equal("solo", PhotonNetwork.room.name);
			Assert.Equal("playerID1", sub.name);
			Assert.Equal(900f, sub.GetComponent<Rigidbody>().mass);
			Assert.Equal(1f, gm.torpedoCoolDown);
			SmoothFollowCS follow = Camera.main.GetComponent<SmoothFollowCS>();
			Assert.Same(sub.transform, follow.target);
			Assert.Equal(7f, follow.distance);
			Vector3 p = sub.transform.position;
			// The sub must lie within 45 units, across the water, of one of the four spawn
			// spheres.
			Assert.Contains(new[] { gm.spawnSphere1, gm.spawnSphere2, gm.spawnSphere3, gm.spawnSphere4 },
				s => new Vector2(s.transform.position.x - p.x, s.transform.position.z - p.z).magnitude <= 45f);
			networkShip[] ships = Object.FindObjectsOfType<networkShip>();
			Assert.Equal(8, ships.Length);
			Assert.All(ships, s => Assert.Equal("normal", s.state));
			string screen = Host.Show();
			Assert.Contains("text hudguitextRoom: \"Solo Explore\"", screen);
			Assert.Contains("text hudtextPlayerName: \"" + aa.instance.ppplayerName + "\"", screen);
			Assert.Contains("text hudguitextTorpedo1: \"100\"", screen);
			Assert.Contains("text hudguitextTorpedo2: \"50\"", screen);
			Assert.Contains("player playerID1 (Shang)", screen);
			Assert.Equal(10.01f, PlayerManager.instance.hudHealthBar.transform.localScale.x, 2);
			Play.NoErrors();
		}

		[Fact]
		public void TheChosenSubSetsItsStabiliserAndBodyAndFastTestItsSpeeds()
		{
			// One fresh prefs store is shared by both starts, so the sub chosen and saved in the
			// menu scene is the one the terrain2 scene loads.
			string prefs = Play.NewPrefs();
			Play.Start("menu2", "editor", prefs).Step();
			aa.instance.ppcurrentSub = 4;
			aa.instance.savePlayerPrefs();
			Host host = Play.Start("terrain2", "editor", prefs);
			// Set before the wait, so the round's setup during those three seconds runs with
			// fastTest on.
			GameManager.instance.fastTest = true;
			host.Wait(3f);
			GameManager gm = GameManager.instance;
			GameObject sub = PlayerManager.instance.player;
			ShipStabilzer st = sub.GetComponent<ShipStabilzer>();
			Assert.True(st.enabled);
			Assert.Equal(22f, st.stability);
			Assert.Equal(133f, st.speed);
			Assert.Equal(2000f, sub.GetComponent<Rigidbody>().mass);
			Assert.Equal(0.6f, gm.torpedoCoolDown);
			Assert.Equal(new[] { 1111f, 44f, 5555f }, new[] { gm.forwardSpeed, gm.rotateSpeed, gm.diveSpeed });
			Assert.Contains("player playerID1 (Typhoon)", Host.Show());
			Play.NoErrors();
		}

		[Fact]
		public void AxesAndALeftPadDragSteerTheSubAndABoostAddsSpeedUntilItRunsOut()
		{
			Host host = Round(out GameObject sub);
			Rigidbody rb = sub.GetComponent<Rigidbody>();
			host.Do("axis Vertical 1");
			host.Do("axis Horizontal 1");
			host.Wait(2f);
			Assert.InRange(sub.transform.eulerAngles.y, 45f, 55f);	// 25 degrees a second
			host.Do("axis Horizontal 0");
			host.Wait(3f);
			// Heading near 50 degrees after the turn, three seconds of forward drive must still
			// carry the sub north of 305.
			Assert.True(sub.transform.position.z > 305f);
			float cruising = rb.velocity.magnitude;
			// After 4 s the boost must lift speed above 1.5 times cruising, and once the 10 s
			// boost is over speed must fall below 0.75 times the boosted value.
			GameManager.instance.speedBoost(300);
			host.Wait(4f);
			float boosted = rb.velocity.magnitude;
			Assert.True(boosted > 1.5f * cruising, cruising + " then " + boosted);
			host.Wait(10f);	// speedBoostTime is 10 s
			Assert.True(rb.velocity.magnitude < 0.75f * boosted);

			host.Do("axis Vertical 0");
			// Diving takes the sub below -2 in two seconds, and rising for four brings it back
			// above -0.6.
			host.Do("axis Dive -1");
			host.Wait(2f);
			Assert.True(sub.transform.position.y < -2f);
			host.Do("axis Dive 1");
			host.Wait(4f);
			Assert.True(sub.transform.position.y > -0.6f);	// back in the surface band
			host.Do("axis Dive 0");

			float heading = sub.transform.eulerAngles.y;
			// A drag up and right from where the press went down shows the left pad and turns the
			// sub more than 15 degrees right within two seconds; releasing hides the pad.
			host.Do("mouse 200 200 down");
			host.Do("mouse 260 320 drag");	// up and right of where it went down
			Assert.True(GameManager.instance.steerLeftPad.activeSelf);
			host.Wait(2f);
			Assert.True(sub.transform.eulerAngles.y > heading + 15f);
			host.Do("mouse 260 320 up");
			Assert.False(GameManager.instance.steerLeftPad.activeSelf);
			Play.NoErrors();
		}

		[Fact]
		public void OnAndroidATouchOnTheLeftPadSteersAndOneOnTheRightPadDives()
		{
			Host host = Round(out GameObject sub, "android");
			host.Do("mouse 200 200 down");
			host.Do("mouse 260 320 drag");
			host.Wait(2f);
			Assert.True(sub.transform.eulerAngles.y > 15f);
			Assert.True(sub.transform.position.z > 301f);
			host.Do("mouse 260 320 up");
			// A touch far to the right is on the right pad, and dragging it downward from 400 to
			// 300 dives the sub below -1.
			host.Do("mouse 800 400 down");
			host.Do("mouse 800 300 drag");
			host.Wait(2f);
			Assert.True(sub.transform.position.y < -1f);
			host.Do("mouse 800 300 up");
			Play.NoErrors();
		}

		[Fact]
		public void SpaceAndTheFireButtonsLaunchTorpedoesThatCountDownAndAStrayOneResetsAfter25s()
		{
			Host host = Round(out GameObject sub);
			PlayerManager pm = PlayerManager.instance;
			pm.torpedo1 = 6;
			// One press launches a single straight torpedo, drops the count from 6 to 5 and turns
			// the count text red.
			host.Do("key space");
			float fired = Time.time;
			NetworkMissile straight = Flying().Single();
			Vector3 local = sub.transform.InverseTransformPoint(straight.transform.position);
			// Measured in the sub's own frame: 0.4 to the right and more than 6.5 ahead.
			Assert.Equal(0.4f, local.x, 1);	// from the right fire point, on its way ahead
			Assert.True(local.z > 6.5f);
			Assert.Equal("torpedo1", straight.missileModel);
			Assert.Equal("5", pm.hudguitextTorpedo1.text);
			Assert.Equal(Color.red, pm.hudguitextTorpedo1.color);
			// A second press inside the cooldown launches nothing, so the count stays at 5.
			host.Do("key space");	// cooling down
			Assert.Equal(5, pm.torpedo1);
			host.Wait(1f);
			host.Tap("hudbtnFireRight");
			Assert.Equal(4, pm.torpedo1);
			pm.torpedo1 = 0;
			host.Wait(1f);
			host.Do("key space");
			// Two active torpedoes means the first straight one and the one from the fire button;
			// the press with torpedo1 at 0 adds none.
			Assert.Equal(2, Flying().Length);

			// destroyer1 is placed about 100 units east and the cruiser 200 west, so the homing
			// torpedo is expected to lock on the nearer destroyer.
			networkShip near = Place("destroyer1", new Vector3(400f, 0f, 320f));
			Place("Cruiser1", new Vector3(100f, 0f, 300f));
			host.Tap("hudbtnFireLeft");
			Assert.Equal(49, pm.torpedo2);
			Assert.Equal(pm.torpedoHudColor, pm.hudguitextTorpedo2.color);
			NetworkMissile homing = Flying().Single(m => m.missileModel == "torpedo2");
			Assert.Same(near.gameObject, homing.target);
			host.Wait(2f);
			Assert.InRange(homing.transform.eulerAngles.y, 60f, 120f);	// turned east, toward it
			host.Wait(12f);
			// One hit takes the destroyer from 1000 to 900.
			Assert.Equal(900, near.health);

			// Waits until 24 s after the first launch, when the straight torpedo is still active;
			// two seconds later, past 25 s, it must be reset.
			host.Wait(fired + 24f - Time.time);
			Assert.True(straight.isActive);
			host.Wait(2f);
			Assert.False(straight.isActive);
			Assert.False(straight.radarob.activeSelf);
			Assert.InRange(straight.transform.position.y, 1000f, 2000f);	// parked above the origin, not left in the way
			Play.NoErrors();
		}

		[Fact]
		public void ATorpedoHitBurnsAShipAndPushesTheSubAtZeroItSinksForSalvageAndComesBackAfterDeadTime()
		{
			Host host = Round(out GameObject sub);
			Rigidbody rb = sub.GetComponent<Rigidbody>();
			// destroyer1 sits 40 units straight ahead of the sub.
			networkShip ship = Place("destroyer1", new Vector3(300f, 0f, 340f));
			int from = Engine.Lines.Count;
			host.Do("key space");
			host.Wait(1f);
			Assert.Equal(900, ship.health);
			Assert.True(ship.fire1.activeSelf);
			string log = string.Join("\n", Engine.Lines.Skip(from));
			Assert.Contains("DamageMan.missilehit from player ID 1 hit target destroyer1", log);
			Assert.Contains("ShipMan.registerhit from player ID 1 hit ship destroyer1", log);
			// A negative z velocity means the blast pushed the northward-facing sub backwards.
			Assert.True(rb.velocity.z < -0.3f, "the blast pushes the sub back: " + rb.velocity);
			host.Wait(2f);
			// With velocity cleared, one blast 20 ahead and one 200 ahead must leave a backward
			// push, which shows the near one still acts and the far one does not cancel it.
			rb.velocity = Vector3.zero;
			ExplosionMan.instance.makeExplosion("torpedoXaboveWaterTerrain", ship.gameObject, sub.transform.position + new Vector3(0f, 0f, 20f), Quaternion.identity);
			ExplosionMan.instance.makeExplosion("torpedoXaboveWaterTerrain", ship.gameObject, sub.transform.position + new Vector3(0f, 0f, 200f), Quaternion.identity);
			host.Wait(0.5f);
			Assert.True(rb.velocity.z < -0.3f, "a far blast leaves the near one's push as it was: " + rb.velocity);

			// At 100 health the next hit sinks the ship; the sub's rotation and spin are reset so
			// the torpedo runs straight north at it.
			ship.health = 100;
			sub.transform.rotation = Quaternion.identity;
			rb.angularVelocity = Vector3.zero;
			host.Do("key space");
			host.Wait(1f);
			Assert.Equal("dead", ship.state);
			Assert.True(ship.GetComponent<salvage>().salvagable);
			Assert.True(ship.damagedModel.activeSelf);
			Assert.False(ship.lights.activeSelf);
			// By nine seconds after the hit the ship must be below -5.
			host.Wait(8f);
			Assert.True(ship.transform.position.y < -5f);
			// 1 + 8 + 13 = 22 s since the sinking hit, past the 20 s dead time, so the ship is
			// back at 1000 health, no longer salvagable and 30 units from its center.
			host.Wait(13f);	// deadTime 20 s
			Assert.Equal("normal", ship.state);
			Assert.Equal(1000, ship.health);
			Assert.False(ship.GetComponent<salvage>().salvagable);
			Assert.Equal(30f, Vector3.Distance(ship.transform.position, ship.center.position), 1);
			Play.NoErrors();
		}

		[Fact]
		public void ACruiserInRangeShootsTheSubDownAndTheDeadScreenSaysSo()
		{
			Host host = Round(out GameObject sub);
			PlayerManager pm = PlayerManager.instance;
			// The cruiser sits 250 units east; with aim error at zero, any shot it fires lands.
			networkShip cruiser = Place("Cruiser1", new Vector3(550f, 0f, 300f));
			cruiser.shootEnabled = true;
			cruiser.aimError = 0f;	// every shell on target
			host.Wait(6f);
			Assert.Equal(1000, pm.health);	// beyond its 200 fire distance
			// Moving it to 60 units away puts the sub inside its fire distance.
			cruiser.transform.position = new Vector3(360f, 0f, 300f);
			host.Wait(3f);
			Assert.InRange(pm.health, 1, 900);
			Assert.True(pm.hudHealthBar.transform.localScale.x < 9.1f);
			// Single steps, at most 1500, until health reaches zero.
			for (int i = 0; i < 1500 && pm.health > 0; i++) host.Step();
			Assert.Equal(0, pm.health);
			// A sunk sub goes inactive, its collider is switched off and its model is hidden,
			// while a salvagable wreck appears and the camera follows it.
			Assert.Equal("inactive", sub.GetComponent<NetworkRBplayer>().state);
			Assert.False(sub.GetComponent<Collider>().enabled);
			Assert.False(sub.transform.Find("subModel").gameObject.activeSelf);
			networkDestroyed wreck = Object.FindObjectOfType<networkDestroyed>();
			Assert.True(wreck.subShangDestroyed.activeSelf && !wreck.subAkulaDestroyed.activeSelf);	// the wreck of its own sub alone
			Assert.True(wreck.GetComponent<salvage>().salvagable);
			Assert.Same(wreck.transform, Camera.main.GetComponent<SmoothFollowCS>().target);
			// The dead screen is not shown at the moment of sinking and is expected only after
			// about a second.
			Assert.False(GameManager.instance.hudscreenDead.activeSelf);
			host.Wait(1.1f);
			string screen = Host.Show();
			Assert.Contains("screens: hudscreenDead", screen);
			Assert.Contains("text hudKilledByName: \"Sunk by a Cruiser\"", screen);
			Assert.True(pm.hudKilledByCruiser.activeSelf);
			Play.NoErrors();
		}
	}
}
