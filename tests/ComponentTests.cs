// The reusable components: the floaters, the follow and orbit cameras, the movers and the radar tile, each as the example's scenes hold it
// (the round's scene for the sub's stabilizer and the round's camera, else "extra").
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test opens a scene with Play.Start, drives it by frames and seconds through the
	/// returned Host, reads objects by their scene names and ends with Play.NoErrors; a test that
	/// restarts the scene reassigns host and looks its objects up again.
	/// </summary>
	public class ComponentTests
	{
		/// <summary>
		/// GameObject.Find returns null when no active object has the name, so T on a missing or
		/// inactive object throws a NullReferenceException rather than failing an assertion.
		/// </summary>
		static GameObject G(string name) { return GameObject.Find(name); }
		static Transform T(string name) { return G(name).transform; }
		/// <summary>
		/// Reads a non-public instance field by reflection; GetField returns null for a name it
		/// cannot find, including a private field declared on a base class, and GetValue then
		/// throws.
		/// </summary>
		static object Private(object o, string field) { return o.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o); }
		/// <summary>
		/// Vector3 is a struct, so zeroing y changes only the local copies; for (3, 5, 4) and (0,
		/// -2, 0) the result is 5, the distance in the horizontal plane.
		/// </summary>
		static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return Vector3.Distance(a, b); }
		/// <summary>
		/// Angle in degrees, from 0 to 180, between where t faces and the direction from t to the
		/// point; the tests treat under 1 as looking at it.
		/// </summary>
		static float Off(Transform t, Vector3 at) { return Vector3.Angle(t.forward, at - t.position); }
		/// <summary>
		/// A 4 by 4 by 4 box collider centred on the point, with no Rigidbody, so it stands still
		/// as an obstacle.
		/// </summary>
		static void Wall(Vector3 at) { GameObject w = new GameObject("wall"); w.transform.position = at; w.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f); }

		// ---- floating ----

		[Fact]
		public void BuoyancyWeldsItsVoxelsKeepsACrateAfloatAndItsAdjustersClamp()
		{
			Host host = Play.Start("extra");
			Buoyancy b = G("buoyantCrate").GetComponent<Buoyancy>();
			// Set before the first step, so the voxels counted after that step are built with
			// three slices per axis.
			b.slicesPerAxis = 3;
			host.Step();
			Assert.Equal(16, ((System.Collections.IList)Private(b, "voxels")).Count);
			// Drops the crate from 4 units up at x 20; after 5 seconds it must rest near the
			// surface, with its height in -0.6 to 0.1 and its vertical speed within 0.3 either
			// way.
			T("buoyantCrate").position = new Vector3(20f, 4f, 0f);
			host.Wait(5f);
			Assert.InRange(T("buoyantCrate").position.y, -0.6f, 0.1f);
			Assert.InRange(b.GetComponent<Rigidbody>().velocity.y, -0.3f, 0.3f);

			// Each adjuster is given a step far wider than its range, so the value lands on a
			// bound: density 520 to 1000, DAMPFER 0.1 to 0.9, WATER_DENSITY 500 to 1000.
			b.subDensityMinus(1000f); Assert.Equal(520f, b.density);
			b.subDensityPlus(1000f); Assert.Equal(1000f, b.density);
			b.dampPlus(1f); Assert.Equal(0.9f, Private(b, "DAMPFER"));
			b.dampMinus(1f); Assert.Equal(0.1f, Private(b, "DAMPFER"));
			b.waterDensityPlus(1000f); Assert.Equal(1000f, Private(b, "WATER_DENSITY"));
			b.waterDensityMinus(1000f); Assert.Equal(500f, Private(b, "WATER_DENSITY"));
			// Density is now 1000 against water of 500, so the crate must sink below -0.8 within 2
			// seconds.
			host.Wait(2f);
			Assert.True(T("buoyantCrate").position.y < -0.8f, "a crate denser than the water sinks");

			GameObject small = new GameObject("smallHull");	// a concave mesh body at a quarter scale: all 8 points lie inside
			small.transform.position = new Vector3(40f, 0f, 0f);
			small.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
			// Two vertices and no triangles, so the mesh only gives bounds from -1 to 1 on each
			// axis.
			small.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { -Vector3.one, Vector3.one } };
			small.AddComponent<Rigidbody>(); small.AddComponent<MeshCollider>();
			Buoyancy hull = small.AddComponent<Buoyancy>();
			// Set before the step that builds the voxels, which must then number 8.
			hull.isConcave = true;
			host.Step();
			Assert.Equal(8, ((System.Collections.IList)Private(hull, "voxels")).Count);
			Play.NoErrors();
		}

		[Fact]
		public void FloatersHoldTheirBodiesAtTheWaterAndTheRaycastOneFindsLoweredWater()
		{
			Host host = Play.Start("extra");
			// The water is lowered to -1.05 and given 3 seconds, so the bodies have settled before
			// they are measured.
			T("water").position = new Vector3(0f, -1.05f, 0f);
			host.Wait(3f);
			string[] names = { "floaterBuoy", "floaterRaft", "floaterRaycast" };
			var mean = new float[3];
			// Each of the 120 samples is divided by 120 as it is added, so mean holds averages
			// that smooth out the bobbing: the buoy and raft must stay within 0.5 and 0.2 of 0,
			// and the raycast floater must sit between -1.2 and -0.8, near the lowered water.
			for (int f = 0; f < 120; f++)
			{
				host.Step();
				for (int i = 0; i < 3; i++) mean[i] += T(names[i]).position.y / 120f;
			}
			Assert.InRange(mean[0], -0.5f, 0.5f);
			Assert.InRange(mean[1], -0.2f, 0.2f);
			Assert.InRange(mean[2], -1.2f, -0.8f);

			GameObject bare = new GameObject("bareRaft");	// a first buoyancy point left empty becomes the body itself
			bare.AddComponent<Rigidbody>();
			// An array of one null slot, for both floaters; after one step each must have put the
			// body's own transform there.
			floater_multipoint fm = bare.AddComponent<floater_multipoint>(); fm.bPoints = new Transform[1];
			floater_raycast fr = bare.AddComponent<floater_raycast>(); fr.bPoints = new Transform[1];
			host.Step();
			Assert.Same(bare.transform, fm.bPoints[0]);
			Assert.Same(bare.transform, fr.bPoints[0]);
			Play.NoErrors();
		}

		[Fact]
		public void ShipStabilizerRightsTheRoundsTiltedSub()
		{
			// The round's scene; the 6-second wait lets the player's sub appear before
			// PlayerManager.instance.player is read.
			Host host = Play.Start("terrain2");
			host.Wait(6f);
			Transform sub = PlayerManager.instance.player.transform;
			// Rolls the sub 40 degrees about z and keeps its heading; 8 seconds later its tilt
			// from upright must be between 5 and 36 degrees, below the 40 it started at.
			sub.rotation = Quaternion.Euler(0f, sub.eulerAngles.y, 40f);
			host.Wait(8f);
			Assert.InRange(Vector3.Angle(sub.up, Vector3.up), 5f, 36f);
			Play.NoErrors();
		}

		// ---- cameras ----

		[Fact]
		public void RoundCameraFollowsTheSteeredSubAtItsDistanceAndHeight()
		{
			Host host = Play.Start("terrain2");
			host.Wait(6f);
			Transform sub = PlayerManager.instance.player.transform, cam = Camera.main.transform;
			// Full forward and full right turn for 2 seconds, then forward only for 4, so the sub
			// has turned and the camera has had time to settle behind it.
			host.Do("axis Vertical 1"); host.Do("axis Horizontal 1");
			host.Wait(2f);
			host.Do("axis Horizontal 0");
			host.Wait(4f);
			Assert.True(sub.eulerAngles.y > 30f, "the sub turned");
			// The camera must stay 7 units behind in the plane, within 0.3, look at the sub within
			// 1 degree and keep its heading within 10; the Equal with precision 1 compares heights
			// after rounding to one decimal place, here the sub's height plus 1.
			Assert.InRange(Flat(cam.position, sub.position), 6.7f, 7.3f);
			Assert.Equal(sub.position.y + 1f, cam.position.y, 1);
			Assert.True(Off(cam, sub.position) < 1f);
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(cam.eulerAngles.y, sub.eulerAngles.y)) < 10f);
			Play.NoErrors();
		}

		[Fact]
		public void FollowCameraTrailsThePlayerAndTheOrbitCameraTurnsAndClosesInWithTheArrows()
		{
			Host host = Play.Start("extra");
			host.Step();
			Transform player = T("localPlayer"), follow = T("followCamera"), orbit = T("Main Camera");
			// The tap opens the pads, as the Move7 test shows, so the left-side drag from y 200 to
			// 300 that follows moves the player.
			host.Tap("hudbtnModal");
			host.Do("mouse 200 200 down"); host.Do("mouse 200 300 drag");
			host.Wait(2f);
			host.Do("mouse 200 300 up");
			host.Wait(2f);
			Assert.True(player.position.z > 5f, "the player moved");
			// The follow camera must sit within 0.05 of the point 3 up and 3 behind the player in
			// the player's own frame, and face the player.
			Assert.True(Vector3.Distance(follow.position, player.TransformPoint(0f, 3f, -3f)) < 0.05f);
			Assert.True(Off(follow, player.position) < 1f);

			// The orbit camera's distance from the origin; holding left for a second must keep it
			// to two decimals.
			float far = orbit.position.magnitude;
			host.Do("keydown left"); host.Wait(1f); host.Do("keyup left");
			Assert.Equal(far, orbit.position.magnitude, 2);
			// Atan2(x, z) is the camera's bearing about the origin measured from +z;
			// Mathf.DeltaAngle(180, -150) is 30, so a camera at bearing -150 or 210 passes,
			// compared after rounding to whole degrees.
			Assert.Equal(30f, Mathf.DeltaAngle(180f, Mathf.Atan2(orbit.position.x, orbit.position.z) * Mathf.Rad2Deg), 0);
			Assert.True(Off(orbit, Vector3.zero) < 1f);
			// Holding up for a second must bring the camera 3 units closer, at one decimal.
			host.Do("keydown up"); host.Wait(1f); host.Do("keyup up");
			Assert.Equal(far - 3f, orbit.position.magnitude, 1);
			// The text returned by the "show" command must carry the on-screen help label.
			Assert.Contains("gui Label \"Use the arrow keys to move the camera\"", host.Do("show"));
			Play.NoErrors();
		}

		// ---- movers ----

		[Fact]
		public void PatrolSubAvoidsChasesAndAttacksThePlayerThenDiesIntoItsWreck()
		{
			Host host = Play.Start("extra");
			host.Wait(1f);
			Transform sub = T("patrolSub"), rock = T("spawnedCrate"), player = T("localPlayer");
			// A crate 12 units ahead serves as the obstacle; after 1.5 seconds the sub must face
			// more than 30 degrees away from it.
			rock.position = sub.position + sub.forward * 12f;
			host.Wait(1.5f);
			Assert.True(Off(sub, rock.position) > 30f, "the sub turned away from the obstacle");

			// With the player 25 units ahead, the gap must shrink by more than 5 in 2.5 seconds,
			// then fall under 5, and the sub must then move less than 0.1 in half a second.
			player.position = sub.position + sub.forward * 25f;
			float d = Vector3.Distance(sub.position, player.position);
			host.Wait(2.5f);
			Assert.True(Vector3.Distance(sub.position, player.position) < d - 5f, "the sub chases the player");
			host.Wait(2.5f);
			Vector3 at = sub.position;
			Assert.True(Vector3.Distance(at, player.position) < 5f);
			host.Wait(0.5f);
			Assert.True(Vector3.Distance(sub.position, at) < 0.1f, "it stops to attack");

			// After the hit the sub must still exist at 2.5 seconds and be gone by 3.5, its wreck
			// spawned within 0.5 of where it stopped.
			sub.GetComponent<patrolSub>().reduceHealth(100);
			host.Wait(2.5f);
			Assert.NotNull(G("patrolSub"));
			host.Wait(1f);
			Assert.Null(G("patrolSub"));
			Assert.True(Vector3.Distance(T("patrolSubDestroyed(Clone)").position, at) < 0.5f);
			Play.NoErrors();

			// far from the origin it heads for a point ahead of itself, and with the way ahead and its left blocked it turns to
			// its open right
			host = Play.Start("extra");
			sub = T("patrolSub");
			sub.position = new Vector3(1000f, -5f, 1000f);
			host.Step();
			// targetPos is read privately; from (1000, -5, 1000) the target must lie within 450 in
			// the plane.
			Assert.True(Flat((Vector3)Private(sub.GetComponent<patrolSub>(), "targetPos"), sub.position) < 450f, "the target lies near the sub");
			host.Wait(1f);
			// The sub's right is saved before the walls go up, because the sub's own axes change
			// as it turns; a dot product above 0.3 with the saved vector means it has turned to
			// that side.
			Vector3 right = sub.right;
			Wall(sub.position + sub.forward * 12f); Wall(sub.position - right * 8f);
			host.Wait(1.5f);
			Assert.True(Vector3.Dot(sub.forward, right) > 0.3f, "it turns to its open right");

			// with both sides blocked it turns to the more open one, its left
			host = Play.Start("extra");
			host.Wait(1f);
			sub = T("patrolSub");
			right = sub.right;
			// Walls 12 ahead, 14 to the left and 6 to the right; a dot product below -0.3 with the
			// saved right means it has turned left.
			Wall(sub.position + sub.forward * 12f); Wall(sub.position - right * 14f); Wall(sub.position + right * 6f);
			host.Wait(1.5f);
			Assert.True(Vector3.Dot(sub.forward, right) < -0.3f, "it turns to its more open left");

			// a chased player that is destroyed leaves it roaming
			host = Play.Start("extra");
			host.Wait(1f);
			sub = T("patrolSub");
			T("localPlayer").position = sub.position + sub.forward * 25f;
			host.Wait(1f);
			// The state field is a string; Object.Destroy takes effect at the end of the frame,
			// and the second read comes a second later.
			Assert.Equal("chase", Private(sub.GetComponent<patrolSub>(), "state"));
			Object.Destroy(G("localPlayer"));
			host.Wait(1f);
			Assert.Equal("roam", Private(sub.GetComponent<patrolSub>(), "state"));
			Play.NoErrors();
		}

		[Fact]
		public void EllipticalPathPatrolsItsEllipseAndTurnsToANearPlayer()
		{
			Host host = Play.Start("extra");
			host.Wait(10f);
			Transform boat = T("ellipseBoat");
			Vector3 p = boat.position - T("patrolRing").position;
			// x²/400 + z²/900 is 1 on an ellipse with half-axes 20 along x and 30 along z around
			// patrolRing; values from 0.85 to 1.1 are taken as on it.
			Assert.InRange(p.x * p.x / 400f + p.z * p.z / 900f, 0.85f, 1.1f);

			// A player about 32 units off; the exact Vector3 equality means the boat must not move
			// at all in the next 5 seconds, while turning to face the player within 5 degrees.
			T("localPlayer").position = boat.position + new Vector3(30f, 0f, 10f);
			Vector3 at = boat.position;
			host.Wait(5f);
			Assert.Equal(at, boat.position);
			Assert.True(Off(boat, T("localPlayer").position) < 5f);
			Play.NoErrors();
		}

		[Fact]
		public void OldMoversCircleBounceHomeAndPlaceTheirObjects()
		{
			Host host = Play.Start("extra");
			host.Step();
			Vector3 c = T("spawnedCrate").position;
			// The crate's box is x within 15 of -120, y within 1 of 0 and z within 15 of 0.
			Assert.True(Mathf.Abs(c.x + 120f) <= 15f && Mathf.Abs(c.y) <= 1f && Mathf.Abs(c.z) <= 15f, "crate in its box");
			Transform torpedo = T("homingTorpedo"), target = T("missileTarget"), bounce = T("testmissile");
			float minOff = 180f, maxOff = 0f, low = 5f, high = 0f;
			// Over 180 frames the torpedo's angle to its target and the test missile's lowest and
			// highest local heights are tracked, and the missile's local x must stay within 10
			// either way on every frame.
			for (int f = 0; f < 180; f++)
			{
				host.Step();
				minOff = Mathf.Min(minOff, Off(torpedo, target.position)); maxOff = Mathf.Max(maxOff, Off(torpedo, target.position));
				low = Mathf.Min(low, bounce.localPosition.y); high = Mathf.Max(high, bounce.localPosition.y);
				Assert.InRange(bounce.localPosition.x, -10f, 10f);
			}
			Assert.True(minOff < 2f && maxOff < 16f, "the homing torpedo swings onto its target");
			Assert.True(low >= 0f && low < 0.3f && high > 4.7f && high <= 5f, "the test missile bounces");
			Vector3 h = T("homer").position;
			// The homer's distance from the z axis must be 10 minus the elapsed time, so at 0.5
			// seconds it is 9.5, compared at one decimal.
			Assert.Equal(10f - Time.time, new Vector2(h.x, h.y).magnitude, 1);
			// The placed buoy must be 25 from its ring in the plane, at two decimals.
			Assert.Equal(25f, Flat(T("placedBuoy").position, T("placeRing").position), 2);
			host.Wait(9f);
			h = T("homer").position;
			Assert.Equal(0f, new Vector2(h.x, h.y).magnitude, 1);	// past ten seconds the radius stays at zero
			Play.NoErrors();
		}

		[Fact]
		public void Move7SteersWithThePadsOnlyWhileATapHasClosedTheModalScreens()
		{
			Host host = Play.Start("extra");
			host.Step();
			Transform player = T("localPlayer");
			// Before any tap the drag must leave the player exactly at the origin.
			host.Do("mouse 200 200 down"); host.Do("mouse 200 300 drag"); host.Wait(1f); host.Do("mouse 200 300 up");
			Assert.Equal(Vector3.zero, player.position);

			// The first tap lets a press at the left side show the pad and its outline; a
			// one-second drag down the screen moves the player 3 to 5 along z, and releasing
			// removes the pad.
			host.Tap("hudbtnModal");
			host.Do("mouse 200 200 down");
			Assert.True(G("steerLeftPad") != null && G("steerLeftOutline") != null, "the left pad shows");
			host.Do("mouse 200 300 drag"); host.Wait(1f);
			Assert.InRange(player.position.z, 3f, 5f);
			host.Do("mouse 200 300 up");
			Assert.Null(G("steerLeftPad"));
			// The same drag at x 800, the right side, raises the player 3 to 5 instead.
			host.Do("mouse 800 200 down"); host.Do("mouse 800 300 drag"); host.Wait(1f); host.Do("mouse 800 300 up");
			Assert.InRange(player.position.y, 3f, 5f);

			// A second tap turns the pads off again, so the same drag must leave the player
			// exactly where it was.
			host.Tap("hudbtnModal");
			Vector3 at = player.position;
			host.Do("mouse 200 200 down"); host.Do("mouse 200 300 drag"); host.Wait(1f); host.Do("mouse 200 300 up");
			Assert.Equal(at, player.position);
			Play.NoErrors();

			host = Play.Start("extra");	// on another platform (before move7's Start) the mouse steers as on windows
			Application.platform = RuntimePlatform.LinuxPlayer;
			host.Step();
			host.Tap("hudbtnModal");
			host.Do("mouse 200 200 down"); host.Do("mouse 200 300 drag"); host.Wait(1f); host.Do("mouse 200 300 up");
			Assert.InRange(T("localPlayer").position.z, 3f, 5f);
			Play.NoErrors();
		}

		[Fact]
		public void ShipCirclesAndTurnsItsBowGunToTheNearPlayer()
		{
			Host host = Play.Start("extra");
			host.Wait(2f);
			Transform ship = T("patrolShip"), gun = T("gunBow");
			// After 2 seconds the ship must be 40 from its centre in the plane, heading 10
			// degrees, with the bow gun pointing the same way.
			Assert.Equal(40f, Flat(ship.position, T("shipCentre").position), 2);
			Assert.Equal(10f, ship.eulerAngles.y, 0);
			Assert.Equal(ship.eulerAngles.y, gun.eulerAngles.y, 1);

			// The player is put at sea level 10 ahead of the gun and 15 to its right; within 1.1
			// seconds the gun's yaw must be within 10 degrees of Atan2(x, z), the bearing from +z
			// that matches Unity's yaw.
			Vector3 p = gun.position + ship.forward * 10f + ship.right * 15f;
			p.y = 0f;
			T("localPlayer").position = p;
			host.Wait(1.1f);
			Vector3 to = p - gun.position;
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(gun.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg)) < 10f);
			Play.NoErrors();
		}

		[Fact]
		public void CargoShipCirclesSlowsWhenHitAndSinksToExplodeOnTheTerrain()
		{
			Host host = Play.Start("extra");
			host.Wait(1f);
			ship_Cargo cargo = G("cargoShip").GetComponent<ship_Cargo>();
			// After a second the cargo ship must be 70 from its centre in the plane, heading 2
			// degrees.
			Assert.Equal(70f, Flat(cargo.transform.position, T("cargoCentre").position), 2);
			Assert.Equal(2f, cargo.transform.eulerAngles.y, 0);
			// A hit of 400 leaves it moving at speed 1.2; a further 600 puts it in the dying state
			// with its texture swapped to cargoDestroyed.
			cargo.takeHit(400);
			Assert.Equal(1.2f, cargo.speed, 3);
			Assert.Equal("moving", cargo.state);
			cargo.takeHit(600);
			Assert.Equal("dying", cargo.state);
			Assert.Equal("cargoDestroyed", cargo.model.GetComponent<Renderer>().material.mainTexture.name);
			// After 1 second it has sunk below -3 with its light still on; 1.5 seconds more bring
			// it to dead through a terrain collision that logs a line, removes the light and
			// engine sound and spawns the underwater explosion.
			host.Wait(1f);
			Assert.True(cargo.transform.position.y < -3f && G("cargoLight") != null, "it sinks, lights on");
			host.Wait(1.5f);
			Assert.Equal("dead", cargo.state);
			Assert.Contains("ship cargo in state dying collision with terrain", Engine.Lines);
			Assert.True(G("cargoLight") == null && G("cargoAudio") == null, "lights and engine off");
			Assert.NotNull(G("torpedoXbelowWaterTerrain(Clone)"));
			Play.NoErrors();
		}

		[Fact]
		public void CargoShipThatMissesTheTerrainExplodesOnceAfterTimeDead()
		{
			Host host = Play.Start("extra");
			host.Step();
			ship_Cargo cargo = G("cargoShip").GetComponent<ship_Cargo>();
			// timeDead is shortened before the fatal hit, so the 1.5-second wait covers it; the
			// log must show exactly one die() line.
			cargo.timeDead = 0.5f;
			cargo.takeHit(1000);
			host.Wait(1.5f);
			Assert.Equal("dead", cargo.state);
			Assert.Single(Engine.Lines, l => l == "shipcargo die()");
			Assert.Null(G("cargoLight"));
			Play.NoErrors();
		}

		// ---- visuals ----

		[Fact]
		public void RadarTileTakesEachNewCellFromItsMeshsOwnUVs()
		{
			Host host = Play.Start("extra");
			host.Step();
			radarUV tile = G("radarTile").GetComponent<radarUV>();
			tile.setUV(2, 1); tile.setUV(2, 1);	// column 2, row 1 of 2 x 2: the top-right cell, however often asked
			// Reading MeshFilter.mesh gives this filter its own mesh; uv[0] is the cell's low
			// corner and uv[2] its high one, the top-right quarter from (0.5, 0.5) to (1, 1).
			Vector2[] uv = tile.GetComponent<MeshFilter>().mesh.uv;
			Assert.Equal(new Vector2(0.5f, 0.5f), uv[0]);
			Assert.Equal(new Vector2(1f, 1f), uv[2]);
			Play.NoErrors();
		}
	}
}
