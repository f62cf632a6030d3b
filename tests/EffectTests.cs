// The visuals, salvage data, sync scripts, singletons and older effects, each as the example's scenes hold it:
// the round ("terrain2") for what the subs, the HUD and the ships carry, the "extra" scene for the rest.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>
	/// Round and Playing come from Play through the using static directive; Extra opens the other
	/// scene and runs one step so each component there has set itself up.
	/// </summary>
	public class EffectTests
	{
		static GameObject G(string name) { return GameObject.Find(name); }
		/// <summary>
		/// Looks an object up by name and takes its first component of type T, or null when it has
		/// none.
		/// </summary>
		static T C<T>(string name) where T : Component { return G(name).GetComponent<T>(); }
		/// <summary>
		/// True when any line in Engine.Lines begins with the given text.
		/// </summary>
		static bool Printed(string start) { return Engine.Lines.Any(l => l.StartsWith(start)); }

		static Host Extra()
		{
			Host host = Play.Start("extra");
			host.Step();
			return host;
		}

		static GameObject Sub { get { return PlayerManager.instance.player; } }

		/// <summary>
		/// The sub faces +z after this, so velocities along z move it forward.
		/// </summary>
		static void Place(Vector3 p, Vector3 velocity)
		{
			Sub.transform.position = p;
			Sub.transform.rotation = Quaternion.identity;
			Sub.GetComponent<Rigidbody>().velocity = velocity;
		}

		[Fact]
		public void MeshesTakeTheirAtlasCellAndTurnInsideOutTheClipLoopsAndTheBlipStaysUpright()
		{
			Host host = Extra();
			Vector2[] uv = C<MeshFilter>("atlasTile").mesh.uv;	// column 3, row 2 of 8 x 8
			// Cells of 1/8 = 0.125: column 3 starts at u (3 - 1) x 0.125 = 0.25, and row 2 counted
			// from the top starts at v 1 - 2 x 0.125 = 0.75, so the corners are (0.25, 0.75) and
			// (0.375, 0.875).
			Assert.Equal(new Vector2(0.25f, 0.75f), uv[0]);
			Assert.Equal(new Vector2(0.375f, 0.875f), uv[2]);
			uv = C<MeshFilter>("radarTile").mesh.uv;	// column 1, row 2 of 2 x 2: the bottom-left cell
			// The same count on 2 x 2: u from 0 to 0.5 and v from 1 - 2/2 = 0 to 0.5.
			Assert.Equal(new Vector2(0f, 0f), uv[0]);
			Assert.Equal(new Vector2(0.5f, 0.5f), uv[2]);
			Mesh m = C<MeshFilter>("insideOut").mesh;
			// Unity draws a triangle on the side from which its vertices run clockwise, so the
			// index order checked here decides which side faces out, along with the downward
			// normal.
			Assert.Equal(Vector3.down, m.normals[0]);
			Assert.Equal(new[] { 1, 0, 2, 2, 0, 3 }, m.triangles.Take(6));

			Animation a = C<Animation>("animatedBuoy");
			Assert.Equal(WrapMode.Loop, a["bob"].wrapMode);
			Assert.True(a.IsPlaying("bob"));

			Transform blip = G("radarBlip").transform;
			// Given an arbitrary tilt, after one step the blip must stand within 0.01 degree of
			// upright.
			blip.rotation = Quaternion.Euler(25f, 70f, 15f);
			host.Step();
			Assert.InRange(Vector3.Angle(blip.up, Vector3.up), 0f, 0.01f);
			Assert.Equal(Time.time, timeSinceStart.SinceTime);
			Play.NoErrors();
		}

		[Fact]
		public void TheRadarBlipPingsAndFadesWhileTheSweepIsOverItThenComesBack()
		{
			Host host = Extra();
			GameObject blip = G("radarBlipFade");
			Transform sweep = G("radarCenter").transform;
			Material mat = blip.GetComponent<Renderer>().material;
			Assert.Equal(1f, mat.color.a);
			// The sweep is placed on the blip: "ping" plays within 0.1 second, alpha is near 0.5
			// at 1.5 seconds and exactly 0 at 3.5.
			sweep.position = blip.transform.position;
			host.Wait(0.1f);
			Assert.True(Playing("ping"));
			host.Wait(1.4f);
			Assert.InRange(mat.color.a, 0.45f, 0.55f);
			host.Wait(2f);
			Assert.Equal(0f, mat.color.a);
			// Moving the sweep 20 away lets the blip come back: near 0.5 after 1 second and
			// exactly 1 after 2.1.
			sweep.position += new Vector3(0f, 0f, 20f);
			host.Wait(1f);
			Assert.InRange(mat.color.a, 0.45f, 0.55f);
			host.Wait(1.1f);
			Assert.Equal(1f, mat.color.a);
			Play.NoErrors();
		}

		[Fact]
		public void SettingsCheckboxesAndRadioButtonsToggleTheirImages()
		{
			Host host = Round();
			host.Tap("hudbtnOptions");
			host.Tap("hudbtnChangeSettings");
			hudCheckbox sound = C<hudCheckbox>("cbSoundOn");
			// The box starts checked, with only the checked image showing; a tap reverses both
			// images and the shown text marks it "[ ]".
			Assert.True(sound.checkedImage.activeSelf && !sound.unCheckedImage.activeSelf);
			host.Tap("cbSoundOn");
			Assert.False(sound.isChecked);
			Assert.True(!sound.checkedImage.activeSelf && sound.unCheckedImage.activeSelf);
			Assert.Contains("cbSoundOn [ ]", Host.Show());

			host.Tap("rbHudStyle2");
			// The index counts from zero, so the second button selects 1, and only the selected
			// button's first child is drawn.
			Assert.Equal(1, C<hudRadiobutton>("hudRadioHudStyle").selectedButton);
			Assert.False(G("rbHudStyle1").transform.GetChild(0).GetComponent<Renderer>().enabled);
			Assert.True(G("rbHudStyle2").transform.GetChild(0).GetComponent<Renderer>().enabled);
			Play.NoErrors();
		}

		[Fact]
		public void WakesAndPropsFollowTheSubAndBrokenIceSwapsInTheIceWake()
		{
			Host host = Round();
			Transform wake = Sub.transform.Find("subWake"), prop = Sub.transform.Find("subModel/prop1");
			ParticleSystem main = wake.Find("wakeMain").GetComponent<ParticleSystem>(), ice = wake.Find("wakeMainIce").GetComponent<ParticleSystem>();
			GameObject wash = wake.Find("prop1Wash").gameObject;
			// Full forward for 3 seconds; the open-water wake must be active with a start size
			// from 3 to 8, the prop turned, and the wake held at height 0 with the sub's heading.
			Input.SetAxis("Vertical", 1f);
			host.Wait(3f);
			Input.SetAxis("Vertical", 0f);
			Assert.True(main.gameObject.activeSelf && !ice.gameObject.activeSelf && !wash.activeSelf);
			Assert.InRange(main.startSize, 3f, 8f);
			Assert.NotEqual(0f, prop.localEulerAngles.z);
			Assert.Equal(0f, wake.position.y);
			Assert.InRange(Mathf.DeltaAngle(wake.eulerAngles.y, Sub.transform.eulerAngles.y), -0.1f, 0.1f);

			Place(new Vector3(-600f, 0f, 540f), new Vector3(0f, 0f, 5f));	// into the broken ice by the iceberg
			host.Wait(2f);
			// In the ice, the ice wake replaces the main one, with a smaller start size from 1.5
			// to 3.
			Assert.True(ice.gameObject.activeSelf && !main.gameObject.activeSelf);
			Assert.InRange(ice.startSize, 1.5f, 3f);
			// only a sub named "localPlayer" breaks ice audibly; the round names its subs playerID<n>
			Assert.False(Sub.GetComponent<AudioSource>().enabled);

			Place(new Vector3(-600f, -1f, 400f), new Vector3(0f, 0f, 5f));	// out of the ice, under the surface
			host.Wait(0.1f);
			// One unit below the surface the prop wash shows within 0.1 second; back at the
			// surface the main wake returns within 1.5.
			Assert.True(wash.activeSelf);
			Place(new Vector3(-600f, 0f, 400f), new Vector3(0f, 0f, 5f));
			host.Wait(1.5f);
			Assert.True(main.gameObject.activeSelf && !ice.gameObject.activeSelf);
			Play.NoErrors();
		}

		[Fact]
		public void ASubRammingTheIcebergIsSlowedToAQuarterAndHeldByDrag()
		{
			Host host = Round();
			Rigidbody rb = Sub.GetComponent<Rigidbody>();
			Place(new Vector3(-600f, 0f, 576.2f), new Vector3(0f, 0f, 20f));	// bow just into the iceberg
			// 0.05 second after ramming at 20, drag is 1 and forward speed is 4.5 to 5.1, about a
			// quarter of 20; away from the iceberg drag returns to 0.8.
			host.Wait(0.05f);
			Assert.Equal(1f, rb.drag);
			Assert.InRange(rb.velocity.z, 4.5f, 5.1f);
			Place(new Vector3(-600f, 0f, 450f), Vector3.zero);
			host.Wait(0.05f);
			Assert.Equal(0.8f, rb.drag);
			Play.NoErrors();
		}

		[Fact]
		public void AWreckAndAPickupHandOutTheirSalvageDigitsAndTheWreckRefills()
		{
			Host host = Extra();
			Random.InitState(2);	// the wreck's own roll: salvage that refills
			// A fresh wreck from the template; reading its ten slots in order must give
			// "0123456789".
			deadSubScript wreck = Object.Instantiate(Scenes.T["patrolSubDestroyed"]).GetComponent<deadSubScript>();
			host.Step();
			Assert.Equal("0123456789", string.Concat(Enumerable.Range(0, 10).Select(wreck.getSalvageItemAt)));
			Assert.Equal("0", wreck.getSalvageItemAt(4));	// emptied: its refill timer starts
			host.Wait(0.5f);
			// Half a second on, no refill is logged; the next read of slot 4 logs it.
			Assert.False(Printed("new salvage="));
			wreck.getSalvageItemAt(4);
			Assert.True(Printed("new salvage="));

			salvageScript item = C<salvageScript>("salvageItem");
			item.selfDestructTime = 1f;
			// The loot is ten digits: the first 0 to 9, the second 0 to 3, the third and fourth 0
			// to 2, and six of 0 or 1; taking slot 1 returns its digit and leaves a 0 in its
			// place.
			item.activate();
			string loot = item.salvage;
			Assert.Matches("^[0-9][0-3][0-2][0-2][01]{6}$", loot);
			Assert.Equal(loot.Substring(1, 1), item.getSalvageItem(1));
			Assert.Equal(loot.Substring(0, 1) + "0" + loot.Substring(2), item.salvage);
			// selfDestructTime was cut to 1, so the item is gone after 1.1 seconds.
			host.Wait(1.1f);
			Assert.False(item.gameObject.activeSelf);
			Play.NoErrors();
		}

		[Fact]
		public void ASunkShipsLootIsRolledByItsTypeAndHandedOutSlotBySlot()
		{
			Host host = Round();
			salvage cruiser = C<salvage>("Cruiser1");
			cruiser.setRandomSalvage();	// as the ship does when it sinks
			cruiser.salvagable = true;
			// At most 50 rounds of half a second, stopping once the "complete" line has been
			// logged.
			for (int i = 0; i < 50 && !Printed("salvage.showSalvage=complete"); i++)
			{
				cruiser.salvageStuff();	// as the sub does while it touches the wreck
				host.Wait(0.5f);
			}
			// "salvage.showSalvage=" is 20 characters, so Substring(20) keeps only the item and
			// count, such as "torpedo2 x 7".
			string[] shown = Engine.Lines.Where(l => l.StartsWith("salvage.showSalvage=")).Select(l => l.Substring(20)).ToArray();
			Assert.Matches("^torpedo1 x ([5-9]|1[0-9])$", shown[0]);	// a cruiser: 5-19 and 5-9 torpedoes
			Assert.Matches("^torpedo2 x [5-9]$", shown[1]);
			Assert.Equal("complete x 0", shown.Last());
			Play.NoErrors();
		}

		/// <summary>
		/// Calls each component's OnPhotonSerializeView with the given stream and an empty
		/// PhotonMessageInfo.
		/// </summary>
		static void Serialize(Component c, PhotonStream s) { Engine.Call(c, "OnPhotonSerializeView", new object[] { s, new PhotonMessageInfo() }, false); }

		[Fact]
		public void SyncScriptsWriteTheOwnersStateAndEaseRemoteCopiesTowardIt()
		{
			Host host = Extra();
			var names = new[] { "syncNetworkCharacter", "syncNetworkRigid", "syncNetworkRB" };
			// The last Photon.MonoBehaviour on each object is taken as its sync script; the copies
			// start at the origin.
			var owners = names.Select(n => G(n).GetComponents<Photon.MonoBehaviour>().Last()).ToArray();
			var copies = owners.Select(o => ((GameObject)Object.Instantiate(o.gameObject, Vector3.zero, Quaternion.identity)).GetComponents<Photon.MonoBehaviour>().Last()).ToArray();
			Vector3 p1 = new Vector3(-30f, 0f, -30f), p2 = new Vector3(-20f, 0f, -30f);
			PhotonNetwork.offlineMode = true;	// the master client: the scene's views are its own
			((NetworkRB)owners[2]).activate();
			// sent[k, i] holds what owner i wrote in round k: p1 in round 0 and p2 in round 1, its
			// first item the position.
			var sent = new PhotonStream[2, 3];
			for (int k = 0; k < 2; k++)
			{
				host.Wait(3.1f);	// NetworkRB sends every sendingTime
				for (int i = 0; i < 3; i++)
				{
					owners[i].transform.position = k == 0 ? p1 : p2;
					Serialize(owners[i], sent[k, i] = new PhotonStream(true, null));
					Assert.Equal(k == 0 ? p1 : p2, (Vector3)sent[k, i].ToArray()[0]);
				}
			}
			foreach (var o in owners) o.gameObject.SetActive(false);	// they live on the other client
			PhotonNetwork.offlineMode = false;
			for (int i = 0; i < 3; i++) Serialize(copies[i], new PhotonStream(false, sent[0, i].ToArray()));
			Assert.All(copies, c => Assert.Equal(p1, c.transform.position));	// the first state snaps
			// After the second state, one step must leave each copy strictly between x -29.99 and
			// -20.01, eased rather than snapped, and 3.2 seconds must bring it within 0.05 of -20.
			host.Wait(3.1f);
			for (int i = 0; i < 3; i++) Serialize(copies[i], new PhotonStream(false, sent[1, i].ToArray()));
			host.Step();
			Assert.All(copies, c => Assert.InRange(c.transform.position.x, p1.x + 0.01f, p2.x - 0.01f));
			host.Wait(3.2f);
			Assert.All(copies, c => Assert.InRange(c.transform.position.x, p2.x - 0.05f, p2.x + 0.05f));
			// a reading copy takes every update, even one that comes sooner than sendingTime after the last
			Serialize(copies[2], new PhotonStream(false, sent[0, 2].ToArray()));
			host.Wait(1f);
			Serialize(copies[2], new PhotonStream(false, sent[1, 2].ToArray()));
			host.Wait(1.1f);
			Assert.InRange(copies[2].transform.position.x, p2.x - 0.05f, p2.x + 0.05f);
			Play.NoErrors();
		}

		[Fact]
		public void NetworkManagerLoopsEveryPeriodAndTheSingletonsGiveOneInstance()
		{
			Host host = Play.Start("extra");
			// Set before the first step; with a one-second period, 2.5 seconds must log the loop
			// exactly twice.
			C<NetworkManager>("NetworkManager").time_shipCruisers = 1f;
			host.Wait(2.5f);
			Assert.Equal(2, Engine.Lines.Count(l => l == "INUMERATOR sync_network_shipCruiser"));

			// Each singleton's instance must be the component on its own scene object.
			Assert.Same(C<NetManager>("NetManager"), NetManager.instance);
			Assert.Same(C<Utilities>("AManager"), Utilities.instance);
			Assert.Same(C<SalvageMan>("SalvageMan"), SalvageMan.instance);
			Assert.Same(C<globs>("globs"), globs.instance);
			Assert.True(Printed("hello") && Printed("test"));
			// The destroy takes effect at the end of the step; asking for NetManager.instance
			// afterwards must make one, return it again and leave only one in the scene.
			Object.Destroy(G("NetManager"));
			host.Step();
			NetManager made = NetManager.instance;	// none left: one is made, once
			Assert.Same(made, NetManager.instance);
			Assert.Single(Object.FindObjectsOfType<NetManager>());
			Play.NoErrors();
		}

		[Fact]
		public void TheOldMissileHomesOntoItsTargetAndHitsThroughTheDamageAndExplosionManagers()
		{
			Host host = Extra();
			missileScript m = C<missileScript>("oldMissile");
			m.missileType = "shipMissile";
			m.missileModel = "torpedo2";
			// Launched from its own spot at a yaw of 40; within a second it must face
			// missileTarget within 5 degrees, and within ten seconds it must hit, log the hit and
			// spawn the fire explosion.
			m.activate(0, "patrolSub", m.transform.position, Quaternion.Euler(0f, 40f, 0f), 0f, Vector3.zero);
			host.Wait(1f);
			Assert.InRange(Vector3.Angle(m.transform.forward, G("missileTarget").transform.position - m.transform.position), 0f, 5f);
			for (int i = 0; i < 20 && m.gameObject.activeSelf; i++) host.Wait(0.5f);
			Assert.False(m.gameObject.activeSelf);
			Assert.True(Printed("DamageMan.missilehit from patrolSub ID 0 hit target missileTarget with missiletype=shipMissile"));
			Assert.NotNull(G("torpedoXaboveWaterFire(Clone)"));

			GameObject water = new GameObject("waterVolume") { tag = "water" };	// water in its path explodes it there
			water.transform.position = new Vector3(0f, 0f, 40f);
			BoxCollider box = water.AddComponent<BoxCollider>();
			// A 2-deep trigger at z 40 spans z 39 to 41; the missile starts at z 20 facing +z, so
			// the explosion must land from z 37 to 41, and only the first flight's hit is logged.
			box.size = new Vector3(20f, 10f, 2f);
			box.isTrigger = true;
			m.gameObject.SetActive(true);
			m.activate(0, "patrolSub", new Vector3(0f, 0f, 20f), Quaternion.identity, 0f, Vector3.zero);
			host.Wait(3f);
			Assert.False(m.gameObject.activeSelf);
			Assert.InRange(G("torpedoXaboveWater(Clone)").transform.position.z, 37f, 41f);
			Assert.Single(Engine.Lines, l => l.StartsWith("DamageMan.missilehit from patrolSub"));
			Play.NoErrors();
		}

		[Fact]
		public void ACruisersShellPlaysWithItsSoundHitsTheSubThroughItsParticlesAndGoesBackToThePool()
		{
			Host host = Round();
			PlayerManager pm = PlayerManager.instance;
			int health = pm.health;
			Place(G("Cruiser1").transform.position + new Vector3(0f, 0f, 50f), Vector3.zero);	// in its guns' range
			// Up to 600 frames for the cruiser to hit; the damage must arrive through a logged
			// particle collision.
			for (int i = 0; i < 600 && pm.health == health; i++) host.Step();
			Assert.True(pm.health < health);
			Assert.True(Printed("particles particle collide with " + Sub.name));
			// The spent shell is found inactive in the scene list, so it can be watched as the
			// pool hands it out again.
			GameObject spent = Engine.SceneObjects.First(g => g.name == "cannonShell(Clone)" && !g.activeSelf);	// back in the pool
			GameObject blast = G("torpedoXaboveWaterFire(Clone)");
			Place(new Vector3(-600f, 0f, 400f), Vector3.zero);	// out of range
			host.Step();
			Assert.True(blast.GetComponentInChildren<ParticleSystem>().isPlaying && Playing("torpedoExplode"));
			// 3.1 seconds later the blast, whose particles and sound were playing, is inactive
			// again.
			host.Wait(3.1f);
			Assert.False(blast.activeSelf);	// its life over, back in the pool too
			Place(G("Cruiser1").transform.position + new Vector3(0f, 0f, 50f), Vector3.zero);
			// Back in range, up to 600 frames until the spent shell is reused, then one more step
			// so it has started.
			for (int i = 0; i < 600 && !spent.activeSelf; i++) host.Step();
			host.Step();
			// the next shot reuses it and plays again
			Assert.True(spent.GetComponentInChildren<ParticleSystem>().isPlaying && Playing("shipCruiserCannon"));
			Play.NoErrors();
		}

		[Fact]
		public void ExplosionManagerSpawnsItsEffectsAndPushesTheLocalPlayerNearABlast()
		{
			Host host = Extra();
			ExplosionManager xm = C<ExplosionManager>("ExplosionManager");
			GameObject player = G("localPlayer");
			Rigidbody rb = player.GetComponent<Rigidbody>();
			xm.makeExplosion("torpedoXaboveWater", G("terrain"), new Vector3(0f, -8f, 100f), Quaternion.identity);
			// Asked for at a height of -8, the above-water blast is placed at -0.5.
			Assert.Equal(-0.5f, G("torpedoXaboveWater(Clone)").transform.position.y);
			xm.makeExplosion("torpedoXbelowWaterTerrain", G("terrain"), player.transform.position + new Vector3(0f, -10f, 0f), Quaternion.identity);
			Assert.True(G("torpedoXbelowWaterTerrain(Clone)").GetComponentInChildren<ParticleSystem>().isPlaying);
			// a blast 200 away pushes nothing and leaves the pending push as it was
			xm.makeExplosion("torpedoXaboveWaterTerrain", G("terrain"), player.transform.position + new Vector3(0f, 0f, 200f), Quaternion.identity);
			host.Wait(0.15f);
			Assert.Equal(Vector3.zero, rb.velocity);	// the push comes dist / 50 = 0.2 s later
			// Another 0.1 second passes the 0.2 second mark, and the player's velocity along z
			// must then be below -1.
			host.Wait(0.1f);
			Assert.True(rb.velocity.z < -1f);
			Play.NoErrors();
		}

		[Fact]
		public void AHomingTorpedoTurnsAndClimbsTowardAShipAboveItAndWaterInItsPathExplodesIt()
		{
			Host host = Round();
			// All ships stop shooting, and destroyer1 is stopped 100 east, 20 north and 15 above
			// the sub's spot at (300, -15, 300), before the left tube fires one torpedo.
			foreach (networkShip s in Object.FindObjectsOfType<networkShip>()) s.shootEnabled = false;
			networkShip ship = C<networkShip>("destroyer1");
			ship.speed = 0f;
			ship.transform.position = new Vector3(400f, 0f, 320f);	// east of the sub and above it
			Place(new Vector3(300f, -15f, 300f), Vector3.zero);
			host.Tap("hudbtnFireLeft");
			NetworkMissile torpedo = Object.FindObjectsOfType<NetworkMissile>().Single(m => m.isActive);
			host.Wait(4f);
			Assert.InRange(torpedo.transform.eulerAngles.y, 85f, 95f);	// turned east, toward it
			Assert.InRange(torpedo.transform.position.y, -14f, 0f);	// climbed from -15 toward it

			GameObject water = new GameObject("waterVolume") { tag = "water" };	// water ahead explodes it there
			// A trigger 2 thick along x, 10 ahead of the torpedo; within 1.5 seconds it must stop,
			// and the explosion must sit between the water's near face and its centre.
			water.transform.position = torpedo.transform.position + new Vector3(10f, 0f, 0f);
			BoxCollider box = water.AddComponent<BoxCollider>();
			box.size = new Vector3(2f, 20f, 20f);
			box.isTrigger = true;
			host.Wait(1.5f);
			Assert.False(torpedo.isActive);
			Assert.InRange(torpedo.transform.position.y, 1000f, 2000f);	// parked for the pool
			Assert.InRange(G("torpedoXaboveWater(Clone)").transform.position.x, water.transform.position.x - 2f, water.transform.position.x);
			Play.NoErrors();
		}
	}
}
