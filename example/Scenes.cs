// The scenes' and prefabs' objects, built in code (the scenes themselves were never written down). Every object is a
// blank placeholder carrying the name, tag, layer, children and components that the scripts look for; fields are set
// by plain assignments. Scene builders run inside Engine.Build, so Awake sees every field set.
// This file: the helpers, the prefab templates and the registration; Menu.cs, Round.cs and Extra.cs the scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The prefab templates by name (also found by Resources.Load and PhotonNetwork.Instantiate).</summary>
		public static readonly Dictionary<string, GameObject> T = new Dictionary<string, GameObject>();
		public static readonly string[] SubNames = { "sub1_Shang", "sub2_Astute", "sub3_U212", "sub4_Typhoon", "sub5_Seawolf", "sub6_Borei" };
		public static readonly string[] Effects = { "waterSplashExplosion", "torpedoXaboveWater", "torpedoXaboveWaterTerrain", "torpedoXbelowWaterTerrain",
			"torpedoXaboveWaterIce", "torpedoXbelowWaterIce", "torpedoXaboveWaterFire", "shipFireMedium", "shipCruiserCannon", "boobyTrapX" };
		static int viewId;
		static Transform hudRoot;
		static int cell;
		static int Hud { get { return LayerMask.NameToLayer("hud"); } }

		public static void Register()
		{
			T.Clear();
			Engine.Build(Templates);
			Engine.RegisterScene("menu2", Menu);
			Engine.RegisterScene("terrain2", Round);
			Engine.RegisterScene("extra", Extra);
		}

		// ---- helpers ----
		static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

		/// <summary>A named object under parent (layer inherited unless given) with the given components.</summary>
		public static GameObject Make(string name, Transform parent = null, string tag = null, int layer = -1, params Type[] comps)
		{
			var go = new GameObject(name);
			if (parent != null) { go.transform.SetParent(parent, false); go.layer = parent.gameObject.layer; }
			if (tag != null) go.tag = tag;
			if (layer >= 0) go.layer = layer;
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		/// <summary>A visible placeholder: Make plus a Renderer with its own blank material, at a local position.</summary>
		public static GameObject Prop(string name, Transform parent, Vector3 pos, params Type[] comps)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<Renderer>().sharedMaterial = new Material { name = name };
			go.transform.localPosition = pos;
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		static GameObject Off(GameObject go) { go.SetActive(false); return go; }
		static BoxCollider Box(GameObject go, float x, float y, float z) { BoxCollider b = go.AddComponent<BoxCollider>(); b.size = V(x, y, z); return b; }
		static AudioClip Clip(string name, float length = 1.5f) { return new AudioClip(name, length); }
		static AudioSource Src(GameObject go, string clip, float length = 2f, bool loop = false)
		{
			AudioSource a = go.AddComponent<AudioSource>();
			a.clip = Clip(clip, length); a.loop = loop; a.playOnAwake = false;
			return a;
		}
		static Rigidbody Body(GameObject go, float mass = 1f, bool gravity = false, bool kinematic = false)
		{
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.mass = mass; rb.useGravity = gravity; rb.isKinematic = kinematic;
			return rb;
		}
		/// <summary>A scene's PhotonView, numbered by the builder (the room's views).</summary>
		static PhotonView View(GameObject go) { PhotonView v = go.AddComponent<PhotonView>(); v.viewID = ++viewId; return v; }
		static T Singleton<T>(string name) where T : Component { return Make(name).AddComponent<T>(); }

		/// <summary>A small box mesh, for the scripts that read vertices, UVs, normals and triangles.</summary>
		static Mesh BoxMesh()
		{
			var v = new List<Vector3>(); var uv = new List<Vector2>(); var n = new List<Vector3>(); var tri = new List<int>();
			foreach (Vector3 f in new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back })
			{
				Vector3 a = f.y != 0f ? Vector3.right : Vector3.up, b = Vector3.Cross(f, a);
				int i = v.Count;
				v.Add((f - a - b) * 0.5f); v.Add((f + a - b) * 0.5f); v.Add((f + a + b) * 0.5f); v.Add((f - a + b) * 0.5f);
				uv.AddRange(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) });
				n.AddRange(new[] { f, f, f, f });
				tri.AddRange(new[] { i, i + 1, i + 2, i, i + 2, i + 3 });
			}
			return new Mesh { name = "box", vertices = v.ToArray(), uv = uv.ToArray(), normals = n.ToArray(), triangles = tri.ToArray() };
		}
		static GameObject Meshed(string name, Transform parent, Vector3 pos, params Type[] comps)
		{
			GameObject go = Prop(name, parent, pos);
			go.AddComponent<MeshFilter>().sharedMesh = BoxMesh();
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		// ---- the HUD: an orthographic camera far off the world (x = 5000) and buttons laid out on a grid ----
		static Transform HudRig(out Camera cam)
		{
			GameObject root = Make("HUD", null, null, Hud);
			root.transform.position = V(5000f, 0f, 0f);
			cam = Make("cameraHud", root.transform, null, -1, typeof(Camera)).GetComponent<Camera>();
			cam.transform.localPosition = V(0f, 0f, -10f);
			cam.orthographic = true; cam.orthographicSize = 5f;
			hudRoot = root.transform; cell = 0;
			return root.transform;
		}
		static GameObject Panel(string name, Transform parent, bool active = true)
		{
			GameObject p = Prop(name, parent, V(0f, 0f, 1f));
			p.SetActive(active);
			return p;
		}
		/// <summary>A tappable HUD object (layer hud, tagged, BoxCollider) in the next free grid cell, so none overlaps.</summary>
		static GameObject Button(string name, Transform parent, string tag = "hudbtn")
		{
			GameObject b = Prop(name, parent, Vector3.zero);
			b.tag = tag; b.layer = Hud;
			Box(b, 0.8f, 0.7f, 0.1f);
			b.transform.position = hudRoot.position + V(-6f + (cell % 14) * 0.92f, 4.4f - (cell / 14) * 0.8f, 0f);
			cell++;
			return b;
		}
		static TextMesh Text(string name, Transform parent, string text = "")
		{
			TextMesh t = Prop(name, parent, V(0f, 0f, 0.5f)).AddComponent<TextMesh>();
			t.text = text;
			return t;
		}

		// ---- prefab templates ----
		static void Templates()
		{
			foreach (string s in SubNames) Template(SubTemplate(s));
			GameObject torpedo = Prop("torpedo", null, V(0f, 1500f, 0f));
			Body(torpedo).drag = 0.1f;
			Box(torpedo, 0.4f, 0.4f, 1.2f);
			NetworkMissile nm = torpedo.AddComponent<NetworkMissile>();
			nm.radarob = Prop("radarob", torpedo.transform, Vector3.zero, typeof(radarScript));
			nm.shipModel = Prop("shipModel", torpedo.transform, Vector3.zero);
			nm.playerModel = Prop("playerModel", torpedo.transform, Vector3.zero);
			Template(torpedo);

			GameObject wreck = Prop("subDestroyed", null, Vector3.zero);
			wreck.tag = "salvage"; wreck.layer = 19;
			Body(wreck, 500f, true);
			Box(wreck, 2f, 2f, 8f);
			networkDestroyed nd = wreck.AddComponent<networkDestroyed>();
			nd.subShangDestroyed = Prop("subShangDestroyed", wreck.transform, Vector3.zero);
			nd.subAstuteDestroyed = Prop("subAstuteDestroyed", wreck.transform, Vector3.zero);
			nd.subU212Destroyed = Prop("subU212Destroyed", wreck.transform, Vector3.zero);
			nd.subTyphoonDestroyed = Prop("subTyphoonDestroyed", wreck.transform, Vector3.zero);
			nd.subSeawolfDestroyed = Prop("subSeawolfDestroyed", wreck.transform, Vector3.zero);
			nd.subBoreiDestroyed = Prop("subBoreiDestroyed", wreck.transform, Vector3.zero);
			nd.subAkulaDestroyed = Prop("subAkulaDestroyed", wreck.transform, Vector3.zero);
			nd.state = "active";	// the prefab's value: nothing in the code sets it, and Update sinks and syncs only when active
			wreck.AddComponent<salvage>().shipType = "wreck";
			wreck.AddComponent<PhotonView>().viewID = 900;	// one room view, past the scenes' numbers: every client's pooled wreck answers the master's rpc_syncState
			Template(wreck);

			string[] sounds = { "", "waterSurfaceExplode", "torpedoExplode", "torpedoExplodeUnderwater", "torpedoExplode", "torpedoExplodeUnderwater",
				"torpedoExplode", "mediumFire", "shipCruiserCannon", "torpedoExplode" };
			for (int i = 0; i < Effects.Length; i++) Template(Effect(Effects[i], sounds[i], i == 7 ? 10f : 3f));
			foreach (string s in new[] { "cannonShell", "fireBall" })
			{
				GameObject shell = Effect(s, s == "fireBall" ? "shootFireBall" : "shipCruiserCannon", 4f);
				Body(shell, 1f, true);
				shell.GetComponent<PSobjectpool>().missilePower = s == "fireBall" ? 150 : 100;
				GameObject ball = shell.transform.Find("particles").gameObject;
				ball.AddComponent<SphereCollider>().radius = 0.3f;
				ball.AddComponent<particleCollider>();
				Template(shell);
			}
			// the extra scene's prefab: a patrol sub's wreck
			Template(Prop("patrolSubDestroyed", null, Vector3.zero, typeof(deadSubScript)));
		}
		static void Template(GameObject go) { T[go.name] = Engine.Template(go); }

		/// <summary>A pooled particle effect: PSobjectpool with its sound, over one ParticleSystem child.</summary>
		static GameObject Effect(string name, string sound, float life)
		{
			GameObject e = Make(name);
			PSobjectpool p = e.AddComponent<PSobjectpool>();
			p.soundName = sound; p.selfDestructTime = life; p.volume = 1f;
			Prop("particles", e.transform, Vector3.zero, typeof(ParticleSystem));
			return e;
		}

		/// <summary>A player's sub: tag Player, layer 13, with its fire points, model, wakes and fires.</summary>
		static GameObject SubTemplate(string name)
		{
			GameObject s = Prop(name, null, Vector3.zero);
			s.tag = "Player"; s.layer = 13;
			Body(s, 1000f).drag = 0.4f;
			Box(s, 1.6f, 1.2f, 8f);
			Src(s, "iceBreaking", 3f, true);
			Src(s, "subFire", 3f, true);
			Make("subFirePointLeft", s.transform).transform.localPosition = V(-0.4f, 0f, 6f);
			Make("subFirePointRight", s.transform).transform.localPosition = V(0.4f, 0f, 6f);
			Prop("obcon", s.transform, V(0f, 1f, 0f));
			Transform model = Prop("subModel", s.transform, Vector3.zero).transform;
			Prop("prop1", model, V(0f, 0f, -4.2f));
			Prop("prop2", model, V(0.5f, 0f, -4.2f));
			GameObject wake = Make("subWake", s.transform);
			foreach (string w in new[] { "prop1Wash", "wakeMain", "wakeMainIce" }) Prop(w, wake.transform, Vector3.zero, typeof(ParticleSystem));
			var fires = new GameObject[3];
			for (int i = 0; i < 3; i++) fires[i] = Prop("fire" + (i + 1), s.transform, Vector3.zero, typeof(ParticleSystem));
			s.AddComponent<ShipStabilzer>();
			s.AddComponent<subWakes>().subWake = wake;
			NetworkRBplayer n = s.AddComponent<NetworkRBplayer>();
			n.fire1 = fires[0]; n.fire2 = fires[1]; n.fire3 = fires[2];
			s.AddComponent<subCollisions>();
			s.AddComponent<PhotonView>();
			return s;
		}

		/// <summary>The nine looping and one-shot sources and every clip SoundManager plays.</summary>
		static SoundManager SoundMan()
		{
			GameObject go = Make("SoundManager");
			foreach (string s in new[] { "wind", "underwater", "ping", "torpedo", "depthWarning", "subDamageAlarm", "subDead", "salvage", "speedBoost" })
				Src(go, s, 2f, s != "ping" && s != "torpedo");
			SoundManager m = go.AddComponent<SoundManager>();
			m.testsound = Clip("testsound"); m.mediumFire = Clip("mediumFire", 4f); m.torpedoExplode = Clip("torpedoExplode", 2f);
			m.torpedoExplodeUnderwater = Clip("torpedoExplodeUnderwater", 2f); m.torpedo1Fire = Clip("torpedo1Fire"); m.torpedo2Fire = Clip("torpedo2Fire");
			m.torpedo3Fire = Clip("torpedo3Fire"); m.mineTimerFire = Clip("mineTimerFire"); m.underwaterBubble = Clip("underwaterBubble");
			m.waterSurfaceExplode = Clip("waterSurfaceExplode", 2f); m.shipCruiserCannon = Clip("shipCruiserCannon"); m.deadMusic = Clip("deadMusic", 6f);
			m.buttonClick = Clip("buttonClick", 0.2f); m.salvaging = Clip("salvaging"); m.gotSalvageItem = Clip("gotSalvageItem", 0.5f);
			m.shootFireBall = Clip("shootFireBall"); m.fireOut = Clip("fireOut"); m.bellboy = Clip("bellboy", 3f); m.foghorn = Clip("foghorn", 3f);
			m.aimOnTarget = Clip("aimOnTarget", 0.3f); m.ping = Clip("ping", 0.5f); m.playerArrive = Clip("playerArrive"); m.playerLeave = Clip("playerLeave");
			m.zoomPeriscope = Clip("zoomPeriscope", 0.3f); m.purchaseSucceed = Clip("purchaseSucceed"); m.purchaseFail = Clip("purchaseFail");
			return m;
		}

		/// <summary>The managers that fire, hit and blow up, shared by the round and the extra scene.</summary>
		static void Weapons()
		{
			ExplosionMan x = Singleton<ExplosionMan>("ExplosionMan");
			x.waterSplashExplosion = T["waterSplashExplosion"]; x.torpedoXaboveWater = T["torpedoXaboveWater"];
			x.torpedoXaboveWaterTerrain = T["torpedoXaboveWaterTerrain"]; x.torpedoXbelowWaterTerrain = T["torpedoXbelowWaterTerrain"];
			x.torpedoXaboveWaterIce = T["torpedoXaboveWaterIce"]; x.torpedoXbelowWaterIce = T["torpedoXbelowWaterIce"];
			x.torpedoXaboveWaterFire = T["torpedoXaboveWaterFire"]; x.shipFireMedium = T["shipFireMedium"];
			x.shipCruiserCannon = T["shipCruiserCannon"]; x.boobyTrapX = T["boobyTrapX"];
			View(Make("DamageMan")).gameObject.AddComponent<DamageMan>();
			GameObject mm = Make("MissileMan");
			View(mm);
			MissileMan m = mm.AddComponent<MissileMan>();
			m.torpedo = T["torpedo"]; m.cannonShell = T["cannonShell"]; m.fireBall = T["fireBall"];
			SoundMan();
			Singleton<Utilities>("AManager");
		}
	}
}
