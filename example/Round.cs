// Scene "terrain2": a round. The managers (GameManager, PlayerManager, WeatherManager, SoundManager, ShipMan,
// ExplosionMan, DamageMan, MissileMan, MasterManager), the sea and its weather objects, a terrain, four spawn spheres,
// four destroyers and four cruisers circling their centres, salvage crates, the cameras and the HUD with the buttons
// named as GameManager.tapbutton's cases. The screens start shown so that GameManager finds their buttons, then hides them.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		static void Round()
		{
			viewId = 0;
			Singleton<aa>("aa");
			Singleton<SoomlaManager>("SoomlaManager");

			// the world
			Light sun = Make("Directional Light", null, null, -1, typeof(Light)).GetComponent<Light>();
			Light under = Make("lightUnderwater", null, null, -1, typeof(Light)).GetComponent<Light>();
			GameObject terrain = Prop("terrain", null, V(0f, -60f, 0f), typeof(Terrain));
			// Layer 8 is the same layer the extra scene gives its terrain. The box covers 4000 by
			// 4000, with its object at y -60.
			terrain.layer = 8;
			Box(terrain, 4000f, 20f, 4000f);
			GameObject ice = Prop("iceberg", null, V(-600f, 0f, 600f));
			// The iceberg is on layer 12. The broken ice lies 60 lower on z, at 540, and is a
			// trigger tagged surfaceIceBroken, so bodies pass through it.
			ice.layer = 12;
			Box(ice, 40f, 20f, 40f);
			GameObject iceBroken = Prop("iceBroken", null, V(-600f, 0f, 540f));
			iceBroken.tag = "surfaceIceBroken";
			Box(iceBroken, 60f, 4f, 60f).isTrigger = true;
			// The two lighthouses stand 900 apart, at x 450 and -450, and are handed to
			// WeatherManager below.
			GameObject house1 = Prop("lightHouse1", null, V(450f, 10f, 0f), typeof(Light)), house2 = Prop("lightHouse2", null, V(-450f, 10f, 0f), typeof(Light));
			// art makes an object at the origin with no parent. Every water, mist, fog and effect
			// object it makes is only handed on to GameManager or WeatherManager below.
			System.Func<string, GameObject> art = n => Prop(n, null, Vector3.zero);
			GameObject waterHQ = art("waterHQ"), waterLQ = art("waterLQ"), waterLQday = art("waterLQday"), waterLQnight = art("waterLQnight");
			GameObject underDay = art("waterUnderDayTime"), underNight = art("waterUnderNightTime"), waterTesting = art("waterTesting");
			GameObject camFogDay = art("camFogDay"), mistFar = art("mistFar"), mistNear = art("mistNear"), mistNearNight = art("mistNearNight");
			GameObject outsideFog = art("outsideFog"), waterParticles = art("waterParticles"), waterRays = art("waterRays"), snow = art("snow");
			var spawns = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				// Each sphere sits 300 out on both x and z, one per quadrant: i 0 at (300, 0,
				// 300), 1 at (-300, 0, 300), 2 at (300, 0, -300) and 3 at (-300, 0, -300).
				spawns[i] = Prop("spawnSphere" + (i + 1), null, V(i % 2 == 0 ? 300f : -300f, 0f, i < 2 ? 300f : -300f));
				// LookRotation of the negated position turns each sphere to face the origin, so
				// spawnSphere1 at (300, 0, 300) looks along (-300, 0, -300).
				spawns[i].transform.rotation = Quaternion.LookRotation(-spawns[i].transform.position);
			}
			GameObject deadMarker = Make("deadMarker");
			for (int i = 0; i < 4; i++)
			{
				// The loop makes crate1 to crate3, plus goldcrate1 for i 3. They sit 250 out in
				// the quadrants in the same order as the spawn spheres, so goldcrate1 ends at
				// (-250, 0, -250).
				GameObject crate = Prop(i == 3 ? "goldcrate1" : "crate" + (i + 1), null, V(i % 2 == 0 ? 250f : -250f, 0f, i < 2 ? 250f : -250f));
				crate.layer = 19;
				Box(crate, 3f, 3f, 3f);
				salvage sv = crate.AddComponent<salvage>();
				// Every crate here is set static. The shipType is goldcrate for the last crate and
				// crate for the others.
				sv.isStatic = true; sv.shipType = i == 3 ? "goldcrate" : "crate";
			}

			// cameras
			GameObject cam = Make("Main Camera", null, "MainCamera", -1, typeof(Camera), typeof(SmoothFollowCS), typeof(shakeCamera));
			// Because it is parented to the main camera, this fog object moves and turns with it.
			GameObject fogOnCam = Prop("outsideFogMainCamera", cam.transform, V(0f, 0f, 50f));
			GameObject radar = Make("cameraRadar", null, null, -1, typeof(Camera));
			// An orthographicSize of 150 is half the view's height, so the radar shows 300 units
			// top to bottom. It sits 1500 up, the same height gm.radarHeight gets below.
			radar.GetComponent<Camera>().orthographic = true; radar.GetComponent<Camera>().orthographicSize = 150f;
			radar.transform.position = V(0f, 1500f, 0f);
			Camera periscopeCam = Make("cameraPeriscope", null, null, -1, typeof(Camera)).GetComponent<Camera>();
			Camera fogCam = Make("cameraFog", null, null, -1, typeof(Camera)).GetComponent<Camera>();
			// Both of these cameras start disabled, so they render nothing until something
			// switches them on.
			periscopeCam.enabled = fogCam.enabled = false;
			// This object only goes to GameManager, as its SoundManagerListener.
			GameObject listener = Make("SoundManagerListener");

			// the HUD
			Transform hud = HudRig(out Camera hc);
			GameObject fader = Prop("blackFader", hud, V(0f, 0f, 3f)), frame = Prop("hudFrame", hud, V(0f, 0f, 3f)), title = Prop("hudTitle", hud, V(0f, 2f, 2f));
			// The four steering pads go under one steering object, in the layout the extra scene
			// gives move7's pads. They are handed to GameManager below.
			GameObject pads = Make("steering", hud);
			GameObject lOut = Prop("steerLeftOutline", pads.transform, V(-4f, -3f, 1f)), lPad = Prop("steerLeftPad", pads.transform, V(-4f, -3f, 0.9f));
			GameObject rOut = Prop("steerRightOutline", pads.transform, V(4f, -3f, 1f)), rPad = Prop("steerRightPad", pads.transform, V(4f, -3f, 0.9f));
			GameObject controls = Panel("hudControls", hud);
			Transform c = controls.transform;
			GameObject fireLeft = Button("hudbtnFireLeft", c), fireRight = Button("hudbtnFireRight", c);
			Button("hudbtnPeriscope", c);
			TextMesh torp1 = Text("hudguitextTorpedo1", c), torp2 = Text("hudguitextTorpedo2", c), kills = Text("hudguitextKills", c);
			TextMesh room = Text("hudguitextRoom", c), playerName = Text("hudtextPlayerName", c);
			// The health bar sits at y 4.7 inside the controls panel and goes to PlayerManager.
			GameObject health = Prop("hudHealthBar", c, V(0f, 4.7f, 0f));
			GameObject nonPeriscope = Panel("hudNonPeriscopeButtons", c);
			foreach (string b in new[] { "hudbtnRadar", "hudbtnOptions", "hudbtnPlayers", "hudbtnInventory", "hudbtnDayNight", "hudbtnFog", "hudbtnMessaging" })
				Button(b, nonPeriscope.transform);
			GameObject periscope = Panel("hudPeriscope", hud);
			Button("hudbtnZoomPeriscope", periscope.transform);
			GameObject aimer = Prop("periscopeAimer", periscope.transform, Vector3.zero), periscopeSub = Prop("periscopeSub", periscope.transform, Vector3.zero);
			TextMesh periscopeText = Text("periscopeText", periscope.transform);
			GameObject gauges = Panel("hudGui", hud);
			hudGUI g = gauges.AddComponent<hudGUI>();
			g.textDepth = Text("textDepth", gauges.transform); g.textAngle = Text("textAngle", gauges.transform);
			g.textHeading = Text("textHeading", gauges.transform); g.textDepthToBottom = Text("textDepthToBottom", gauges.transform);
			// fps is a GUIText, unlike the other gauges, which are the TextMesh texts that Text
			// returns.
			g.fps = Make("fps", gauges.transform, null, -1, typeof(GUIText)).GetComponent<GUIText>();
			GameObject salvaging = Panel("hudSalvage", hud);
			Transform sv2 = salvaging.transform;
			GameObject bar = Prop("hudSalvageBar", sv2, Vector3.zero);
			// When a player exists, Host.Show lists the active children of hudSalvage by name and
			// leaves out hudSalvageQty. The bar and the icons that item makes are what it prints.
			System.Func<string, GameObject> item = n => Prop(n, sv2, Vector3.zero);
			GameObject qty = Prop("hudSalvageQty", sv2, Vector3.zero);
			qty.AddComponent<TextMesh>();

			GameObject pause = Panel("hudscreenPause", hud), options = Panel("hudscreenOptions", hud), settings = Panel("hudscreenSettings", hud);
			GameObject inventory = Panel("hudscreenInventory", hud), dead = Panel("hudscreenDead", hud), players = Panel("hudscreenPlayers", hud);
			GameObject disconnected = Panel("hudscreenDisconnected", hud);
			// hudbtnMainMenu is made three times, on the pause, dead and disconnected screens, and
			// hudbtnExitGame twice. GameObject.Find, which Host.Tap uses, only sees active
			// objects, so a tap reaches the copy on whichever of those screens is active.
			foreach (string b in new[] { "hudbtnContinueGame", "hudbtnCloseScreenPause", "hudbtnRestartMission", "hudbtnMainMenu", "hudbtnExitGame" })
				Button(b, pause.transform);
			foreach (string b in new[] { "hudbtnChangeSettings", "hudbtnChangeInventory", "hudbtnDaytime", "hudbtnNighttime", "hudbtnResumeGame",
				"hudbtnCloseScreenOptions" })
				Button(b, options.transform);
			foreach (string b in new[] { "cbGraphicsQuality", "cbGuagesOn", "cbHudOn", "cbWeaponsOn", "cbSoundOn" })
			{
				// Host.Show picks checkboxes out by the hudcheckbox tag and prints each one with
				// [x] or [ ] from its hudCheckbox.isChecked. The two child images give each box
				// its checked and unchecked looks.
				GameObject box = Button(b, settings.transform, "hudcheckbox");
				hudCheckbox cb = box.AddComponent<hudCheckbox>();
				cb.checkedImage = Prop("checked", box.transform, Vector3.zero); cb.unCheckedImage = Prop("unchecked", box.transform, Vector3.zero);
			}
			GameObject radio = Make("hudRadioHudStyle", settings.transform, null, -1, typeof(hudRadiobutton));
			// This makes rbHudStyle1 and rbHudStyle2, each with a child named selected, under the
			// hudRadiobutton group. Host.Show lists objects tagged hudradiobutton among the
			// buttons.
			for (int i = 1; i <= 2; i++) Prop("selected", Button("rbHudStyle" + i, radio.transform, "hudradiobutton").transform, Vector3.zero);
			Button("hudbtnCloseScreenSettings", settings.transform);
			foreach (string b in new[] { "hudbtnPurchaseSpecial", "hudbtnPurchase2000", "hudbtnPurchase1000", "hudbtnCloseScreenInventory" })
				Button(b, inventory.transform);
			GameObject bDead = Prop("hudbDead", dead.transform, Vector3.zero);
			GameObject byCruiser = Prop("hudKilledByCruiser", dead.transform, Vector3.zero), byAntiSub = Prop("hudKilledByAntiSub", dead.transform, Vector3.zero);
			GameObject bySub = Prop("hudKilledBySub", dead.transform, Vector3.zero);
			TextMesh byName = Text("hudKilledByName", dead.transform);
			foreach (string b in new[] { "hudbtnReplayMission", "hudbtnMainMenu", "hudbtnExitGame" }) Button(b, dead.transform);
			TextMesh roomName = Text("hudtextRoomName", players.transform);
			GameObject names = Make("hudtextPlayerNames", players.transform), subs = Make("hudtextPlayerSubs", players.transform);
			// There are ten name rows and ten sub rows, playerName1 to playerName10 and playerSub1
			// to playerSub10, matching the maxPlayers of 10 that Host.Join asks for.
			for (int i = 1; i <= 10; i++) { Text("playerName" + i, names.transform); Text("playerSub" + i, subs.transform); }
			Button("hudbtnCloseScreenPlayers", players.transform);
			// The disconnected screen shows a fixed Reconnecting... text, and its only button is
			// hudbtnMainMenu.
			Text("reconnecting", disconnected.transform, "Reconnecting...");
			Button("hudbtnMainMenu", disconnected.transform);
			// The new-player and old-player toasts mirror each other at x -4 and 4, high on the
			// HUD at y 8.
			GameObject newToast = Prop("hudNewPlayerToast", hud, V(-4f, 8f, 0.5f)), oldToast = Prop("hudOldPlayerToast", hud, V(4f, 8f, 0.5f));
			GameObject joyL = Make("leftJoystick", hud, null, -1, typeof(JoystickCS)), joyR = Make("rightJoystick", hud, null, -1, typeof(JoystickCS));

			// the managers
			Weapons();
			// MasterManager.instance looks for this object with FindObjectOfType, so on first use
			// it finds this one instead of generating a new object with a log line.
			Singleton<MasterManager>("MasterManager");
			GameObject pmGo = Make("PlayerManager");
			// PlayerManager and WeatherManager are built with Make and View, unlike the managers
			// that come from Singleton.
			View(pmGo);
			PlayerManager pm = pmGo.AddComponent<PlayerManager>();
			pm.deadMarker = deadMarker; pm.cameraMain = cam;
			pm.hudHealthBar = health; pm.hudSalvage = salvaging;
			pm.hudtextPlayerNames = names; pm.hudtextPlayerSubs = subs;
			pm.guihealth1 = Make("guihealth1", hud, null, -1, typeof(GUIText)).GetComponent<GUIText>();
			pm.guihealth2 = Make("guihealth2", hud, null, -1, typeof(GUIText)).GetComponent<GUIText>();
			pm.guihealth3 = Make("guihealth3", hud, null, -1, typeof(GUIText)).GetComponent<GUIText>();
			pm.guimsg = Make("guimsg", hud, null, -1, typeof(GUIText)).GetComponent<GUIText>();
			pm.hudNewPlayerToast = newToast; pm.hudguitextNewPlayerName = Text("hudguitextNewPlayerName", newToast.transform);
			pm.hudOldPlayerToast = oldToast; pm.hudguitextOldPlayerName = Text("hudguitextOldPlayerName", oldToast.transform);
			pm.hudguitextTorpedo1 = torp1; pm.hudguitextTorpedo2 = torp2; pm.hudguitextKills = kills;
			pm.hudguitextRoom = room; pm.hudtextRoomName = roomName; pm.hudtextPlayerName = playerName;
			pm.hudSalvageTorpedo1 = item("hudSalvageTorpedo1"); pm.hudSalvageTorpedo2 = item("hudSalvageTorpedo2");
			pm.hudSalvageExtra1 = item("hudSalvageExtra1"); pm.hudSalvageExtra2 = item("hudSalvageExtra2");
			pm.hudSalvageExtra3 = item("hudSalvageExtra3"); pm.hudSalvageExtra4 = item("hudSalvageExtra4");
			pm.hudSalvageGold = item("hudSalvageGold"); pm.hudSalvageComplete = item("hudSalvageComplete"); pm.hudSalvageQty = qty;
			pm.hudKilledByCruiser = byCruiser; pm.hudKilledByAntiSub = byAntiSub; pm.hudKilledBySub = bySub; pm.hudKilledByName = byName;
			pm.torpedoHudColor = new Color(0.6f, 0.9f, 1f, 1f);

			GameObject wmGo = Make("WeatherManager");
			View(wmGo);
			WeatherManager wm = wmGo.AddComponent<WeatherManager>();
			wm.camFogDay = camFogDay; wm.mistFar = mistFar; wm.mistNear = mistNear; wm.mistNearNight = mistNearNight;
			// Host.Show reads this manager's dayTime and fogStyle for its view line.
			wm.lightHouse1 = house1; wm.lightHouse2 = house2; wm.mistAlpha = 0.6f; wm.fogAlpha = 0.8f;

			ShipMan sm = Singleton<ShipMan>("ShipMan");
			// This round has no cargo ships, so shipCargo gets an empty array rather than being
			// left unset.
			sm.subDestroyed = T["subDestroyed"]; sm.cameraMain = cam; sm.shipCargo = new GameObject[0];
			var destroyers = new GameObject[4]; var cruisers = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				// a steps a quarter turn per ship: 0, π/2, π and 3π/2.
				float a = i * Mathf.PI / 2f;
				// Destroyer centres sit 200 from the origin, so destroyer1's centre is (200, 0,
				// 0). Each destroyer circles its centre at radius 30.
				destroyers[i] = Ship("destroyer" + (i + 1), "shipDestroyer", V(200f * Mathf.Cos(a), 0f, 200f * Mathf.Sin(a)), 30f);
				// Cruiser centres are turned 0.785 rad, about 45 degrees, further and sit 113 out,
				// so Cruiser1's centre is about (80, 0, 80). Their circles have radius 20.
				cruisers[i] = Ship("Cruiser" + (i + 1), "shipCruiser", V(113f * Mathf.Cos(a + 0.785f), 0f, 113f * Mathf.Sin(a + 0.785f)), 20f);
			}
			sm.shipCruiser = cruisers;
			sm.shipDestroyer1 = destroyers[0]; sm.shipDestroyer2 = destroyers[1]; sm.shipDestroyer3 = destroyers[2]; sm.shipDestroyer4 = destroyers[3];
			// The array and the four single fields hold the same cruiser objects, so either way of
			// reaching them finds the same ships.
			sm.shipCruiser1 = cruisers[0]; sm.shipCruiser2 = cruisers[1]; sm.shipCruiser3 = cruisers[2]; sm.shipCruiser4 = cruisers[3];

			GameManager gm = Singleton<GameManager>("GameManager");
			gm.SoundManagerListener = listener; gm.speedBoostTime = 10f; gm.mistFar = mistFar;
			// Bits 13 and 14 give 8192 + 16384 = 24576. The enemy ships that Ship makes are on
			// layer 14.
			gm.periscopeAimAtLayers = (1 << 13) | (1 << 14);
			gm.waterTesting = waterTesting; gm.waterLQday = waterLQday; gm.waterLQnight = waterLQnight;
			gm.waterUnderDayTime = underDay; gm.waterUnderNightTime = underNight;
			gm.iceWakeDay = new Material { name = "iceWakeDay" }; gm.iceWakeNight = new Material { name = "iceWakeNight" };
			gm.camFog = camFogDay; gm.depthCheckTime = 0.5f;
			gm.sub1_Shang = T["sub1_Shang"]; gm.sub2_Astute = T["sub2_Astute"]; gm.sub3_U212 = T["sub3_U212"];
			gm.sub4_Typhoon = T["sub4_Typhoon"]; gm.sub5_Seawolf = T["sub5_Seawolf"]; gm.sub6_Borei = T["sub6_Borei"];
			gm.fastTest = false; gm.HQ = true;
			gm.steerLeftOutline = lOut; gm.steerLeftPad = lPad; gm.steerRightOutline = rOut; gm.steerRightPad = rPad;
			gm.spawnSphere1 = spawns[0]; gm.spawnSphere2 = spawns[1]; gm.spawnSphere3 = spawns[2]; gm.spawnSphere4 = spawns[3];
			gm.waterLQ = waterLQ; gm.waterHQ = waterHQ;
			gm.cameraHud = hc; gm.cameraPeriscope = periscopeCam; gm.cameraMain = cam.GetComponent<Camera>(); gm.cameraFog = fogCam; gm.cameraRadar = radar;
			// radarHeight matches the radar camera's y of 1500 set above.
			gm.radarHeight = 1500f; gm.timeRadar = 0.1f;
			gm.lightUnderwater = under; gm.lightMain = sun;
			gm.lightUnderwaterColorAbove = new Color(1f, 1f, 0.9f, 1f); gm.lightUnderwaterColorUnder = new Color(0.3f, 0.5f, 0.7f, 1f);
			gm.fogColorAboveWater = new Color(0.7f, 0.75f, 0.8f, 1f); gm.loliteButtonColor = new Color(1f, 1f, 1f, 0.5f);
			gm.seacolor = new Color(0.1f, 0.3f, 0.4f, 1f); gm.skycolor = new Color(0.6f, 0.7f, 0.8f, 1f);
			gm.nightSeacolor = new Color(0.02f, 0.05f, 0.1f, 1f); gm.nightSkycolor = new Color(0.05f, 0.05f, 0.15f, 1f);
			gm.periscopeAimer = aimer; gm.periscopeText = periscopeText; gm.periscopeSub = periscopeSub;
			gm.hudPeriscope = periscope; gm.hudNonPeriscopeButtons = nonPeriscope; gm.hudControls = controls; gm.hudGui = gauges; gm.hudsubzone = title;
			gm.hudscreenPause = pause; gm.hudscreenDisconnected = disconnected; gm.hudscreenOptions = options; gm.hudscreenSettings = settings;
			gm.hudscreenInventory = inventory; gm.hudscreenDead = dead; gm.hudscreenPlayers = players; gm.hudbDead = bDead;
			gm.hudFireLeft = fireLeft; gm.hudFireRight = fireRight; gm.hudtextPlayerName = playerName; gm.hudtextGameName = room;
			gm.hudSalvage = salvaging; gm.hudSalvageBar = bar;
			gm.waterParticles = waterParticles; gm.waterRays = waterRays; gm.snow = snow;
			// One chained assignment turns all three effect flags on.
			gm.showWaterParticles = gm.showWaterRays = gm.showOutsideFog = true;
			gm.outsideFogMainCamera = fogOnCam; gm.outsideFog = outsideFog;
			gm.leftJoystick = joyL.GetComponent<JoystickCS>(); gm.rightJoystick = joyR.GetComponent<JoystickCS>();
			// deadTime is 5 here, while each enemy ship's networkShip gets 20.
			gm.blackFader = fader; gm.hudFrame = frame; gm.deadTime = 5f;
		}

		/// <summary>An enemy ship tagged shipNetwork on layer 14, circling a centre whose x scale is the circle's diameter.</summary>
		static GameObject Ship(string name, string type, Vector3 centre, float radius)
		{
			GameObject mid = Make(name + "Centre");
			mid.transform.position = centre;
			// Both the x and z scale are twice the radius, so a destroyer's radius of 30 gives a
			// centre scaled 60 by 60.
			mid.transform.localScale = V(2f * radius, 1f, 2f * radius);
			// The ship starts on its circle, radius units along +x from the centre, so destroyer1
			// starts at (230, 0, 0).
			GameObject s = Prop(name, null, centre + V(radius, 0f, 0f));
			s.tag = "shipNetwork"; s.layer = 14;
			// Cross((r, 0, 0), up) is (0, 0, r), so LookRotation first faces +z, along the
			// circle's tangent at the ship's +x point.
			s.transform.rotation = Quaternion.LookRotation(Vector3.Cross(V(radius, 0f, 0f), Vector3.up));
			// The half turn about y then leaves the ship facing -z, which is still along that
			// tangent.
			s.transform.Rotate(0f, 180f, 0f);
			Body(s, 5000f, false, true);
			Box(s, 6f, 4f, 30f);
			Src(s, "shipFire", 3f, true);
			Src(s, "shipEngine", 3f, true);
			networkShip n = s.AddComponent<networkShip>();
			Transform t = s.transform;
			n.healthyModel = Prop("healthyModel", t, Vector3.zero);
			n.damagedModel = Off(Prop("damagedModel", t, Vector3.zero));
			n.lights = Prop("lights", t, V(0f, 3f, 0f), typeof(Light));
			n.fire1 = Prop("fire1", t, Vector3.zero, typeof(ParticleSystem));
			n.fire2 = Prop("fire2", t, Vector3.zero, typeof(ParticleSystem));
			n.fire3 = Prop("fire3", t, Vector3.zero, typeof(ParticleSystem));
			n.gunBow = Prop("gunBow", t, V(0f, 3f, 10f)).transform;
			n.firePointBow = Make("firePointBow", n.gunBow).transform;
			// The bow fire point sits 0.5 up and 1.5 ahead of the gun's origin, the same offset
			// barrelSmokeBow is given.
			n.firePointBow.localPosition = V(0f, 0.5f, 1.5f);
			n.barrelSmokeBow = Prop("barrelSmokeBow", n.gunBow, V(0f, 0.5f, 1.5f), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			n.gunStern = Prop("gunStern", t, V(0f, 3f, -10f)).transform;
			// The stern gun is turned 180 degrees about y so that it points aft. Its fire point
			// then takes the same local offset as the bow's.
			n.gunStern.localRotation = Quaternion.Euler(0f, 180f, 0f);
			n.firePointStern = Make("firePointStern", n.gunStern).transform;
			n.firePointStern.localPosition = V(0f, 0.5f, 1.5f);
			n.firePointUnderwater = Make("firePointUnderwater", t).transform;
			// The underwater fire point sits 3 below and 12 ahead of the ship's origin.
			n.firePointUnderwater.localPosition = V(0f, -3f, 12f);
			n.center = mid.transform;
			n.shipType = type; n.missileType = "shipMissile"; n.missileModelBow = "cannon";
			// Destroyers fire the homing model from the stern. Cruisers fire cannon from both
			// guns.
			n.missileModelStern = type == "shipDestroyer" ? "homing" : "cannon";
			n.speed = 3f; n.deadTime = 20f;
			// Destroyers get a fire range of 150, cruisers 200.
			n.maxFireDistance = type == "shipDestroyer" ? 150f : 200f;
			s.AddComponent<salvage>().shipType = type == "shipDestroyer" ? "antisub" : "cruiser";
			View(s);
			return s;
		}
	}
}
