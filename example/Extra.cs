// Scene "extra": the components that neither scene holds, each on its own placeholder: the prototype steering of
// move7 on the "localPlayer" with its pads and one HUD button, the path followers and older movers, the floaters,
// the follow and orbit cameras, the mesh and radar visuals, the older network and singleton scripts, and the older
// explosion and missile managers with what they fire at.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		static void Extra()
		{
			// Menu and Round also begin by setting viewId back to 0, so each scene builder starts
			// from the same value whichever scene was built before.
			viewId = 0;
			Singleton<aa>("aa");
			Weapons();
			// shakeCamera declares no members, so on this camera it adds a component that can be
			// found but no behaviour. Round's main camera carries it too.
			GameObject cam = Make("Main Camera", null, "MainCamera", -1, typeof(Camera), typeof(shakeCamera));
			cam.transform.position = V(0f, 10f, -40f);
			GameObject water = Prop("water", null, V(0f, -0.05f, 0f));
			// Layer 4 is Unity's built-in Water layer. The collider is a trigger, so bodies pass
			// through the 400 by 400 water slab instead of resting on it.
			water.layer = 4;
			Box(water, 400f, 0.1f, 400f).isTrigger = true;
			GameObject terrain = Prop("terrain", null, V(0f, -30f, 0f));
			// Layer 8 is the same layer Round gives its terrain.
			terrain.layer = 8;
			Box(terrain, 400f, 10f, 400f);

			// the player that move7 steers, with its pads, and the orbit and follow cameras
			Transform hud = HudRig(out Camera hc);
			GameObject player = Prop("localPlayer", null, V(0f, 0f, 0f), typeof(CharacterController));
			// Layer 13 is one of the two bits in the periscope mask that Round hands GameManager,
			// (1 << 13) | (1 << 14).
			player.tag = "Player"; player.layer = 13;
			Body(player, 1000f);
			move7 mv = player.AddComponent<move7>();
			mv.cameraHud = hc;
			// Each pad sits at z 0.9, 0.1 nearer than its outline at z 1. The left and right pairs
			// mirror each other at x -4 and 4, the same layout Round builds under its steering
			// object.
			mv.steerLeftOutline = Prop("steerLeftOutline", hud, V(-4f, -3f, 1f)); mv.steerLeftPad = Prop("steerLeftPad", hud, V(-4f, -3f, 0.9f));
			mv.steerRightOutline = Prop("steerRightOutline", hud, V(4f, -3f, 1f)); mv.steerRightPad = Prop("steerRightPad", hud, V(4f, -3f, 0.9f));
			// Host.Tap looks HUD objects up by name, so the command `tap hudbtnModal` reaches this
			// button.
			Button("hudbtnModal", hud);
			MoveCamera orbit = Singleton<MoveCamera>("cameraOrbit");
			// Because cam is this MoveCamera's camera, Host.Show lists the main camera's position
			// and heading along with the movers.
			orbit.camera = cam; orbit.target = player; orbit.speed = 30f;
			SmoothFollow2 follow = Make("followCamera", null, null, -1, typeof(Camera)).AddComponent<SmoothFollow2>();
			// Its Camera is switched off, so only the main camera renders. The SmoothFollow2 still
			// targets the player and is in Host's mover list, so Show reports where it is.
			follow.GetComponent<Camera>().enabled = false;
			follow.target = player.transform;

			// older explosions and missiles
			ExplosionManager xm = Singleton<ExplosionManager>("ExplosionManager");
			xm.waterSplashExplosion = T["waterSplashExplosion"]; xm.torpedoXaboveWater = T["torpedoXaboveWater"];
			xm.torpedoXaboveWaterTerrain = T["torpedoXaboveWaterTerrain"]; xm.torpedoXbelowWaterTerrain = T["torpedoXbelowWaterTerrain"];
			xm.torpedoXaboveWaterIce = T["torpedoXaboveWaterIce"]; xm.torpedoXbelowWaterIce = T["torpedoXbelowWaterIce"];
			xm.torpedoXaboveWaterFire = T["torpedoXaboveWaterFire"]; xm.shipFireMedium = T["shipFireMedium"]; xm.shipCruiserCannon = T["shipCruiserCannon"];
			GameObject target = Prop("missileTarget", null, V(0f, 0f, 80f));
			// Layer 14 is also the layer Round puts its enemy ships on.
			target.layer = 14;
			Box(target, 4f, 4f, 10f);
			GameObject missile = Prop("oldMissile", null, V(0f, 0f, 20f));
			Body(missile);
			Box(missile, 0.4f, 0.4f, 1.2f);
			// The missile starts at z 20, so it has 60 units to cover to the target box at z 80.
			missile.AddComponent<missileScript>().target = target;
			Prop("homer", null, V(0f, 5f, 60f)).AddComponent<homer>();
			GameObject bounce = Make("testmissileParent");
			bounce.transform.position = V(30f, 0f, 30f);
			Prop("testmissile", bounce.transform, Vector3.zero, typeof(testmissile));
			GameObject homing = Prop("homingTorpedo", null, V(-20f, -2f, 0f));
			Body(homing);
			// At y -2 this torpedo starts below the water object at y -0.05. It homes on the same
			// target box as the old missile.
			homing.AddComponent<torpedoHoming>().target = target.transform;

			// movers
			patrolSub ps = Prop("patrolSub", null, V(60f, -5f, 60f)).AddComponent<patrolSub>();
			Body(ps.gameObject, 800f, false, true);
			Box(ps.gameObject, 1.6f, 1.2f, 8f);
			ps.patrolSubDestroyed = T["patrolSubDestroyed"];
			ps.roamSpeed = 0.1f; ps.roamRotateSpeed = 0.5f; ps.chaseSpeed = 0.2f; ps.chaseRotateSpeed = 1f;
			ps.timeCheckOb = 0.5f; ps.timeAvoid = 2f; ps.timeCoolDown = 2f; ps.torpedoForce = 5000f;
			GameObject ring = Make("patrolRing");
			ring.transform.position = V(-60f, 0f, 60f);
			ring.transform.localScale = V(40f, 1f, 60f);
			EllipticalPath ep = Prop("ellipseBoat", null, V(-40f, 0f, 60f)).AddComponent<EllipticalPath>();
			// The boat starts at x -40. That is 20 from the ring's centre at x -60, which is half
			// the ring's x scale of 40.
			ep.center = ring.transform; ep.patrolSpeed = 0.3f;
			GameObject shipMid = Make("shipCentre");
			shipMid.transform.position = V(0f, 0f, -80f);
			GameObject ship = Prop("patrolShip", null, V(40f, 0f, -80f));
			Body(ship, 5000f, false, true);
			Box(ship, 6f, 4f, 30f);
			shipMovement sh = ship.AddComponent<shipMovement>();
			sh.center = shipMid.transform; sh.speed = 5f;
			// Host.Show reads sm.gunBow.eulerAngles for every shipMovement it lists, so this gun
			// has to be set before a show command runs.
			sh.gunBow = Prop("gunBow", ship.transform, V(0f, 3f, 10f)).transform;
			GameObject cargo = Prop("cargoShip", null, V(-80f, 0f, -80f));
			Body(cargo, 5000f, false, true);
			Box(cargo, 8f, 6f, 40f);
			ship_Cargo sc = cargo.AddComponent<ship_Cargo>();
			GameObject cargoMid = Make("cargoCentre");
			cargoMid.transform.position = V(-80f, 0f, -150f);
			// The cargo ship sits at (-80, 0, -80), with its centre 70 further along -z at (-80,
			// 0, -150). Host.Show prints its state and health next to its position.
			sc.center = cargoMid.transform; sc.speed = 2f; sc.isMoving = true;
			sc.model = Prop("cargoModel", cargo.transform, Vector3.zero);
			sc.destroyedTexture = new Texture { name = "cargoDestroyed" };
			Prop("cargoLight", cargo.transform, V(0f, 6f, 0f), typeof(Light));
			Src(Make("cargoAudio", cargo.transform), "cargoEngine", 3f, true);
			GameObject placeRing = Make("placeRing");
			placeRing.transform.position = V(0f, 0f, 120f);
			placeRing.transform.localScale = V(50f, 1f, 50f);
			Prop("placedBuoy", null, V(0f, 0f, 120f)).AddComponent<placeObject>().ring = placeRing.transform;
			GameObject spawnBox = Make("crateSpawnBox");
			spawnBox.transform.position = V(-120f, 0f, 0f);
			spawnBox.transform.localScale = V(30f, 2f, 30f);
			GameObject crate = Prop("spawnedCrate", null, Vector3.zero);
			// Layer 19 matches the layer Round gives its salvage crates.
			crate.layer = 19;
			Box(crate, 3f, 3f, 3f);
			crate.AddComponent<crateSpawn>().spawnBoxTransform = spawnBox.transform;

			// floaters
			GameObject buoyant = Prop("buoyantCrate", null, V(20f, 0f, 0f));
			Body(buoyant, 500f, true);
			Box(buoyant, 2f, 2f, 2f);
			buoyant.AddComponent<Buoyancy>();
			GameObject floater = Prop("floaterBuoy", null, V(25f, -1f, 0f));
			Body(floater, 1f, true);
			Floater fl = floater.AddComponent<Floater>();
			fl.floatHeight = 2f; fl.bounceDamp = 0.05f;
			foreach (string n in new[] { "floaterRaft", "floaterRaycast" })
			{
				GameObject raft = Prop(n, null, V(n == "floaterRaft" ? 30f : 35f, -0.5f, 0f));
				Body(raft, 1f, true);
				var points = new Transform[4];
				for (int i = 0; i < 4; i++)
				{
					points[i] = Make("bPoint" + (i + 1), raft.transform).transform;
					// The four points are the corners of a 2 by 2 square around the raft's centre:
					// i 0 gives (-1, 0, -1), 1 gives (1, 0, -1), 2 gives (-1, 0, 1) and 3 gives
					// (1, 0, 1).
					points[i].localPosition = V(i % 2 == 0 ? -1f : 1f, 0f, i < 2 ? -1f : 1f);
				}
				// Both rafts get the same corner layout. Only the raft named floaterRaft takes
				// floater_multipoint, and the other takes floater_raycast.
				if (n == "floaterRaft") raft.AddComponent<floater_multipoint>().bPoints = points;
				else raft.AddComponent<floater_raycast>().bPoints = points;
			}

			// visuals
			MeshUV_CS tile = Meshed("atlasTile", null, V(0f, 5f, 0f), typeof(MeshUV_CS)).GetComponent<MeshUV_CS>();
			tile.atlasXCol = 3; tile.atlasYRow = 2;
			Meshed("radarTile", null, V(2f, 5f, 0f), typeof(radarUV));
			Meshed("insideOut", null, V(4f, 5f, 0f), typeof(ReverseNormals));
			GameObject anim = Prop("animatedBuoy", null, V(6f, 5f, 0f));
			var clip = new AnimationClip { name = "bob" };
			// The clip is empty and named bob. It is added to the Animation under that name and
			// also handed to AnimateOne, so both hold the same clip.
			anim.AddComponent<Animation>().AddClip(clip, clip.name);
			anim.AddComponent<AnimateOne>().someAnimation = clip;
			Prop("radarBlip", null, V(8f, 5f, 0f), typeof(radarScript));
			GameObject blip = Prop("radarBlipFade", null, V(100f, 0f, 0f));
			Box(blip, 2f, 2f, 2f).isTrigger = true;
			blip.AddComponent<faderadar>().isActive = true;
			GameObject sweep = Prop("radarCenter", null, V(100f, 0f, 20f));
			Body(sweep, 1f, false, true);
			Box(sweep, 2f, 2f, 2f).isTrigger = true;

			// older network, salvage and singleton scripts
			View(Make("NetworkManager")).gameObject.AddComponent<NetworkManager>();
			networkMan nman = View(Make("networkMan")).gameObject.AddComponent<networkMan>();
			nman.msgtext = Text("networkManText", null);
			GameObject np = Prop("networkParent", null, V(0f, 0f, -20f));
			Body(np, 10f, false, true);
			View(np);
			np.AddComponent<networkParent>().msgtext = Text("networkParentText", np.transform);
			Singleton<NetManager>("NetManager");
			Singleton<SalvageMan>("SalvageMan");
			Singleton<globs>("globs");
			// All three sync objects start at the same point, (-30, 0, -30), one object for each
			// network script.
			foreach (System.Type t in new[] { typeof(NetworkCharacter), typeof(NetworkRB), typeof(NetworkRigid) })
			{
				GameObject go = Prop("sync" + t.Name, null, V(-30f, 0f, -30f));
				Body(go, 10f, false, true);
				View(go);
				go.AddComponent(t);
				// Only the pass with t as NetworkRB finds that component, so only that object gets
				// the patrol ship's centre as its center.
				if (go.GetComponent<NetworkRB>() != null) go.GetComponent<NetworkRB>().center = shipMid.transform;
			}
			Singleton<timeSinceStart>("timeSinceStart");
			Singleton<salvageScript>("salvageItem");
			Prop("deadSub", null, V(-10f, -5f, 40f), typeof(deadSubScript));
		}
	}
}
